/*
 * Plays a decoration's open animation after a delay, then hands it to its normal animation. Open
 * hides the animator's object, waits delayOpenTime, shows it again and assigns the open
 * controller. Update watches layer 0, and once that state has played through it calls Normal,
 * which clears the controller, waits delayTime and assigns the normal one. Both coroutines are
 * started only when the parent object is active.
 */
using System.Collections;
using UnityEngine;

public class DecoAnimManager : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private RuntimeAnimatorController open;
    [SerializeField]
    private RuntimeAnimatorController normal;

    public float delayTime = 0;

    public float delayOpenTime = 1;


    // on off
    private bool isOpen = false;

    /// <summary>
    /// True from Open until the open clip has played through once.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return isOpen;
        }
    }
    private void Update()
    {
        if (isOpen)
        {
            // normalizedTime reaches 1 at the end of the first pass of the current state.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                Normal();
                isOpen = false;
            }
        }

    }

    public void Open()
    {
        if (animator != null)
        {
            if (open != null)
            {
                isOpen = true;
                if (gameObject.transform.parent.gameObject.activeSelf)

                {
                    StartCoroutine(DelayOpen());
                }
            }
            else
            {
                // With no open controller, the animator is left empty.
                animator.runtimeAnimatorController = null;
            }
        }

    }

    public void Normal()
    {
        if (gameObject.transform.parent.gameObject.activeSelf)
        {
            StartCoroutine(DelayStart());

        }
    }


    private IEnumerator DelayStart()
    {
        if (animator != null)
        {
            // Cleared first so the previous animation stops during the delay.
            animator.runtimeAnimatorController = null;
        }
        yield return new WaitForSeconds(delayTime);

        if (animator != null)
        {
            if (normal != null)
            {
                animator.runtimeAnimatorController = normal;
            }
            else
            {
                animator.runtimeAnimatorController = null;
            }
        }
    }

    private IEnumerator DelayOpen()
    {
        if (animator != null)
        {
            animator.runtimeAnimatorController = null;
            animator.gameObject.SetActive(false);
        }

        yield return new WaitForSeconds(delayOpenTime);

        if (animator != null)
        {
            animator.gameObject.SetActive(true);
        }

        if (animator != null)
        {
            if (open != null)
            {
                animator.runtimeAnimatorController = open;
            }
            else
            {
                animator.runtimeAnimatorController = null;
            }
        }
    }



}
