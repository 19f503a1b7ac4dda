using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the diamond count, redrawn every frame.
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
        diamondNumText.text = SaveData.Diamond.ToString();
    }
}
