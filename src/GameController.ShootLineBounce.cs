/*
 * Turns a list of aiming dots into a bounced guide path, a chain of particle laser segments and a
 * marker where the shot will land. ShootLineCheckSub copies each dot's source position from the
 * second list onto the first. It mirrors dots that pass the side walls (and, on stage type 1, the
 * top and bottom), and adds at most one wall segment and one ceiling segment per call, reusing
 * entries of refLaserList by the running number nowLaserLineCount. The fields refOldPoint, refPos,
 * reflect, nowLaserLineCount and the yosoku fields carry state between these steps and between
 * calls. When nowLaserLineCount is still zero after the loop, one straight segment is drawn and a
 * SphereCast from refOldPoint picks the landing cell. RayCastSet puts the grid bubbles on layer 8,
 * which that cast's mask leaves out.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameController : MonoBehaviour
{
    /// <summary>
    /// list holds the dots that are moved and shown; list2 supplies their source positions by the
    /// same index, so it needs at least list.Count entries. check turns on the per-dot visibility
    /// and sprite updates. refOldPoint is read as the start of the first segment drawn but is never
    /// set from scratch here, so it must already hold that start point on entry.
    /// </summary>
    private void ShootLineCheckSub(List<SpriteRenderer> list, List<SpriteRenderer> list2, bool check)
    {
        // With no source list nothing changes, not even the flags below.
        if (list2 == null)
        {
            return;
        }
        // refFlg allows one wall segment per call and refFlgRot one ceiling segment; refFlgInput
        // is only cleared here. reflect and nowLaserLineCount are not reset, so they continue from
        // their values on entry.
        refFlg = false;
        refFlgInput = false;
        refFlgRot = false;
        refPos = Vector3.zero;
        for (int i = 0; i < list.Count; i++)
        {
            // Each dot i is paired with list2[i]; shootLine is used only by the check block at the
            // end of the iteration.
            var shootLine = list[i].GetComponent<ShootLine>();
            Vector3 pos = list2[i].transform.position;
            // The dot starts at its unbounced source position, and the wall and ceiling checks
            // below may replace it with a mirrored one; pos keeps the raw value for every later
            // test.
            list[i].transform.position = pos;
            if (pos.x > 2.75f)
            {
                // Mirrors x about the right wall, x' = 5.5 - x, so a source dot at x = 3.0 is
                // shown at 2.5; y is kept from the raw position.
                list[i].transform.position = new Vector3(2.75f - (pos.x - 2.75f), pos.y, pos.z);
                // Counts every dot past either side wall, not distinct bounces; the check block
                // hides dots once it exceeds 2.
                reflect++;

                // Only the first dot past a wall in this call builds a segment, and the left-wall
                // block tests the same flag, so one call draws at most one wall segment.
                if (!refFlg)
                {
                    refFlg = true; //! refFlgの時しか実行しない

                    refPos = pos;

                    // On stage type 1, when the first dot past the wall is already above 4.4, the
                    // segment ends where the line from refOldPoint through pos crosses y = 4.5
                    // instead of at the wall.
                    if (refPos.y > 4.4f && StageType == 1)
                    {
                        // Records, only while it is still zero, the number this segment gets after
                        // the increment below.
                        if (overLineCount == 0)
                        {
                            overLineCount = nowLaserLineCount + 1;
                        }

                        //! yを4.5fにリセットしつつ
                        var y = 4.5f;
                        var vec = pos - refOldPoint;
                        var rangeY = y - refOldPoint.y;

                        // x = refOldPoint.x + (4.5 - refOldPoint.y) * vec.x / vec.y; with
                        // refOldPoint (0, 0) and pos (3, 6) this gives 4.5 * 3 / 6 = 2.25, so
                        // refPos becomes (2.25, 4.5).
                        float x = rangeY * vec.x;
                        x /= vec.y;
                        x += refOldPoint.x;
                        y = 4.5f;

                        refPos = new Vector3(x, y, refPos.z);
                    }
                    else
                    {
                        //! posを壁の端に修正しつつ
                        var rangeX = 2.85f;
                        // Cuts the line from refOldPoint through pos at the wall x = ±2.85, a
                        // little outside the 2.75 fold line.
                        var vec = refPos - refOldPoint;
                        var rangeY = 0f;

                        // rangeY is the horizontal distance from refOldPoint.x to the wall on the
                        // side of refPos; in this block refPos is pos, which is past +2.75.
                        if (refPos.x > 0)
                        {
                            rangeY = rangeX - refOldPoint.x;
                        }
                        else
                        {
                            rangeY = refOldPoint.x + rangeX;
                        }

                        // Moving rangeY along x changes y by rangeY * vec.y / vec.x. Example:
                        // refOldPoint (0, -4) and pos (3, -1) give vec (3, 3) and rangeY 2.85, so
                        // refPos becomes (2.85, -1.15).
                        float y = rangeY * vec.y;
                        y /= vec.x;
                        var x = 0f;

                        if (refPos.x > 0)
                        {
                            y += refOldPoint.y;
                            x = rangeX;
                        }
                        else
                        {
                            // On the left side vec.x is negative, so subtracting here yields the
                            // same crossing that adding yields on the right.
                            y = refOldPoint.y - y;
                            x = -rangeX;
                        }

                        refPos = new Vector3(x, y, refPos.z);
                    }
                    

                    //! ラインを引く座標修正
                    nowLaserLineCount++;

                    // nowLaserLineCount is now a one-based segment number; when the pool is
                    // shorter a new laser is created and appended, otherwise the pooled entry at
                    // that index is reconfigured, so segments are reused across calls in order.
                    if (refLaserList.Count < nowLaserLineCount)
                    {
                        // The prefab comes from the laser manager's current selection; pooled
                        // entries are not recreated, so they keep the prefab they were made from.
                        var obj = Instantiate(laserManager.NowSelectLaser());
                        obj.transform.SetParent(laserParent.transform);
                        // Segment length from refOldPoint to refPos; it sets the shape length, its
                        // offset and the emission rate.
                        var scale = (refPos - refOldPoint).magnitude;

                        var main = obj.GetComponent<ParticleSystem>();
                        var mainShape = main.shape;
                        // The shape's z scale is the segment length and its y position half of it,
                        // so a length of 3 gives scale z 3 and position y 1.5.
                        mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                        mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                        var emission = main.emission;
                        // The rate grows with length, keeping particles per unit of length
                        // constant: laserEmissionNum 20 and length 3 give 60.
                        emission.rateOverTime = laserEmissionNum * scale;
                        var mainSub = main.main;

                        //! 太さをラインごとに変更
                        //? ない場合はデフォルトのサイズ
                        if (nowLaserLineCount - 1 < laserStartSize.Length)
                        {
                            // Segment n takes laserStartSize[n - 1]; beyond the array the particle
                            // system keeps its current size, which for a pooled entry is whatever
                            // was last set on it.
                            mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                        }

                        // Placed at the segment start, then turned toward refPos with LookAt2D.
                        obj.gameObject.transform.position = refOldPoint;
                        obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                        obj.SetActive(true);

                        // Appended at index nowLaserLineCount - 1, so pool indices match segment
                        // numbers.
                        refLaserList.Add(obj);
                    }
                    else
                    {
                        //! 再利用
                        var obj = refLaserList[nowLaserLineCount - 1];
                        // Same configuration as the branch above, applied to the pooled entry.
                        var scale = (refPos - refOldPoint).magnitude;

                        var main = obj.GetComponent<ParticleSystem>();
                        var mainShape = main.shape;
                        mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                        mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                        var emission = main.emission;
                        emission.rateOverTime = laserEmissionNum * scale;
                        var mainSub = main.main;

                        //? ない場合はデフォルトのサイズ
                        if (nowLaserLineCount - 1 < laserStartSize.Length)
                        {
                            mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                        }

                        obj.gameObject.transform.position = refOldPoint;
                        obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                        obj.SetActive(true);
                    }
                    
                    //! 新しい地点を計算して
                    var rangeR = 2.8f;
                    // The next segment starts where this line crosses x = ±2.8, slightly inside
                    // the 2.85 end point. With refOldPoint (0, -4) and refPos (2.85, -1.15), vec
                    // is (2.85, 2.85) and the new start is (2.8, -1.2).
                    var vecR = refPos - refOldPoint;
                    var rangeYR = 0f;

                    if (refPos.x > 0)
                    {
                        rangeYR = rangeR - refOldPoint.x;
                    }
                    else
                    {
                        rangeYR = refOldPoint.x + rangeR;
                    }
                    
                    float yR = rangeYR * vecR.y;
                    yR /= vecR.x;
                    var xR = 0f;

                    if (refPos.x > 0)
                    {
                        yR += refOldPoint.y;
                        xR = rangeR;
                    }
                    else
                    {
                        yR = refOldPoint.y - yR;
                        xR = -rangeR;
                    }

                    // refOldPoint now starts the next segment, either the ceiling segment below or
                    // a later one; it keeps refPos.z.
                    refOldPoint = new Vector3(xR, yR, refPos.z);
                }
            }

            // Left wall, mirroring the block above; it tests refFlg too, so it draws nothing if
            // the right wall already did in this call.
            if (pos.x < -2.75f)
            {
                // x' = -5.5 + |x|, so a source dot at x = -3.0 is shown at -2.5.
                list[i].transform.position = new Vector3(-2.75f + (Mathf.Abs(pos.x) - 2.75f), pos.y, pos.z);
                reflect++;

                if (!refFlg)
                {
                    refFlg = true; //! refFlgの時しか実行しない

                    refPos = pos;

                    // Same ceiling cut at y = 4.5 as in the right-wall block.
                    if (refPos.y > 4.4f && StageType == 1)
                    {
                        if (overLineCount == 0)
                        {
                            overLineCount = nowLaserLineCount + 1;
                        }

                        //! yを4.5fにリセットしつつ
                        var y = 4.5f;
                        var vec = pos - refOldPoint;
                        var rangeY = y - refOldPoint.y;

                        float x = rangeY * vec.x;
                        x /= vec.y;
                        x += refOldPoint.x;
                        y = 4.5f;

                        refPos = new Vector3(x, y, refPos.z);
                    }
                    else
                    {
                        //! posを壁の端に修正しつつ
                        var rangeX = 2.85f;
                        // Here refPos is pos, below -2.75, so the left-hand formulas give the
                        // crossing with x = -2.85.
                        var vec = refPos - refOldPoint;
                        var rangeY = 0f;

                        if (refPos.x > 0)
                        {
                            rangeY = rangeX - refOldPoint.x;
                        }
                        else
                        {
                            rangeY = refOldPoint.x + rangeX;
                        }

                        float y = rangeY * vec.y;
                        y /= vec.x;
                        var x = 0f;

                        if (refPos.x > 0)
                        {
                            y += refOldPoint.y;
                            x = rangeX;
                        }
                        else
                        {
                            y = refOldPoint.y - y;
                            x = -rangeX;
                        }

                        refPos = new Vector3(x, y, refPos.z);
                    }

                    //! ラインを引く座標修正
                    nowLaserLineCount++;

                    if (refLaserList.Count < nowLaserLineCount)
                    {
                        var obj = Instantiate(laserManager.NowSelectLaser());
                        obj.transform.SetParent(laserParent.transform);
                        var scale = (refPos - refOldPoint).magnitude;

                        var main = obj.GetComponent<ParticleSystem>();
                        var mainShape = main.shape;
                        mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                        mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                        var emission = main.emission;
                        emission.rateOverTime = laserEmissionNum * scale;
                        var mainSub = main.main;

                        //! 太さをラインごとに変更
                        //? ない場合はデフォルトのサイズ
                        if (nowLaserLineCount - 1 < laserStartSize.Length)
                        {
                            mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                        }

                        obj.gameObject.transform.position = refOldPoint;
                        obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                        obj.SetActive(true);

                        refLaserList.Add(obj);
                    }
                    else
                    {
                        //! 再利用
                        var obj = refLaserList[nowLaserLineCount - 1];
                        var scale = (refPos - refOldPoint).magnitude;

                        var main = obj.GetComponent<ParticleSystem>();
                        var mainShape = main.shape;
                        mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                        mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                        var emission = main.emission;
                        emission.rateOverTime = laserEmissionNum * scale;
                        var mainSub = main.main;

                        //? ない場合はデフォルトのサイズ
                        if (nowLaserLineCount - 1 < laserStartSize.Length)
                        {
                            mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                        }

                        obj.gameObject.transform.position = refOldPoint;
                        obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                        obj.SetActive(true);
                    }


                    //! 新しい地点を計算して
                    var rangeR = 2.8f;
                    // The side of the next start follows refPos.x, which after the ceiling cut is
                    // the computed crossing rather than the raw dot.
                    var vecR = refPos - refOldPoint;
                    var rangeYR = 0f;

                    if (refPos.x > 0)
                    {
                        rangeYR = rangeR - refOldPoint.x;
                    }
                    else
                    {
                        rangeYR = refOldPoint.x + rangeR;
                    }
                    
                    float yR = rangeYR * vecR.y;
                    yR /= vecR.x;
                    var xR = 0f;

                    if (refPos.x > 0)
                    {
                        yR += refOldPoint.y;
                        xR = rangeR;
                    }
                    else
                    {
                        yR = refOldPoint.y - yR;
                        xR = -rangeR;
                    }

                    refOldPoint = new Vector3(xR, yR, refPos.z);
                }
            }

            // Stage type 1 also folds dots at y = ±4.4 and can add one ceiling segment after the
            // wall segment.
            if (StageType == 1)
            {
                if (pos.y > 4.4f)
                {
                    // y' = 8.8 - y, keeping the x already set by the wall mirroring, so y 5.0
                    // becomes 3.8.
                    list[i].transform.position = new Vector3(list[i].transform.position.x, 4.4f - (pos.y - 4.4f), pos.z);

                    // Runs only once a wall segment exists in this call and no ceiling segment has
                    // been added yet.
                    if (!refFlgRot && refFlg) //! refFlgが立った直後にrotがなったタイミング
                    {
                        Vector3 from = refOldPoint;
                        Vector3 to = refPos;

                        // When the next start is already at or above 4.4 it is rebuilt: first
                        // where the line from shootBubble through the raw dot crosses y = 4.3,
                        // then the end where the line from there toward the previous dot meets x =
                        // ±2.75.
                        if (from.y >= 4.4f)
                        {
                            Vector3 origin = Vector3.zero;
                            Vector3 vec = Vector3.zero;
                            float distanceY = 0;
                            float distanceX = 0;
                            float x = 0;
                            float y = 0;
                            float borderY = 4.3f;

                            origin = shootBubble.gameObject.transform.position;
                            vec = pos - origin;
                            distanceY = borderY - origin.y;
                            distanceX = distanceY * vec.x;
                            // x = origin.x + (4.3 - origin.y) * vec.x / vec.y; with origin (0, -4)
                            // and pos (1, 4.3), vec is (1, 8.3) and x = 8.3 * 1 / 8.3 = 1, so from
                            // is (1, 4.3).
                            x = distanceX / vec.y;
                            x += origin.x;
                            y = borderY;
                            
                            from = new Vector3(x, y, origin.z);
                            
                            // Dot i - 1 has already been moved to its mirrored position earlier in
                            // this loop.
                            vec = list[i - 1].transform.position - from;
                            if (from.x > 0)
                            {
                                distanceY = 2.75f - from.x;
                            }
                            else
                            {
                                distanceY = from.x + 2.75f;
                            }
                            distanceX = distanceY * vec.y;
                            // Same wall crossing as in the wall blocks, at ±2.75 with the side
                            // chosen by from.x.
                            y = distanceX / vec.x;
                            if (from.x > 0)
                            {
                                y += from.y;
                                x = 2.75f;
                            }
                            else
                            {
                                y = from.y - y;
                                x = -2.75f;
                            }
                            to = new Vector3(x, y, to.z);
                        }
                        else
                        {
                            // Otherwise the end is where the line from refOldPoint toward the
                            // previous dot reaches y = 4.4: with from (2.8, 1) and that dot at
                            // (2.0, 3), x = 2.8 + 3.4 * -0.8 / 2 = 1.44.
                            to = list[i - 1].transform.position;
                            
                            Vector3 vec = list[i - 1].transform.position - from; //! 伸ばしたいベクトル
                            float range = 4.4f - from.y; //! 移動したい距離のベースとなるレンジ
                            float distance = range * vec.x; //! 移動距離
                            float x = distance / vec.y;
                            x += from.x;
                            float y = 4.4f;

                            //! x.4に合わせてtoを修正
                            to = new Vector3(x, y, to.z);
                        }

                        // The segment is kept only if its end lies between the side walls;
                        // otherwise nothing changes and a later dot may try again, since refFlgRot
                        // stays false.
                        if (to.x >= -2.75f && to.x <= 2.75f)
                        {
                            // Set before drawing, so neither ceiling trigger runs again in this
                            // call.
                            refFlgRot = true;

                            //! ラインを引く座標修正
                            nowLaserLineCount++;

                            // from may be the rebuilt start, so refOldPoint is replaced before the
                            // segment is drawn from it.
                            refOldPoint = from;
                            refPos = to;

                            // Same pooled set-up as the wall segment, now under the next segment
                            // number.
                            if (refLaserList.Count < nowLaserLineCount)
                            {
                                var obj = Instantiate(laserManager.NowSelectLaser());
                                obj.transform.SetParent(laserParent.transform);
                                var scale = (refPos - refOldPoint).magnitude;

                                var main = obj.GetComponent<ParticleSystem>();
                                var mainShape = main.shape;
                                mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                                mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                                var emission = main.emission;
                                emission.rateOverTime = laserEmissionNum * scale;
                                var mainSub = main.main;

                                //! 太さをラインごとに変更
                                //? ない場合はデフォルトのサイズ
                                if (nowLaserLineCount - 1 < laserStartSize.Length)
                                {
                                    mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                                }

                                obj.gameObject.transform.position = refOldPoint;
                                obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                                obj.SetActive(true);

                                refLaserList.Add(obj);
                            }
                            else
                            {
                                var obj = refLaserList[nowLaserLineCount - 1];
                                var scale = (refPos - refOldPoint).magnitude;

                                var main = obj.GetComponent<ParticleSystem>();
                                var mainShape = main.shape;
                                mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                                mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                                var emission = main.emission;
                                emission.rateOverTime = laserEmissionNum * scale;
                                var mainSub = main.main;

                                //? ない場合はデフォルトのサイズ
                                if (nowLaserLineCount - 1 < laserStartSize.Length)
                                {
                                    mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                                }

                                obj.gameObject.transform.position = refOldPoint;
                                obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                                obj.SetActive(true);
                            }

                            //! 新しい地点を計算して
                            refOldPoint = refPos;
                        }
                    }
                }
                // Bottom fold, y' = -8.8 + |y|; it only moves the dot and draws no segment.
                if (pos.y < -4.4f)
                {
                    list[i].transform.position = new Vector3(list[i].transform.position.x, -4.4f + (Mathf.Abs(pos.y) - 4.4f), pos.z);
                }

                // The second trigger fires where the raw source y falls from dot i - 1 to dot i,
                // even if no dot passed 4.4; it shares refFlgRot with the block above, so only one
                // of them draws.
                if (i > 1)
                {
                    // Same construction as the ceiling block above, but the non-rebuilt case aims
                    // at dot i - 2, so this starts at dot 2.
                    if (list2[i - 1].transform.position.y > list2[i].transform.position.y && !refFlgRot && refFlg) //! refFlgが立った直後にrotがなったタイミング
                    {
                        Vector3 from = refOldPoint;
                        Vector3 to = refPos;

                        if (from.y >= 4.4f)
                        {
                            Vector3 origin = Vector3.zero;
                            Vector3 vec = Vector3.zero;
                            float distanceY = 0;
                            float distanceX = 0;
                            float x = 0;
                            float y = 0;
                            float borderY = 4.3f;

                            origin = shootBubble.gameObject.transform.position;
                            vec = pos - origin;
                            distanceY = borderY - origin.y;
                            distanceX = distanceY * vec.x;
                            x = distanceX / vec.y;
                            x += origin.x;
                            y = borderY;
                            
                            from = new Vector3(x, y, origin.z);
                            
                            vec = list[i - 1].transform.position - from;
                            if (from.x > 0)
                            {
                                distanceY = 2.75f - from.x;
                            }
                            else
                            {
                                distanceY = from.x + 2.75f;
                            }
                            distanceX = distanceY * vec.y;
                            y = distanceX / vec.x;
                            if (from.x > 0)
                            {
                                y += from.y;
                                x = 2.75f;
                            }
                            else
                            {
                                y = from.y - y;
                                x = -2.75f;
                            }
                            to = new Vector3(x, y, to.z);
                        }
                        else
                        {
                            to = list[i - 2].transform.position;
                            
                            Vector3 vec = list[i - 2].transform.position - from; //! 伸ばしたいベクトル
                            float range = 4.4f - from.y; //! 移動したい距離のベースとなるレンジ
                            float distance = range * vec.x; //! 移動距離
                            float x = distance / vec.y;
                            x += from.x;
                            float y = 4.4f;

                            //! x.4に合わせてtoを修正
                            to = new Vector3(x, y, to.z);
                        }

                        if (to.x >= -2.75f && to.x <= 2.75f)
                        {
                            // Shares the flag with the first ceiling trigger.
                            refFlgRot = true;

                            //! ラインを引く座標修正
                            nowLaserLineCount++;

                            refOldPoint = from;
                            refPos = to;

                            if (refLaserList.Count < nowLaserLineCount)
                            {
                                var obj = Instantiate(laserManager.NowSelectLaser());
                                obj.transform.SetParent(laserParent.transform);
                                var scale = (refPos - refOldPoint).magnitude;

                                var main = obj.GetComponent<ParticleSystem>();
                                var mainShape = main.shape;
                                mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                                mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                                var emission = main.emission;
                                emission.rateOverTime = laserEmissionNum * scale;
                                var mainSub = main.main;

                                //! 太さをラインごとに変更
                                //? ない場合はデフォルトのサイズ
                                if (nowLaserLineCount - 1 < laserStartSize.Length)
                                {
                                    mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                                }

                                obj.gameObject.transform.position = refOldPoint;
                                obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                                obj.SetActive(true);

                                refLaserList.Add(obj);
                            }
                            else
                            {
                                var obj = refLaserList[nowLaserLineCount - 1];
                                var scale = (refPos - refOldPoint).magnitude;

                                var main = obj.GetComponent<ParticleSystem>();
                                var mainShape = main.shape;
                                mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                                mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                                var emission = main.emission;
                                emission.rateOverTime = laserEmissionNum * scale;
                                var mainSub = main.main;

                                //? ない場合はデフォルトのサイズ
                                if (nowLaserLineCount - 1 < laserStartSize.Length)
                                {
                                    mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                                }

                                obj.gameObject.transform.position = refOldPoint;
                                obj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                                obj.SetActive(true);
                            }

                            //! 新しい地点を計算して
                            refOldPoint = refPos;
                        }
                    }
                }
            }

            // Visibility and sprite updates run only when check is true; the geometry above runs
            // either way.
            if (check)
            {
                // A negative timer lets the dot show, except the last dot or one whose predecessor
                // is hidden, which are hidden and get a timer of 0.06; at zero or above the dot
                // stays hidden. This method never lowers the timer.
                if (shootLine.timer < 0f)
                {
                    // The i != 0 test short-circuits before list[i - 1] is read for the first dot.
                    if (i == list.Count - 1 || (i != 0 && !list[i - 1].enabled))
                    {
                        shootLine.spriteRenderer.enabled = false;
                        shootLine.timer = 0.06f;
                    }
                    else
                    {
                        shootLine.spriteRenderer.enabled = true;
                    }
                }
                else
                {
                    shootLine.spriteRenderer.enabled = false;
                }

                //! 規定以上反射はしない
                if (!itemReflectionFlg && reflect > 2)
                {
                    // reflect is the running count of dots past a side wall; above 2, this and
                    // later dots are hidden unless itemReflectionFlg is set.
                    shootLine.spriteRenderer.enabled = false;
                }

                // Tests the raw source y, not the mirrored one, so a dot whose source is above 3.4
                // stays hidden.
                if (!itemReflectionFlg && pos.y > 3.4f)
                {
                    shootLine.spriteRenderer.enabled = false;
                }

                if( shootBubbleTemp != null )
                {
                    // Each dot takes the sprite of the bubble held in shootBubbleTemp.
                    list[i].sprite = shootBubbleTemp.spriteRenderer.sprite;
                }
            }
        }

        // nowLaserLineCount is zero here only if it was zero on entry and the loop drew no
        // segment; then one straight segment is drawn and the landing point is found.
        if (nowLaserLineCount == 0)
        {
            // The end is the last source dot, unmirrored.
            refPos = list2[list2.Count - 1].transform.position;

            RaycastHit hit;
            Vector3 from = refOldPoint;
            Vector3 to = Vector3.zero;
            to = refPos;
            // The cast direction is taken from the uncut end point, before refPos is cut at the
            // ceiling below.
            Vector3 range = to - from;

            GameObject obj = null;
            GameObject newObj = null;

            // Ends the segment at y = 4.4 on the line from refOldPoint; with refOldPoint (0, -4)
            // and end (1, 6), x = 8.4 * 1 / 10 = 0.84.
            if (refPos.y > 4.4f)
            {
                Vector3 vec = to - refOldPoint;
                float diffY = 4.4f - refOldPoint.y;
                float diffX = diffY * vec.x;
                float x = diffX / vec.y;
                x += refOldPoint.x;
                float y = 4.4f;

                refPos = new Vector3(x, y, refPos.z);
            }
            
            // Always becomes segment 1 here, so pool entry 0 is used.
            nowLaserLineCount++;

            if (refLaserList.Count < nowLaserLineCount)
            {
                newObj = Instantiate(laserManager.NowSelectLaser());
                newObj.transform.SetParent(laserParent.transform);
                var scale = (refPos - refOldPoint).magnitude;

                var main = newObj.GetComponent<ParticleSystem>();
                var mainShape = main.shape;
                mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                var emission = main.emission;
                emission.rateOverTime = laserEmissionNum * scale;
                var mainSub = main.main;

                //! 太さをラインごとに変更
                //? ない場合はデフォルトのサイズ
                if (nowLaserLineCount - 1 < laserStartSize.Length)
                {
                    mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                }

                newObj.gameObject.transform.position = refOldPoint;
                newObj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                newObj.SetActive(true);

                refLaserList.Add(newObj);
            }
            else
            {
                newObj = refLaserList[nowLaserLineCount - 1];
                var scale = (refPos - refOldPoint).magnitude;

                var main = newObj.GetComponent<ParticleSystem>();
                var mainShape = main.shape;
                mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                var emission = main.emission;
                emission.rateOverTime = laserEmissionNum * scale;
                var mainSub = main.main;

                //? ない場合はデフォルトのサイズ
                if (nowLaserLineCount - 1 < laserStartSize.Length)
                {
                    mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                }

                newObj.gameObject.transform.position = refOldPoint;
                newObj.gameObject.transform.LookAt2D(refPos, Vector2.up);

                newObj.SetActive(true);
            }

            // The mask leaves out layer 8, where RayCastSet puts the grid bubbles, and the
            // CycleNotRayLayer layer.
            int layerMask = Physics.DefaultRaycastLayers & ~((1 << 8) | (1 << CycleNotRayLayer));
            // A sphere of radius 0.06 is cast from refOldPoint along range with no distance limit;
            // the first hit decides the landing target.
            if (Physics.SphereCast(from, 0.06f, range, out hit, Mathf.Infinity, layerMask))
            {
                // Without a hit, or with a hit of another tag or one ChackNearXY rejects,
                // yosokuObj and the yosoku fields keep their earlier values.
                obj = hit.transform.gameObject;
                Vector3 diff = hit.transform.position - from;
                // The debug ray goes to the hit object's position, not the hit point, and lasts
                // 0.1 seconds in the editor.
                Debug.DrawRay(from, diff, Color.red, 0.1f, false);
                if (obj.tag == "Bubble")
                {
                    var bub = obj.gameObject.GetComponent<Bubble>();

                    //! 余所オブジェのポジション決め
                    if (ChackNearXY(hit.point, bub.PositionX, bub.PositionY, false, from))
                    {
                        // The landing cell is the grid cell GetNearXY finds near the hit point,
                        // using the hit bubble's cell as reference. yosokuBubblePos is a nearby
                        // non-empty cell on stage type 1 and the hit bubble's own cell otherwise.
                        Vector2Int yosokuPos = GetNearXY(hit.point, bub.PositionX, bub.PositionY, false);
                        yosokuBubble = obj.gameObject;
                        yosokuBubblePos = StageType == 1 ? GetNearXYNotEmpty(hit.point, bub.PositionX, bub.PositionY, false) : new Vector2Int(bub.PositionX, bub.PositionY);
                        this.yosokuPos = yosokuPos;
                        yosokuObj.SetActive(true);
                        // yosokuVec is passed as it stands; unlike the TopBubble branch, this
                        // branch does not update it.
                        DebugAutoClearYosokuSet(this.yosokuPos, yosokuBubble, yosokuVec, yosokuBubblePos);

                        // Odd rows are shifted right by 0.255 in the staggered grid; even rows get
                        // no shift.
                        float xAddTemp = 0.255f;

                        if (yosokuPos.y % 2 != 1)
                        {
                            xAddTemp = 0;
                        }

                        // Reparented first, so the localPosition set below is in the space of
                        // bubble's parent.
                        yosokuObj.transform.SetParent(bubble.transform.parent);

                        if (StageType == 1)
                        {
                            // Stage type 1 snaps the marker to the world position of the existing
                            // grid object at that cell.
                            yosokuObj.transform.position = bubbleList[yosokuPos.y][yosokuPos.x].gameObject.transform.position;
                        }
                        else
                        {
                            // Otherwise the marker sits relative to bubble's local position,
                            // column * RangeX plus the row shift across and row * RangeY down;
                            // cell (3, 1) gives x = bx + 3 * RangeX + 0.255 and y = by - RangeY.
                            yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + yosokuPos.x * RangeX + xAddTemp, bubble.transform.localPosition.y - yosokuPos.y * RangeY, bubble.transform.localPosition.z);

                            // In CycleMode the row is counted from cycleAddLine, which moves the
                            // marker up by cycleAddLine rows.
                            if (CycleMode)
                            {
                                //! サイクル状態の余所オブジェも新しく座標計算
                                yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + yosokuPos.x * RangeX + xAddTemp, bubble.transform.localPosition.y - (yosokuPos.y - cycleAddLine) * RangeY, bubble.transform.localPosition.z);
                            }
                        }

                        //! 余所オブジェまでのラインを引く
                        var scale = (yosokuObj.transform.position - newObj.transform.position).magnitude;

                        // The segment drawn above is reshaped to end at the marker instead of
                        // refPos; its position and rotation stay as set before.
                        var main = newObj.GetComponent<ParticleSystem>();
                        var mainShape = main.shape;
                        mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                        mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                        var emission = main.emission;
                        emission.rateOverTime = laserEmissionNum * scale;
                        var mainSub = main.main;

                        //? ない場合はデフォルトのサイズ
                        if (nowLaserLineCount - 1 < laserStartSize.Length)
                        {
                            mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                        }

                        newObj.SetActive(true);
                    }
                }
                else if (StageType != 1 && obj.gameObject.tag == "TopBubble")
                {
                    // TopBubble hits, taken only outside stage type 1, use the DummyBubble's num
                    // as a column in row 0 for the landing cell.
                    var bub = obj.gameObject.GetComponent<DummyBubble>();

                    //! 余所オブジェのポジション決め
                    Vector2Int yosokuPos = GetNearXY(hit.point, bub.num, 0, false);
                    yosokuBubble = obj.gameObject;
                    yosokuBubblePos = new Vector2Int(bub.num, 0);
                    this.yosokuPos = yosokuPos;
                    // This branch also stores the cast direction as yosokuVec.
                    this.yosokuVec = range;
                    yosokuObj.SetActive(true);
                    DebugAutoClearYosokuSet(this.yosokuPos, yosokuBubble, yosokuVec, yosokuBubblePos);

                    float xAddTemp = 0.255f;

                    if (yosokuPos.y % 2 != 1)
                    {
                        xAddTemp = 0;
                    }

                    yosokuObj.transform.SetParent(bubble.transform.parent);

                    if (StageType == 1)
                    {
                        yosokuObj.transform.position = bubbleList[yosokuPos.y][yosokuPos.x].gameObject.transform.position;
                    }
                    else
                    {
                        yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + yosokuPos.x * RangeX + xAddTemp, bubble.transform.localPosition.y - yosokuPos.y * RangeY, bubble.transform.localPosition.z);

                        if (CycleMode)
                        {
                            //! サイクル状態の余所オブジェも新しく座標計算
                            yosokuObj.transform.localPosition = new Vector3(bubble.transform.localPosition.x + yosokuPos.x * RangeX + xAddTemp, bubble.transform.localPosition.y - (yosokuPos.y - cycleAddLine) * RangeY, bubble.transform.localPosition.z);
                        }
                    }

                    //! 余所オブジェまでのラインを引く
                    var scale = (yosokuObj.transform.position - newObj.transform.position).magnitude;

                    var main = newObj.GetComponent<ParticleSystem>();
                    var mainShape = main.shape;
                    mainShape.scale = new Vector3(mainShape.scale.x, mainShape.scale.y, scale);
                    mainShape.position = new Vector3(mainShape.position.x, scale * 0.5f, mainShape.position.z);
                    var emission = main.emission;
                    emission.rateOverTime = laserEmissionNum * scale;
                    var mainSub = main.main;

                    //? ない場合はデフォルトのサイズ
                    if (nowLaserLineCount - 1 < laserStartSize.Length)
                    {
                        mainSub.startSize = laserStartSize[nowLaserLineCount - 1];
                    }

                    newObj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Moves every grid entry's object to layer 8, which the landing SphereCast in
    /// ShootLineCheckSub leaves out, so that cast does not hit them. Odd rows are taken as one cell
    /// shorter, matching their 0.255 shift, so their last column is skipped.
    /// </summary>
    private void RayCastSet()
    {
        for (int i = 0; i < bubbleList.Count; i++)
        {
            for (int j = 0; j < mapSizeX; j++)
            {
                if (i % 2 == 1 && j >= mapSizeX - 1)
                {
                    continue;
                }
                if (bubbleList[i][j].gameObject.layer != 8)
                {
                    bubbleList[i][j].gameObject.layer = 8; //! 赤線が当たって消えるのを防ぐ
                }
            }
        }
    }
}
