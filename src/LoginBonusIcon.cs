/*
 * Holds references to the parts of one login bonus icon, assigned in the Inspector, for other code
 * to fill in.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusIcon : MonoBehaviour
{
    public GameObject object1 = null;
    public GameObject object2 = null;
    public GameObject object3 = null;
    public GameObject coinParent = null;
    public Text numText = null;
    public Image giftImage = null;
}
