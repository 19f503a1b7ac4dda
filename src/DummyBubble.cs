/*
 * Carries a single public integer, num, on a GameObject and has no behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DummyBubble : MonoBehaviour
{
    public int num;
}
