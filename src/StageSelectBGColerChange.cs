/*
 * Colours the main and gradation backgrounds from two arrays indexed by SaveData.SelectWorld;
 * Relode reapplies them by rerunning Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectBGColerChange : MonoBehaviour
{
    [SerializeField]
    Image mainBG;
    [SerializeField]
    Image gradationBG;
    [SerializeField]
    Color[] mainBGColors;
    [SerializeField]
    Color[] gradationBGColors;
    [SerializeField]
    int type;

    // Start is called before the first frame update
    void Start()
    {
        type = SaveData.SelectWorld;
        // SelectWorld must be a valid index into both colour arrays, or this throws.
        mainBG.color = mainBGColors[type];
        gradationBG.color = gradationBGColors[type];
    }

    public void Relode()
    {
        Start();
    }
}
