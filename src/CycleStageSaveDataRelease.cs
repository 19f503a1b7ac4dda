/*
 * Hides the lock object once the cycle tutorial has passed zero, then disables itself; while the
 * tutorial is still at zero, it disables itself without unlocking.
 */
using UnityEngine;

public class CycleStageSaveDataRelease : MonoBehaviour
{
    [SerializeField] private GameObject lockObj;
    // Update is called once per frame
    void Update()
    {
        if (lockObj.activeSelf == true)
        {
            if (SaveData.TutorialCycle > 0)
            {
                lockObj.SetActive(false);
                this.enabled = false;
            }
            else
            {
                this.enabled = false;

            }
        }
    }
}
