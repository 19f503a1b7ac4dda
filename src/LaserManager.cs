/*
 * Keeps one laser type selected by an index into laserTypes and shows or hides only that type's
 * object. The separate lasers array is hidden at Start, and NowSelectLaser looks it up by the same
 * index.
 */
using UnityEngine;

public class LaserManager : MonoBehaviour
{
    private int nowType = 0;

    [SerializeField]
    private GameObject[] laserTypes = null;
    [SerializeField]
    private GameObject[] lasers = null;
    [SerializeField]
    private GameObject laserParent = null;

    // Start is called before the first frame update
    void Start()
    {
        foreach (var item in lasers)
        {
            item.SetActive(false);
        }
    }

    public GameObject NowSelectLaser()
    {
        return lasers[nowType];
    }

    /// <summary>
    /// Returns false if the type is already selected. Otherwise it destroys every child of
    /// laserParent, hides each other type, and shows the new one.
    /// </summary>
    public bool ChangeLaserType(int type)
    {
        if (nowType == type)
        {
            return false;
        }

        nowType = type;

        foreach (Transform item in laserParent.transform)
        {
            Destroy(item.gameObject);
        }

        foreach (var item in laserTypes)
        {
            if (item != laserTypes[nowType])
            {
                item.SetActive(false);
            }
        }
        SetActive(true);

        return true;
    }

    /// <summary>
    /// Toggles only when the current state differs from active.
    /// </summary>
    public void SetActive(bool active)
    {
        if (GetActive() != active)
        {
            laserTypes[nowType].SetActive(active);
        }
    }

    public bool GetActive()
    {
        return laserTypes[nowType].activeSelf;
    }
}
