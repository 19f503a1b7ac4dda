/*
 * Keeps the object shown only when GameController.DebugMode is on.
 */
using UnityEngine;

public class DebugObjSelf : MonoBehaviour
{
	void Start()
	{
		if (GameController.DebugMode)
		{
			this.gameObject.SetActive(true);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
}
