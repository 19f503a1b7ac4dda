/*
 * While a pointer is held on this area, every frame asks the stage select manager to skip the
 * animation; once it is released, every frame restores default speed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClearAnimSkipArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private StageSelectManager ssm;

    private bool isPressing = false;

    private void Update()
    {
        if (isPressing)
        {
            ssm.AnimationSkipButton();
        }
        else
        {
            ssm.AnimationDefaltSpeedButton();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressing = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPressing = false;
    }
}
