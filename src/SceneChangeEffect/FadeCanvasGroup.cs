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
		private float color;
		//フェードインフェードアウトのスピード
		[SerializeField]
		private float speed = 0.001f;

		//シーン読み込むのが初めての場合
		public void LoadFirst()
		{
			gameObject.SetActive(true);
			DontDestroyOnLoad(gameObject);
			color = image.alpha;
			color = 1.0f;
			image.alpha = color;
		}

		//シーンの読み込みが始まった時に1度だけ呼ばれる
		public void LoadStart()
		{
			gameObject.SetActive(true);
			DontDestroyOnLoad(gameObject);
			color = image.alpha;
			color = 0.0f;
			image.alpha = color;
		}

		//読み込み時のエフェクト（Aの値を減らすことで、だんだんと透明になっていく）
		public bool LoadEffectIn()
		{
			color -= speed;
			if (color <= 0f)
			{
				color = 0f;
				image.alpha = color;
				return true;
			}
			image.alpha = color;
			return false;
		}

		//終了時のエフェクト（Aの値を増やすことで、透明からだんだん色がついていく）
		public bool LoadEffectOut()
		{
			color += speed;
			if (color >= 1f)
			{
				color = 1f;
				image.alpha = color;
				return true;
			}
			image.alpha = color;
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
