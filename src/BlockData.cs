/*
 * Holds one stage-select block's settings. StageSelectCat treats a block whose first order_id is 0
 * as off-limits, matches the last order_id against the current sub number, and checks deco_type
 * against its ban list.
 */
using System.Collections.Generic;
using UnityEngine;

//ブロックデータクラス
public class BlockData
{
    public List<int> order_id;
    public int type;
    public int deco_type;
    public float height;//高さ
    public float scaleX;//X軸の大きさ
    public float floatDelayTime;
    public float floatRange;
    public float floatSpeed;

    public BlockData(List<int> order_id, int type, int deco_type, float height, float scaleX,
        float floatDelayTime, float floatRange, float floatSpeed)
    {
        this.order_id = order_id;
        this.type = type;
        this.deco_type = deco_type;
        this.height = height;
        this.scaleX = scaleX;
        this.floatDelayTime = floatDelayTime;
        this.floatRange = floatRange;
        this.floatSpeed = floatSpeed;
    }
}
