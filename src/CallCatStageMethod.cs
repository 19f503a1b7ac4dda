/*
 * Forwards OpenBlock calls from this object to the assigned StageSelectCat.
 */
using UnityEngine;

public class CallCatStageMethod : MonoBehaviour
{
    [SerializeField]
    private StageSelectCat cat;

    public void OpenBlock()
    {
        cat.OpenBlock();
    }
}
