using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// アドイベント親.
    /// </summary>
    public abstract class AdEventBase : MonoBehaviour, IAdEvent
    {
        /// <summary>
        /// 広告読み込み完了時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public abstract void OnAdLoaded(params System.Object[] args);

        /// <summary>
        /// 広告読み込み失敗時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public abstract void OnAdFailedToLoad(params System.Object[] args);

        /// <summary>
        /// 広告を開いた時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public abstract void OnAdOpening(params System.Object[] args);

        /// <summary>
        /// 広告を閉じた時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public abstract void OnAdClosed(params System.Object[] args);

        /// <summary>
        /// ホームボタンなどでアプリケーションを退出した時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public abstract void OnAdLeavingApplication(params System.Object[] args);

        /// <summary>
        /// 広告後に報酬付与処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public abstract void OnAdRewarded(params System.Object[] args);
    }
}
