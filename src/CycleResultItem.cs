/*
 * One result row. SetInfo sets its icon, its "x" count label and its start delay. Update reveals
 * the animated icon once that delay has passed, and for icon 6 it also shows the diamond-piece
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class CycleResultItem : MonoBehaviour
{
    int num = 0;

    [SerializeField]
    Image image;

    [SerializeField]
    Sprite[] sprite;

    [SerializeField]
    Text countText;

    [SerializeField]
    Animator iconAnimator;

    float time = 0f;

    float timer = 0f;

    [SerializeField]
    private float delayTime = 0.2f;

    [SerializeField]
    private RollText diamondPiaceText;

    [SerializeField]
    private Text diamondPiaceNumText;

    public void SetInfo(int num, int count, int delayTimeCount)
    {
        this.num = num;
        image.sprite = sprite[num];
        countText.text = "x" + count;

        // Rows appear staggered: with the default 0.2 s, delay slot 3 waits 0.6 s.
        time = delayTime * (delayTimeCount);

        iconAnimator.enabled = false;
        iconAnimator.gameObject.SetActive(false);
    }

    void Update()
    {
        timer += Time.deltaTime;

        // The animator's enabled state doubles as the already-shown flag, so this block runs once.
        if (timer > time && !iconAnimator.enabled)
        {
            iconAnimator.enabled = true;
            iconAnimator.gameObject.SetActive(true);

            if (num == 6)
            {
                diamondPiaceNumText.text = SaveData.DiamondPiace.ToString();

                // RollText parses its Text when enabled, so any value it should roll toward must
                // already be set before this line.
                diamondPiaceText.enabled = true;
            }
        }
    }
}
