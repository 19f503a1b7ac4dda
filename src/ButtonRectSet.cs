using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// ボタンから指が動いてもイベントが発動するボタン
public class ButtonRectSet : Button
{
    private bool isPressing = false;
    public UnityEvent onLongPress = new UnityEvent();

    private Vector3 mousePos = new Vector3();
    private float rangeSize = 40;
    private PointerEventData pressEventData;

    void Update()
    {
        // ボタンを放してから
        if ( Input.GetMouseButtonUp(0) )
        {
            // マウスの位置、押した位置でマウスの位置とボタンからの位置が一定以下ならイベント発生
            float range = Vector3.Distance(mousePos, Input.mousePosition);
            // The click fires on release anywhere within 40 pixels of the press point, even off
            // the button, and uses the press's event data.
            if (isPressing == true && range < rangeSize)
            {
                base.OnPointerClick(pressEventData);
            }

            isPressing = false;

        }

    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        isPressing = true;

        mousePos = Input.mousePosition;
        pressEventData = eventData;
    }

    /// <summary>
    /// The empty click override stops Button's own click handling, so a click comes only from
    /// Update; the release still ends the pressed state.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
    }
    
}
