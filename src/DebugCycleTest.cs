/*
 * Two plain data holders with public fields. One stores either a grid cell (world position, grid
 * position, point) or yosoku data; the other is a set of true/false flags. Neither does anything
 * beyond holding values.
 */
using UnityEngine;
using UnityEngine.UI;

#region//data class
public class DebugAutoClearData
{
    public Vector3 worldPosition;
    public Vector2Int gridPos;
    public int point;

    public Vector2Int yosokuPos = Vector2Int.zero;
    public GameObject yosokuBubble;
    public Vector3 yosokuVec = Vector3.zero;
    public Vector2Int yosokuBubblePos = Vector2Int.zero;
    public bool isTrade;

    /// <summary>
    /// Each constructor fills one group of fields; the other group keeps its defaults (zero
    /// vectors, null, 0, false).
    /// </summary>
    public DebugAutoClearData(Vector3 pos, int point, Vector2Int gridPos)
    {
        worldPosition = pos;
        this.point = point;
        this.gridPos = gridPos;
    }

    public DebugAutoClearData(Vector2Int yosokuPos, GameObject yosokuBubble, Vector3 yosokuVec, Vector2Int yosokuBubblePos)
    {
        this.yosokuPos = yosokuPos;
        this.yosokuBubble = yosokuBubble;
        this.yosokuVec = yosokuVec;
        this.yosokuBubblePos = yosokuBubblePos;
    }

    public void PointSet(int point)
    {
        this.point = point;
    }
}

public class DebugAutoClearEvaluteData
{
    public bool isClearColor;
    public bool isClearGrowth;
    public bool isAdhension;
    public bool isSame;
    public bool isErase;
    public bool isBreakSideAll;
    public bool isBreakRound;
    public bool isHitPoint;
    public bool isNeedle;

    /// <summary>
    /// All flags start false.
    /// </summary>
    public DebugAutoClearEvaluteData()
    {

    }
}
#endregion
