/*
 * Shows the saved BGM, SE and laser settings as option lists in which only the object at the saved
 * index is active. Each Switch method stores its value in SaveData and reruns Initialize, which
 * refreshes all three lists, calls SoundManager.ConfigSet and saves PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseDialog : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> configBGMList = null;
    [SerializeField]
    private List<GameObject> configSEList = null;
    [SerializeField]
    private List<GameObject> configLaserList = null;

    // Start is called before the first frame update
    void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        ConfigValueSet(configBGMList, SaveData.ConfigBGM);
        ConfigValueSet(configSEList, SaveData.ConfigSE);
        ConfigValueSet(configLaserList, SaveData.LaserType);
        SoundManager.ConfigSet();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A value outside 0 to Count-1 leaves every entry inactive. Example: value 2 in a three-entry
    /// list activates only the third entry.
    /// </summary>
    private void ConfigValueSet(List<GameObject> list ,int value)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if(i == value)
            {
                list[i].gameObject.SetActive(true);
            }
            else
            {
                list[i].gameObject.SetActive(false);
            }
        }
    }

    public void SwitchBGM(int value)
    {
        SaveData.ConfigBGM = value;
        Initialize();
    }

    public void SwitchSE(int value)
    {
        SaveData.ConfigSE = value;
        Initialize();
    }

    public void SwitchLaser(int value)
    {
        SaveData.LaserType = value;
        Initialize();
    }
}
