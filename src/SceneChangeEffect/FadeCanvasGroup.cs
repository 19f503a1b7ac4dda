/*
 * Scene-change effect that fades a persistent overlay by changing a CanvasGroup's alpha. The
 * loader calls LoadFirst or LoadStart to set the starting alpha, then steps LoadEffectOut or
 * LoadEffectIn until one returns true. LoadEnd then destroys the overlay.
 */
namespace SceneChangeEffect
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// シーンチェンジエフェクトのサンプル。
	/// </summary>
	public class FadeCanvasGroup : MonoBehaviour, ISceneLoadEvent
	{
		//フェードインフェードアウトをするためのCanvasGroup
		[SerializeField]
		private CanvasGroup image;
		//今のAの色情報
		private float alpha;
		//フェードインフェードアウトのスピード
		[SerializeField]
		private float speed = 0.001f;

		//シーン読み込むのが初めての場合
		public void LoadFirst()
		{
			gameObject.SetActive(true);
			DontDestroyOnLoad(gameObject);
			alpha = image.alpha;
			// Starts fully opaque so that LoadEffectIn reveals the first scene.
			alpha = 1.0f;
			image.alpha = alpha;
		}

		//シーンの読み込みが始まった時に1度だけ呼ばれる
		public void LoadStart()
		{
			gameObject.SetActive(true);
			DontDestroyOnLoad(gameObject);
			alpha = image.alpha;
			alpha = 0.0f;
			image.alpha = alpha;
		}

		//読み込み時のエフェクト（Aの値を減らすことで、だんだんと透明になっていく）
		public bool LoadEffectIn()
		{
			// Each call moves alpha by speed; with the default 0.001, a full fade from 1 to 0
			// takes 1000 calls.
			alpha -= speed;
			if (alpha <= 0f)
			{
				alpha = 0f;
				image.alpha = alpha;
				return true;
			}
			image.alpha = alpha;
			return false;
		}

		//終了時のエフェクト（Aの値を増やすことで、透明からだんだん色がついていく）
		public bool LoadEffectOut()
		{
			alpha += speed;
			if (alpha >= 1f)
			{
				alpha = 1f;
				image.alpha = alpha;
				return true;
			}
			image.alpha = alpha;
			return false;
		}
		//アイドル
		public bool LoadEffectIdle()
		{
			return true;
		}
		// シーンの読み込みが終わり、シーンが切り替わった時に呼ばれる
		public void LoadEnd()
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
}
