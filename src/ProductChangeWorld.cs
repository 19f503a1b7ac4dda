/*
 * Runs a two-phase slide for one UI panel. MoveStart fades the panel in while moving it from
 * startPos by speed per frame until it passes stopPosX. MoveEnd fades it out from stopPosX while
 * moving the other way until alpha reaches 0. The public IsStartEnd and IsEndEnd flags are polled
 * by ProductChangeWorldManager. Steps are per frame, so timing depends on frame rate.
 */
using UnityEngine;

public class ProductChangeWorld : MonoBehaviour
{
    [SerializeField]
    CanvasGroup canvasGroup;

    float alpha;
    [SerializeField]
    float alphaspeed = 0.1f;

    [SerializeField]
    float speed = 0.1f;
    [SerializeField]
    float stopPosX = 450;
    [SerializeField]
    Vector3 startPos = Vector3.zero;

    bool IsStart = false;
    bool IsEnd = false;
    public bool IsStartEnd = false;
    public bool IsEndEnd = false;

    /// <summary>
    /// Direction of travel, taken from the sign of speed in MoveStart, so the stop test knows which
    /// side of stopPosX counts as passed.
    /// </summary>
    int moveVec = 1;
    private void Update()
    {
        if(IsStart)
        {
            alpha += alphaspeed;
            if(alpha > 1)
            {
                alpha = 1;
            }
            canvasGroup.alpha = alpha;

            
            transform.localPosition = transform.localPosition + new Vector3(speed, 0, 0);

            // && binds tighter than ||, so each side pairs one comparison with one direction. With
            // speed 0.1, moving from 449.95 to 450.05 passes 450 and is snapped back to exactly
            // 450.
            if (stopPosX < transform.localPosition.x && moveVec == 1 || stopPosX > transform.localPosition.x && moveVec == -1)
            {
                transform.localPosition = new Vector3(stopPosX, transform.localPosition.y, transform.localPosition.z);
                IsStart = false;
                IsStartEnd = true;
            }
        }

        if (IsEnd)
        {
            alpha -= alphaspeed;
            if (alpha < 0)
            {
                alpha = 0;
            }
            canvasGroup.alpha = alpha;

            // Moves opposite to the entry direction. The phase ends on alpha, not position, taking
            // about ten frames with alphaspeed 0.1.
            transform.localPosition = transform.localPosition - new Vector3(speed, 0, 0);

            if(alpha <= 0)
            {
                IsEnd = false;
                IsEndEnd = true;
            }
        }
    }

    public void MoveStart()
    {
        IsStart = true;
        alpha = 0;
        canvasGroup.alpha = alpha;
        // Resetting position and alpha lets MoveStart run again after an earlier run.
        transform.localPosition = startPos;

        if(speed < 0)
        {
            moveVec = -1;
        }
        else
        {
            moveVec = 1;
        }

        IsStartEnd = false;
    }

    public void MoveEnd()
    {
        IsEnd = true;
        alpha = 1;
        canvasGroup.alpha = alpha;
        // Snaps to stopPosX so the exit starts from the resting point even if entry had not
        // reached it.
        transform.localPosition = new Vector3(stopPosX,transform.localPosition.y , transform.localPosition.z);

        IsEndEnd = false;
    }

}
