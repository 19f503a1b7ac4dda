/*
 * Serializable wrapper around an array of AdParameter entries; the parameterless constructor
 * leaves adList null until something assigns it.
 */
using System;
using UnityEngine;

namespace JALNEDOR.Ad
{
    [Serializable]
    public class AdInformation
    {
        public AdParameter[] adList;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AdInformation()
        {

        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="adList">広告リスト.</param>
        public AdInformation(AdParameter[] adList)
        {
            this.adList = adList;
        }
    }
}
