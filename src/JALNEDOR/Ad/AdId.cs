/*
 * Serializable pair of ad id strings set in the inspector; Id returns the android value.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    [System.Serializable]
    public class AdId
    {
        #region Serialize
        [SerializeField]
        protected string android;
        [SerializeField]
        protected string iOS;
        #endregion

        // Propertys.
        public string Id { get { return android; } }
    }
}
