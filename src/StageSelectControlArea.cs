/*
 * Calls the manager's PlayerControl every frame while a pointer is held on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class StageSelectControlArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    StageSelectManager ssm;
    /// <summary>
    /// Set by OnPointerDown, cleared by OnPointerUp, and read each frame in Update.
    /// </summary>
    bool isPressing;

    // Update is called once per frame
    void Update()
    {
        if (isPressing)
        {            
            ssm.PlayerControl();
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
