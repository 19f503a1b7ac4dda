/*
 * Moves a cat decoration around the visible part of a scrolling stage map. A UI RectTransform
 * wanders towards random targets placed relative to the scroll view's current centre, and each
 * frame the cat GameObject is placed at that rect's world position at z = -10. One of two
 * catParent children is shown depending on horizontal direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectCatMovePos : MonoBehaviour
{
    [SerializeField] RectTransform m_rectTransform = null;
    [SerializeField] Canvas m_canvas = null;
    [SerializeField] GameObject cat = null;
    [SerializeField] RectTransform scrollContent = null;
    [SerializeField] float moveSpeed = 0;

    [SerializeField] GameObject[] catParent = null;

    [SerializeField] Vector2 randMinRange = Vector2.zero;

    [SerializeField] Vector2 randMaxRange = Vector2.zero;

    Vector2 moveTargetRange = Vector2.zero;

    private void Start()
    {
        // Picks the first target before Update starts moving.
        moveTargetRange = RandomRange();
    }
    void Update()
    {
        //UI座標→ワールド座標
        Vector3 wPos = GetWorldPositionFromRectPosition(m_rectTransform);

        cat.transform.position = new Vector3(wPos.x, wPos.y, -10);

        Move();
    }

    /// <summary>
    /// 座標代入用
    /// </summary>
    private Vector3 GetWorldPositionFromRectPosition(RectTransform rect)
    {
        //Canvas上の座標に変換
        Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(m_canvas.worldCamera, rect.position);

        //ワールド座標用の変数
        Vector3 worldPos = Vector3.zero;

        //UI座標をワールド座標に変換
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, screenPos, m_canvas.worldCamera, out worldPos);

        return worldPos;
    }

    /// <summary>
    /// Maps the scroll offset to a Y position, assuming an 800-unit viewport. Content 2400 high
    /// scrolled to 1200 gives scrollPoint 400, pos 0.25, and 1600 * 0.75 + 400 = 1600; X stays 0.
    /// </summary>
    Vector2 GetScrollCenter()
    {
        Vector2 returnPos = Vector2.zero;

        float viewHeight = 800;
        float scrollViewHeight = scrollContent.sizeDelta.y;
        float moveHeight = scrollViewHeight - viewHeight;
        float scrollPoint = scrollContent.anchoredPosition.y - viewHeight;
        // Offsets of 800 or less all map to the same, highest centre.
        if (scrollPoint < 0)
        {
            scrollPoint = 0;
        }
        float pos = scrollPoint / moveHeight;
        float reversePos = 1 - pos;
        float scrollAnchor = viewHeight / 2;
        float nowSPos = moveHeight * reversePos;
        nowSPos += scrollAnchor;
        returnPos = new Vector2(returnPos.x, nowSPos);

        return returnPos;
    }

    Vector2 RandomRange()
    {
        Vector2 returnPos = Vector2.zero;

        float randomPosX = Random.Range(randMinRange.x,randMaxRange.x);
        float randomPosY = Random.Range(randMinRange.y, randMaxRange.y);
        returnPos = new Vector2(randomPosX, randomPosY);
        return returnPos;
    }

    void Move()
    {
        Vector2 centerPos = GetScrollCenter();

        // The target is the scroll centre less the random offset, raised by 400.
        Vector2 centerPosOffset = centerPos - (moveTargetRange - new Vector2(0, 400f));
        Vector2 nowPos = m_rectTransform.anchoredPosition;
        Vector2 move = centerPosOffset - nowPos;
        // Normalised so the cat moves moveSpeed per frame whatever the distance; the last step
        // ends on the target.
        move = move.normalized;
        nowPos += move * Mathf.Min(moveSpeed, Vector2.Distance(centerPosOffset, nowPos));
        m_rectTransform.anchoredPosition = nowPos;

        // A new target is picked once the cat lands within 0.5.
        if (Vector2.Distance(centerPosOffset, nowPos) < 0.5f)
        {
            moveTargetRange = RandomRange();
        }

        // catParent[1] shows while moving right, and catParent[0] otherwise, including when the
        // cat is standing still.
        if (move.x > 0)
        {
            catParent[0].SetActive(false);
            catParent[1].SetActive(true);
        }
        else
        {
            catParent[0].SetActive(true);
            catParent[1].SetActive(false);
        }
    }
}
