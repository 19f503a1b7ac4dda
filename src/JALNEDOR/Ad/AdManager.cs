/*
 * Picks the ad setting for each ad slot from shared static ad information. When that information
 * or its list is absent, it falls back to a fresh default setting.
 */
namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告情報を持ち、広告枠(spot)ごとにどの広告を出すか決める.
    /// </summary>
    public static class AdManager
    {
        /// <summary>
        /// 広告情報. 無ければどの枠も既定(type 0)の広告.
        /// </summary>
        public static AdInformation AdInformation = null;

        /// <summary>
        /// 広告情報の状態. 情報が無い間はNone(既定の広告で出せる).
        /// </summary>
        public static AdStatus AdStatus
        {
            get { return null == AdInformation ? AdStatus.None : AdStatus.Loaded; }
        }

        /// <summary>
        /// A slot outside the list also gets the default (type 0). For example, spot 5 with two
        /// entries gets type 0.
        /// </summary>
        public static AdParameter Judge(int spot)
        {
            if (null != AdInformation && null != AdInformation.adList && 0 <= spot && spot < AdInformation.adList.Length)
            {
                return AdInformation.adList[spot];
            }
            return new AdParameter();
        }
    }
}
