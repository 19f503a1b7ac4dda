/*
 * Scene-change effect that fades a full-screen Image through its colour alpha. It follows the same
 * sequence as FadeCanvasGroup: LoadFirst or LoadStart, then step until a call returns true, then
 * LoadEnd.
 */
namespace SceneChangeEffect
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// シーンチェンジエフェクトのサンプル。
    /// </summary>
    public class FadeInOut : MonoBehaviour,ISceneLoadEvent
    {
        //フェードインフェードアウトをするためのImage
        [SerializeField]
        private Image image;
        //今のAの色情報
        private Color color;
        //フェードインフェードアウトのスピード
        [SerializeField]
        private float speed = 0.001f;

        //シーン読み込むのが初めての場合
        public void LoadFirst() 
        { 
            gameObject.SetActive(true);
            // Kept across the scene load so the overlay stays on screen until LoadEnd destroys it.
            DontDestroyOnLoad(gameObject); 
            // Color is a struct, so the cached copy is changed and then written back to
            // image.color. The Image's RGB is kept and only alpha is set.
            color = image.color;
            color.a = 1.0f;
            image.color = color;
        }

        //シーンの読み込みが始まった時に1度だけ呼ばれる
        public void LoadStart() 
        {
            gameObject.SetActive(true);
            DontDestroyOnLoad(gameObject);
            color = image.color;
            // Starts transparent so LoadEffectOut can cover the old scene before the load.
            color.a = 0.0f;
            image.color = color;
        }

        //読み込み時のエフェクト（Aの値を減らすことで、だんだんと透明になっていく）
        public bool LoadEffectIn() 
        { 
            color.a -= speed;
            if (color.a <= 0)
            {
                // Clamped so the final alpha is exactly 0; returning true tells the caller the
                // fade has finished.
                color.a = 0;
                image.color = color;
                return true;
            }
            image.color = color;
            return false;
        }

        //終了時のエフェクト（Aの値を増やすことで、透明からだんだん色がついていく）
        public bool LoadEffectOut() 
        {
            color.a += speed;
            if (color.a >= 1)
            {
                // Clamped at exactly 1, so a later LoadEffectIn starts from a fully opaque
                // overlay.
                color.a = 1;
                image.color = color;
                return true;
            }
            image.color = color;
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
