/*
 * Lets animation events show or hide one assigned object; each method does nothing while no object
 * is assigned.
 */
using UnityEngine;

// Animetion内でオブジェクトのSetActiveをするスクリプト
public class AnimetionActive : MonoBehaviour
{
    [SerializeField] private GameObject gameObj;

	// Set_On
	public void SetActiveOn()
    {
		if(gameObj != null )
		{
			gameObj.SetActive(true);
		}
    }

	// Set_Off
	public void SetActiveOff()
	{
		if (gameObj != null)
		{
			gameObj.SetActive(false);
		}
	}
}
