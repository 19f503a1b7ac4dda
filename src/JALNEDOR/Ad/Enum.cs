/*
 * Shared enumerations: SceneName identifies scenes in the global namespace, AdStatus holds an ad's
 * load and display state, CheckReceiptErrorType lists receipt-check failures, and the Twitter
 * enums choose the API call and HTTP method.
 */
using UnityEngine;
using JALNEDOR;
using JALNEDOR.Ad;
using GoogleMobileAds.Api;
using JALNEDOR.Json2;
using IgaworksUnityAOS;
using JALNEDOR.Purchase4;
using Tapjoy;
/**
 * シーン関連
 */

//====================================================================   
//! SCENE情報
//====================================================================
#region Scene
public enum SceneName
{
	Main = 0,	// メイン
	Title = 1,	// タイトル
	Game = 2,	// ゲーム
	StageSelect = 3,	// ステージ選択
}
#endregion

/**
 * 広告関連
 */

//====================================================================   
//! 広告情報
//====================================================================
#region Ad
namespace JALNEDOR.Ad {
	/// <summary>
	/// 広告ステータス
	/// </summary>
	public enum AdStatus
	{
		/// <summary>
		/// Numeric values are explicit, so they stay the same if members are reordered.
		/// </summary>
		None = 0,          //!< 未取得
		Loading = 1,       //!< 初回取得
		FailedToLoad = 2,  //!< 取得失敗
		Loaded = 3,        //!< 取得済み
		Show = 4,         //!< 表示
	}
}
#endregion

//====================================================================
//! JALNEDOR.Purchase4
//====================================================================
#region Purchase4
namespace JALNEDOR.Purchase4 {

	/// <summary>
	/// レシート確認のエラー種別
	/// </summary>
	public enum CheckReceiptErrorType
	{
		None = 0,
		CommunicationError = 1,
		MarketNotIncluded = 2,
	}
}
#endregion

//====================================================================
//! JALNEDOR.Twitter
//====================================================================
#region Twitter
namespace JALNEDOR.Twitter {

	/// <summary>
	/// No explicit values here, so StatusUpdate is 0 and MediaUpload 1, and Get is 0 and Post 1;
	/// reordering members changes these numbers.
	/// </summary>
	public enum Api
	{
		StatusUpdate, 
		MediaUpload,
	};

	public enum HttpRequestType
	{
		Get,
		Post,
	};
}
#endregion
