/*
 * Acts by call count: the first OpenChack after Start shows the dialog, and every later call
 * closes it through its Close.
 */
using UnityEngine;

/// <summary>
/// チュートリアル２の開閉チェック
/// </summary>
public class TutorialScendOpenChack : MonoBehaviour
{
    [SerializeField] TutorialFirstDialog openObj;

    int openCount;

    void Start()
    {
        openCount = 0;
    }

    public void OpenChack()
    {
        if (openCount == 0)
        {
            openCount += 1;
            openObj.gameObject.SetActive(true);
        }
        else
        {
            openObj.Close();
        }
    }
}
