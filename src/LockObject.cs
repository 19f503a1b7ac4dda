/*
 * Shows a lock overlay at start. For lock type 1 it hides the overlay once the best stage reaches
 * type1_Num, which defaults to 20.
 */
using UnityEngine;

public class LockObject : MonoBehaviour
{
    [SerializeField]
    GameObject lockObj;
    [SerializeField]
    int lockType;

    [SerializeField]
    int type1_Num = 20;
    // Start is called before the first frame update
    void Start()
    {
        // Every type starts locked, and only a case below can unlock it, so any other lockType
        // stays shown.
        lockObj.SetActive(true);
        switch (lockType)
        {
            case 1:

                if(SaveData.BestStageNum >= type1_Num)
                {
                    lockObj.SetActive(false);
                }

                break;
        }
    }
}
