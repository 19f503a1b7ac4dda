/*
 * Public hook that fades to the scene named Title through SceneChange.
 */
using UnityEngine;

public class AnimetionEvent : MonoBehaviour
{
	public void TitleScene()
	{
		SceneChange.FadeInOut("Title");
	}
}
