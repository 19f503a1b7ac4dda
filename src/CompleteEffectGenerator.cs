/*
 * Spawns copies of a hidden image at random intervals inside this object's rect, each with a
 * random size and color. Update adds up elapsed time; once the current random interval passes, it
 * resets the timer, draws the next interval and creates one effect.
 */
using UnityEngine;
using UnityEngine.UI;

//ゴール演出
public class CompleteEffectGenerator : MonoBehaviour
{
    [SerializeField]
    private Image effectOrigin;
    [SerializeField]
    private RectTransform effectOriginTransform;
    [SerializeField]
    private RectTransform myTransform;

    private float timer;

    [SerializeField]
    private bool gradation;
    [SerializeField]
    private Color[] colorList;
    [SerializeField]
    private float scaleRandMin = 0.3f;
    [SerializeField]
    private float scaleRandMax = 1.0f;
    [SerializeField]
    private float generateTimeMin = 0.2f;
    [SerializeField]
    private float generateTimeMax = 0.2f;

    private float generateTime = 0.2f;

    void Start()
    {
        effectOrigin.gameObject.SetActive(false);
        // With min equal to max, as in the defaults, the interval is fixed at that value.
        generateTime = Random.Range(generateTimeMin, generateTimeMax);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= generateTime)
        {
            timer = 0;
            generateTime = Random.Range(generateTimeMin, generateTimeMax);
            Image effect = Instantiate(effectOrigin);
            effect.gameObject.transform.SetParent(this.transform);
            float random = Random.Range(scaleRandMin, scaleRandMax);
            // Scales the template size; a factor of 0.5 turns 100x100 into 50x50.
            effect.gameObject.GetComponent<RectTransform>().sizeDelta = effectOriginTransform.sizeDelta * random;
            effect.gameObject.SetActive(true);

            //位置計算
            float x = Random.Range(-(myTransform.sizeDelta.x / 2), myTransform.sizeDelta.x / 2);
            float y = Random.Range(-(myTransform.sizeDelta.y / 2), myTransform.sizeDelta.y / 2);
            effect.gameObject.transform.localPosition = new Vector3(x, y, 0);

            //色
            int colorId = Random.Range(0, colorList.Length);
            effect.color = colorList[colorId];

            //グラデーション
            if(gradation)
            {
                //グラデ割合
                float gradRate = Random.Range(0.0f, 1.0f);
                // Needs at least two colors; a rate of 0.25 gives a quarter of the first color and
                // three quarters of the second, replacing the color picked above.
                Color finalColor = colorList[0] * gradRate + (1.0f - gradRate) * colorList[1];
                effect.color = finalColor;
            }
        }
    }
}
