/*
 * Scrolls a background sideways by speed each frame and sends it back to the left side once it has
 * moved fully past max.
 */
using UnityEngine;

public class ScrollBack : MonoBehaviour
{
    [SerializeField]
    RectTransform myRect;

    [SerializeField]
    float speed = 0.1f;
    [SerializeField]
    float max = 450;
    [SerializeField]
    float min = -450;


    // Update is called once per frame
    void Update()
    {
        transform.localPosition = transform.localPosition + new Vector3(speed, 0, 0);

        // Half the width is added to both bounds. With width 200, max 450 and min -450, passing x
        // 550 jumps to -550. Only rightward travel wraps.
        if (max + myRect.sizeDelta.x / 2 < transform.localPosition.x)
        {
            transform.localPosition = new Vector3(min - myRect.sizeDelta.x / 2, transform.localPosition.y, transform.localPosition.z);
        }
    }
}
