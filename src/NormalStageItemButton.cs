/*
 * Passes a pointer press on a stage entry straight to its NormalStageItem's PrintDialog.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NormalStageItemButton : MonoBehaviour,IPointerDownHandler
{

    [SerializeField] NormalStageItem item = null;

    public void OnPointerDown(PointerEventData eventData)
    {

        item.PrintDialog();
    }
}
