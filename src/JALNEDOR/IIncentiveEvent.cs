using UnityEngine;

namespace JALNEDOR
{
	/// <summary>
	/// IncentiveController専用のインターフェース用スクリプトです
	/// </summary>
	public interface IIncentiveEvent
	{
		/// <summary>
		/// 報酬の受領を判定する関数
		/// </summary>
		/// <param name="judge">If set to <c>true</c> judge.</param>
		/// <param name="incentiveController">Incentive controller.</param>
		void OnJudge(bool judge, IncentiveController incentiveController);
	}
}
