/// <summary>
/// ワールドデータ（CSVToStageDataが読み込む）とワールドごとの集計
/// </summary>
public class StageSelectData
{
    /// <summary>ワールド枠数</summary>
    public const int WorldSlot = 4;

    /// <summary>ワールドごとのWorldData行（1行目はヘッダ）</summary>
    public static string[][] stageData = NewSlots();
    /// <summary>ワールドごとのDecoData行</summary>
    public static string[][] openStageData = NewSlots();

    /// <summary>ワールドごとのステージ数（order_idの最大値）</summary>
    public int[] OrderIdMaxArrey;

    /// <summary>
    /// Each world's count is the largest id in the first column of its rows after the header. Ids
    /// joined by '_' all count, so rows "3_5,..." and "4,..." give 5. A non-number there makes
    /// int.Parse throw.
    /// </summary>
    public StageSelectData()
    {
        OrderIdMaxArrey = new int[stageData.Length];
        for (int i = 0; i < stageData.Length; i++)
        {
            for (int j = 1; j < stageData[i].Length; j++)
            {
                string[] ids = stageData[i][j].Split(',')[0].Split('_');
                for (int k = 0; k < ids.Length; k++)
                {
                    int id = int.Parse(ids[k]);
                    if (OrderIdMaxArrey[i] < id)
                    {
                        OrderIdMaxArrey[i] = id;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empty slots let the loops run safely over worlds with no data loaded yet.
    /// </summary>
    static string[][] NewSlots()
    {
        string[][] slots = new string[WorldSlot][];
        for (int i = 0; i < WorldSlot; i++)
        {
            slots[i] = new string[0];
        }
        return slots;
    }

    /// <summary>
    /// 指定ワールドより前のワールドのステージ数合計
    /// </summary>
    public int TotleOrderIdMax(int world)
    {
        int total = 0;
        // world is a zero-based slot. For example, counts {10,12,8,0} give 22 for world 2.
        for (int i = 0; i < world; i++)
        {
            total += OrderIdMaxArrey[i];
        }
        return total;
    }

    /// <summary>
    /// ワールドの解放率（獲得スター / ステージ数×3 の百分率）
    /// </summary>
    public int StageClearRate(int world)
    {
        int max = OrderIdMaxArrey[world] * 3;
        if (max == 0)
        {
            return 0;
        }

        int start = TotleOrderIdMax(world);
        int star = 0;
        for (int i = 1; i <= OrderIdMaxArrey[world]; i++)
        {
            star += SaveData.StarLoad(start + i);
        }
        // Integer division truncates. For example, with counts {10,12,8,0}, world 1 reads stages
        // 11 to 22, and 20 stars give 2000/36 = 55.
        return star * 100 / max;
    }

    /// <summary>
    /// ステージ番号が属するワールド番号（1～）。最後のワールドを越えた番号は最後のワールド
    /// </summary>
    public int GetWorldNum(int stageNum)
    {
        int total = 0;
        for (int i = 0; i < OrderIdMaxArrey.Length; i++)
        {
            total += OrderIdMaxArrey[i];
            // With counts {10,12,8,0}, stage 22 gives 2, stage 23 gives 3, and stage 0 or below
            // gives 1.
            if (stageNum <= total)
            {
                return i + 1;
            }
        }
        // Past all counts, for example stage 31, the slot count 4 is returned even though slot 4
        // has no stages.
        return OrderIdMaxArrey.Length;
    }
}
