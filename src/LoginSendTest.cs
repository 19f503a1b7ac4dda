/*
 * Sends user data on start and logs whether the login bonus can be received.
 */
using UnityEngine;
using JALNEDOR;

public class LoginSendTest : MonoBehaviour
{
	void Start()
	{
		UserData.Send(
		  (UserJson json) =>
		  {
			  if (json == null)
			  {
				  Debug.Log("ログインボーナス：受け取れない");
				  return;
			  }

			  Debug.Log("ログインボーナス：受け取れる");
		  },
		  () =>
		  {
			  Debug.Log("ログインボーナス：受け取れない");
		  });
	}
}
