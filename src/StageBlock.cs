/*
 * Sets up one world-map block from its BlockData: sprite, raised height, an optional cloned
 * decoration and a floating part. It then tints the block by its level, the count of the block's
 * stages that have at least one star, numbered as in StageSelectData. PreLevelBlock can count the
 * current stage by its already-shown stars instead. Update bobs the floating part on a sine wave
 * once its delay passes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ワールドマップのブロック1マス。見た目・高さ・装飾・浮遊と、ステージ解放によるレベルを持つ
/// </summary>
public class StageBlock : MonoBehaviour
{
    /// <summary>ブロックの見た目</summary>
    [SerializeField]
    SpriteRenderer blockRenderer;
    /// <summary>ブロックの種類ごとの画像（BlockData.type 0～2）</summary>
    [SerializeField]
    Sprite[] blockSprites = new Sprite[3];
    /// <summary>未解放（レベル0）の色</summary>
    [SerializeField]
    Color lockColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    /// <summary>浮遊させる部分</summary>
    [SerializeField]
    Transform floatObject;
    /// <summary>装飾の親（DecorationActiveで表示切替）</summary>
    [SerializeField]
    GameObject decorationParent;
    /// <summary>装飾の原型（deco_type 1～3 の順）</summary>
    [SerializeField]
    List<DecoAnimManager> decorations = new List<DecoAnimManager>(new DecoAnimManager[3]);

    /// <summary>このマスの装飾を開放するステージ（DecoDataの1行）</summary>
    public List<int> deco_release = new List<int>();

    public BlockData Data { get; private set; }

    public DecoAnimManager DecorationClone { get; private set; }

    Vector3 floatBase = Vector3.zero;
    float floatTimer = 0;

    public void SetInfo(BlockData d)
    {
        Data = d;

        // order_idの先頭が0のマスは非表示
        if (d.order_id[0] == 0)
        {
            // The block is hidden but still fully set up, so its data stays usable.
            gameObject.SetActive(false);
        }

        blockRenderer.sprite = blockSprites[d.type];
        // The height is added to the current position, so calling SetInfo twice raises the block
        // twice.
        transform.localPosition += new Vector3(0f, d.height, 0f);

        // deco_type 0 は装飾なし。scaleX が負なら左右反転
        if (d.deco_type > 0)
        {
            // deco_type 1 to 3 picks prototypes 0 to 2.
            DecorationClone = Instantiate(decorations[d.deco_type - 1]);
            DecorationClone.transform.SetParent(decorationParent.transform);
            DecorationClone.transform.localPosition = Vector3.zero;
            // Only the sign of scaleX is used. For example, -0.5 gives a mirrored decoration at
            // normal size.
            DecorationClone.transform.localScale = new Vector3(d.scaleX < 0 ? -1f : 1f, 1f, 1f);
            DecorationClone.gameObject.SetActive(true);
        }

        // Taken before FloatTimeReset so that the reset returns the floating part to its start
        // pose.
        floatBase = floatObject.localPosition;
        FloatTimeReset();
        NowLevelBlock();
    }

    public void DecorationActive(bool active)
    {
        decorationParent.SetActive(active);
    }

    /// <summary>
    /// 保存されたスターから見た目を更新
    /// </summary>
    public void DebugStarAdd()
    {
        NowLevelBlock();
    }

    /// <summary>
    /// 今回のステージの解放前のレベル（今回のステージは演出済みのスターで数える）
    /// </summary>
    public void PreLevelBlock()
    {
        LevelSet(GetLevel(true));
    }

    /// <summary>
    /// 現在のレベル
    /// </summary>
    public void NowLevelBlock()
    {
        LevelSet(GetLevel(false));
    }

    public float GetSubHieght()
    {
        return Data.height;
    }

    public void FloatTimeReset()
    {
        floatTimer = 0;
        floatObject.localPosition = floatBase;
    }

    /// <summary>
    /// レベル = order_idのうちクリア済み（スター1以上）のステージ数
    /// </summary>
    int GetLevel(bool pre)
    {
        // A new StageSelectData re-parses the world rows on each call.
        StageSelectData ssd = new StageSelectData();
        int total = ssd.TotleOrderIdMax(SaveData.SelectWorld);
        int level = 0;
        for (int i = 0; i < Data.order_id.Count; i++)
        {
            if (Data.order_id[i] == 0)
            {
                continue;
            }
            // Local order ids are offset by the stage count of earlier worlds. For example, a
            // total of 22 with order_id [3,0,5] checks stages 25 and 27.
            int stage = total + Data.order_id[i];
            int star = pre && stage == GameController.StageNumber ? SaveData.OpenStarLoad(stage) : SaveData.StarLoad(stage);
            if (star > 0)
            {
                level++;
            }
        }
        return level;
    }

    void LevelSet(int level)
    {
        // Only zero versus nonzero matters here: any level above 0 shows the plain sprite color.
        blockRenderer.color = level > 0 ? Color.white : lockColor;
    }

    void Update()
    {
        if (Data == null || Data.floatRange == 0)
        {
            return;
        }

        floatTimer += Time.deltaTime;
        if (floatTimer < Data.floatDelayTime)
        {
            return;
        }
        // Example: delay 1, speed π and range 0.2 at timer 1.5 give sin(0.5π)×0.2 = 0.2 above the
        // base.
        float y = Mathf.Sin((floatTimer - Data.floatDelayTime) * Data.floatSpeed) * Data.floatRange;
        floatObject.localPosition = floatBase + new Vector3(0f, y, 0f);
    }
}
