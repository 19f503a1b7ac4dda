using System;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// 広告枠ごとの設定. typeはAdLauncherの広告ビュー一覧の番号.
    /// </summary>
    [Serializable]
    public class AdParameter
    {
        public int type;
    }
}
