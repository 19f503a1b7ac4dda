/*
 * A coroutine yield that keeps waiting while the animator layer stays in the state it was in at
 * construction and that state has not finished one pass. It ends when normalizedTime reaches 1 or
 * the state changes.
 */
using UnityEngine;


	public class WaitForAnimation : CustomYieldInstruction
	{
		private Animator m_animator;
		private int m_lastStateHash;
		private int m_layerNo;

		public WaitForAnimation(Animator animator, int layerNo = 0)
		{
			// The state captured here is the one current when the object is created.
			Init(animator, layerNo, animator.GetCurrentAnimatorStateInfo(layerNo).fullPathHash);
		}

		private void Init(Animator animator, int layerNo, int hash)
		{
			m_layerNo = layerNo;
			m_animator = animator;
			m_lastStateHash = hash;
		}

		/// <summary>
		/// アニメの再生終了を検知
		/// </summary>
		public override bool keepWaiting
		{
			get
			{
				var stateInfo = m_animator.GetCurrentAnimatorStateInfo(m_layerNo);
				return stateInfo.fullPathHash == m_lastStateHash && stateInfo.normalizedTime < 1f;
			}
		}
	}
