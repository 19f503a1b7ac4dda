/*
 * Closes a tutorial dialog after time seconds or when called, and then shows the arrow if one is
 * set.
 */
using UnityEngine;

/// <summary>
/// 最初のチュートリアルダイアログ
/// </summary>
public class TutorialFirstDialog : MonoBehaviour
{
	float timer;
	[SerializeField] GameObject arrow;
	[SerializeField] DialogOpenClose dialogOpenClose;
	[SerializeField] float time = 1;

	private void Update()
	{
		// The timer stops counting once it reaches time, so Update calls Close at most once.
		if(timer < time)
		{
			timer += Time.deltaTime;
			if (timer > time)
			{
				Close();
			}
		}
	}

	public void Close()
    {
		//既に閉じていたらスルー
		if (!gameObject.activeSelf)
        {
			return;
        }
		dialogOpenClose.Close();
		if (arrow != null)
			arrow.SetActive(true);
	}
}
