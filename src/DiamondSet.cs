using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the diamond count once at Start; later changes are not shown until reloaded.
/// </summary>
public class DiamondSet : MonoBehaviour
{
    [SerializeField] Text diamondNumText = null;

    private void Start()
    {
        diamondNumText.text = SaveData.Diamond.ToString();
    }

    private void Update()
    {

    }
}
