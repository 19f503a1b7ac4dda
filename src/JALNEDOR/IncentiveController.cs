/*
 * Decides whether the fetched incentive should be offered and opens its link. It records a
 * received incentive id in PlayerPrefs so that incentive is not offered again.
 */
using UnityEngine;

namespace JALNEDOR
{
	/// <summary>
	/// インセンティブの判定と受け取り. 一度受け取ったインセンティブ(id)は出さない.
	/// </summary>
	public class IncentiveController : MonoBehaviour
	{
		private const string LastKey = "IncentiveLastSave";

		public IncentiveDto IncentiveDto
		{
			get { return Incentive.DefaultIncentive; }
		}

		/// <summary>
		/// まだ受け取っていないインセンティブがあればtrue
		/// </summary>
		public bool Judge()
		{
			// An id of 0 counts as no incentive. Only the last received id is stored, so an older
			// id that comes back counts as new.
			return IncentiveDto != null && IncentiveDto.id != 0 && PlayerPrefs.GetInt(LastKey, 0) != IncentiveDto.id;
		}

		public void OpenUrl()
		{
			if (IncentiveDto != null && !string.IsNullOrEmpty(IncentiveDto.url))
			{
				Application.OpenURL(IncentiveDto.url);
			}
		}

		/// <summary>
		/// 受け取ったインセンティブを最後のものとして記録
		/// </summary>
		public void Last()
		{
			if (IncentiveDto == null)
			{
				return;
			}
			PlayerPrefs.SetInt(LastKey, IncentiveDto.id);
			PlayerPrefs.Save();
		}
	}
}
