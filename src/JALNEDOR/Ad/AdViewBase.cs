/*
 * Base component for ad views. Each Load, Show or Close call adds its handlers to one shared list,
 * and each ad result method forwards its arguments to every handler in that list. The list only
 * grows here, so handlers registered by an earlier load also hear later show and close results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告ビューの親. Load/Show/Closeで渡されたイベントを覚え、広告の結果をそれらへ知らせる.
    /// </summary>
    public class AdViewBase : MonoBehaviour
    {
        /// <summary>
        /// 登録されたイベント.
        /// </summary>
        protected List<IAdEvent> _iAdEventList = new List<IAdEvent>();

        /// <summary>
        /// 広告ステータス.
        /// </summary>
        public AdStatus AdStatus { get; set; }

        /// <summary>
        /// Overrides should call the base method so the passed handlers get registered.
        /// </summary>
        public virtual void LoadAd(params IAdEvent[] iAdEventArray)
        {
            AddEvent(iAdEventArray);
        }

        public virtual void ShowAd(params IAdEvent[] iAdEventArray)
        {
            AddEvent(iAdEventArray);
        }

        public virtual void CloseAd(params IAdEvent[] iAdEventArray)
        {
            AddEvent(iAdEventArray);
        }

        public void OnAdLoaded(params System.Object[] args)
        {
            ExecuteEvent(action => action.OnAdLoaded(args));
        }

        public void OnAdFailedToLoad(params System.Object[] args)
        {
            ExecuteEvent(action => action.OnAdFailedToLoad(args));
        }

        public void OnAdOpening(params System.Object[] args)
        {
            ExecuteEvent(action => action.OnAdOpening(args));
        }

        public void OnAdClosed(params System.Object[] args)
        {
            ExecuteEvent(action => action.OnAdClosed(args));
        }

        public void OnAdLeavingApplication(params System.Object[] args)
        {
            ExecuteEvent(action => action.OnAdLeavingApplication(args));
        }

        public void OnAdRewarded(params System.Object[] args)
        {
            ExecuteEvent(action => action.OnAdRewarded(args));
        }

        /// <summary>
        /// Null handlers and ones already in the list are skipped. So passing the same handler to
        /// both load and show still notifies it only once per result.
        /// </summary>
        private void AddEvent(IAdEvent[] iAdEventArray)
        {
            foreach (var iAdEvent in iAdEventArray)
            {
                if (null != iAdEvent && !_iAdEventList.Contains(iAdEvent))
                {
                    _iAdEventList.Add(iAdEvent);
                }
            }
        }

        private void ExecuteEvent(Action<IAdEvent> action)
        {
            // A copy is iterated so that a handler which registers more handlers while being
            // notified does not break the loop. Handlers added this way hear only later results.
            foreach (var iAdEvent in _iAdEventList.ToArray())
            {
                action(iAdEvent);
            }
        }
    }
}
