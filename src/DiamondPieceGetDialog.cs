/*
 * A component whose only method, Start, is empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondPieceGetDialog : MonoBehaviour
{
    private void Start()
    {
    }

}
