// Stand-in for the Adfurikun movie native ad plug-in (AdfurikunMovieNativeAdViewUtility).
// A video loads at once and plays to its end at once; each status goes, as the SDK's message
// MovieNativeAdViewCallback(ArrayList { int status, string appId, string errorCode }), to every
// active object that receives it.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdfurikunMovieNativeAdViewUtility : MonoBehaviour
{
	public enum ADF_MovieStatus
	{
		NativeLoad,
		NativeLoadError,
		NativePlayStart,
		NativePlayFinish,
	}

	public void setMovieNativeAdView(int x, int y, int width, int height)
	{
		Debug.Log("Adfurikun: view at " + x + "," + y + " size " + width + "x" + height);
	}

	public void loadMovieNativeAdView()
	{
		Debug.Log("Adfurikun: load");
		Callback(ADF_MovieStatus.NativeLoad);
	}

	public void playMovieNativeAdView()
	{
		Debug.Log("Adfurikun: play");
		Callback(ADF_MovieStatus.NativePlayStart);
		Callback(ADF_MovieStatus.NativePlayFinish);
	}

	public void pauseMovieNativeAdView()
	{
		Debug.Log("Adfurikun: pause");
	}

	public void hideMovieNativeAdView()
	{
		Debug.Log("Adfurikun: hide");
	}

	void Callback(ADF_MovieStatus status)
	{
		Debug.Log("Adfurikun: " + status);
		var receivers = new HashSet<GameObject>();
		foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
		{
			receivers.Add(behaviour.gameObject);
		}
		foreach (var receiver in receivers)
		{
			receiver.SendMessage("MovieNativeAdViewCallback", new ArrayList { (int)status, string.Empty, string.Empty }, SendMessageOptions.DontRequireReceiver);
		}
	}
}
