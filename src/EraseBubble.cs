using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

/// <summary>
/// 攻略重ね消し演出クラス
/// </summary>
public class EraseBubble : MonoBehaviour
{
    /// <summary>
    /// 縦座標
    /// </summary>
    public int y;

    /// <summary>
    /// 横座標
    /// </summary>
    public int x;

    /// <summary>
    /// 1：通常
    /// 2:トゲ通り(中央)
    /// 3:トゲ→
    /// 4:トゲ←
    /// 5:トゲ↑
    /// 6:ダイナマイト(中央)
    /// 7:ダイナマイト上
    /// 8:ダイナマイト下
    /// 9:ダイナマイト右
    /// 10:ダイナマイト左
    /// 11:ダイナマイト右上
    /// 12:ダイナマイト右下
    /// 13:ダイナマイト左上
    /// 14:ダイナマイト左下
    /// 15:リスポーンバブル
    /// 16:前後アイス
    /// 17 : 左右アイス
    /// 18: 全方向アイス
    /// </summary>
    public int bubbleType = 1;

    /// <summary>
    /// カラーを保存
    /// </summary>
    public int subColorType;

    /// <summary>
    /// 生成対象をセット
    /// </summary>
    public Vector3 effectPosition;

    /// <summary>
    /// 初期化させるメソッド
    /// </summary>
    /// <param name="pX"></param>
    /// <param name="pY"></param>
    /// <param name="bT"></param>
    /// <param name="cT"></param>
    /// <param name="eP"></param>
    public void Initialize(int pX, int pY, int bT, int cT, Vector3 eP)
    {
        // x is horizontal and y vertical, in that argument order.
        x = pX;
        y = pY;
        bubbleType = bT;
        subColorType = cT;

        effectPosition = eP;
    }

    /// <summary>
    /// Not set by Initialize.
    /// </summary>
    public int textScore;
}
