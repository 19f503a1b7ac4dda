/*
 * Gives one public method that asks the StageSelectManager to open its normal stage dialog.
 */
using UnityEngine;

public class StageSelectClearAnim : MonoBehaviour
{
    [SerializeField]
    StageSelectManager ssm;

    public void OpenDialog()
    {
        ssm.OpenNomalStageDialog();
    }
}
