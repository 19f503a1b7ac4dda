#pragma warning disable 0414
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

#if UNITY_ANDROID
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.UI;
#endif
using System;
public partial class GameController : MonoBehaviour {

    public void HitBubble(int xT, int yT,bool penetrate)
    {
        if (yosokuBubble != null)
        {
            if (CycleMode)
            {
                if (!addRunning)
                {
                    HitBubbleYosoku(penetrate);
                    return;
                }
            }
            else
            {
                HitBubbleYosoku(penetrate);
                return;
            }
        }

        if (shootBubbleTemp == null)
        {
            return;
        }

        for (int y = 0; y < bubbleList.Count; y++)
        {
            for (int x = 0; x < mapSizeX; x++)
            {
                if (y % 2 == 1)
                {
                    if (x >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                bubbleList[y][x].sphereCollider.enabled = true;

            }
        }

        if (!penetrate)
        {
            generateX = 0;
            generateY = 0;


            generateY = yT + 1;
            if (shootBubbleTemp.transform.position.x > bubbleList[yT][xT].transform.position.x)
            {
                if (yT % 2 == 1)
                {
                    generateX = xT + 1;
                }
                else
                {
                    generateX = xT;
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = xT - 1;
                    }
                }


            }
            else
            {
                if (yT % 2 == 1)
                {
                    generateX = xT;
                }
                else
                {
                    generateX = xT - 1;
                    if (xT - 1 < 0)
                    {
                        generateX = xT;
                    }
                }
            }

            if (yT >= bubbleList.Count - 1)
            {
                List<Bubble> listtem = new List<Bubble>();
                for (int x = 0; x < mapSizeX; x++)
                {
                    float tempx = 0.255f;

                    if ((yT + 1) % 2 == 1)
                    {
                        if (x >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        tempx = 0;
                    }



                    Bubble bub = Instantiate(bubble);
                    bub.transform.SetParent(bubble.transform.parent);
                    bub.transform.localScale = bubble.transform.localScale;
                    bub.transform.localPosition = new Vector3(bubble.transform.localPosition.x + x * RangeX +
                                                              tempx,
                        bubble.transform.localPosition.y - (yT + 1) * RangeY,
                        bubble.transform.localPosition.z);

                    if (CycleMode)
                    {
                        bub.transform.localPosition = new Vector3(bubble.transform.localPosition.x + x * RangeX +
                                                              tempx,
                        bubble.transform.localPosition.y - ((yT + 1) - cycleAddLine) * RangeY,
                        bubble.transform.localPosition.z);
                    }

                    int colorType = shootBubbleTemp.intShootType;

                    if (shootBubbleTemp.intShootType == 10 || shootBubbleTemp.intShootType == 11 || shootBubbleTemp.intShootType == 100)
                    {
                        colorType = 1;
                    }

                    bub.Initilize(bubbleSpriteList[colorType], colorType, x, generateY);

                    if (generateX == x)
                    {
                        bub.gameObject.SetActive(true);
                    }
                    else
                    {
                        bub.gameObject.SetActive(false);
                        bub.noneFlg = true;
                    }
                    listtem.Add(bub);
                }

                bubbleList.Add(listtem);


            }
            else
            {

                int NearY = 0;
                int NearX = 0;
                float dis = 100.0f;

                for (int y = 0; y < bubbleList.Count; y++)
                {
                    for (int x = 0; x < mapSizeX; x++)
                    {
                        if (y % 2 == 1)
                        {
                            if (x >= mapSizeX - 1)
                            {
                                continue;
                            }
                        }
                        else
                        {
                        }

                        if (!bubbleList[y][x].noneFlg)
                        {
                            continue;
                        }

                        if (Vector3.Distance(shootBubbleTemp.transform.position, bubbleList[y][x].transform.position) <
                            dis)
                        {
                            NearY = y;
                            NearX = x;
                            dis = Vector3.Distance(shootBubbleTemp.transform.position, bubbleList[y][x].transform.position);
                        }
                    }
                }


                if (!penetrate)
                {
                    
                    
                   Bubble bub = Instantiate(bubble);
                    bub.transform.SetParent(bubbleList[NearY][NearX].transform.parent);
                    bub.transform.localScale = bubble.transform.localScale;
                    bub.transform.localPosition = bubbleList[NearY][NearX].transform.localPosition;
                    bub.transform.eulerAngles = bubbleList[NearY][NearX].transform.eulerAngles;
                    
                    int colorType = shootBubbleTemp.intShootType;

                    if (shootBubbleTemp.intShootType == 10 || shootBubbleTemp.intShootType == 11 || shootBubbleTemp.intShootType == 100)
                    {
                        colorType = 1;
                    }
                    
                    bub.Initilize(bubbleSpriteList[colorType], colorType, NearX, NearY);
                    bub.gameObject.SetActive(true);
                    Destroy(bubbleList[NearY][NearX].gameObject);
                    bubbleList[NearY][NearX] = bub;
                }

                generateX = NearX;
                generateY = NearY;
            }
            sameCount = 0;
            GimmickCheckHitBefore(generateX, generateY);

            DeleteBubbleCheck(generateX, generateY, shootBubbleTemp.almightyFlg);

            GimmickCheckHitAfter(generateX, generateY);
        }

        BubbleHitCall();

    }

    public void HitBubbleYosoku(bool penetrate)
    {
        if (shootBubbleTemp == null)
        {
            return;
        }

        for (int y = 0; y < bubbleList.Count; y++)
        {
            for (int x = 0; x < mapSizeX; x++)
            {
                if (y % 2 == 1)
                {
                    if (x >= mapSizeX - 1)
                    {
                        continue;
                    }
                }

                bubbleList[y][x].sphereCollider.enabled = true;

            }
        }

        int NearX = yosokuBubblePos.x;
        int NearY = yosokuBubblePos.y;

        generateX = yosokuPos.x;
        generateY = yosokuPos.y;
        if (!penetrate)
        {

            if (generateY >= bubbleList.Count)
            {
                List<Bubble> listtem = new List<Bubble>();
                for (int x = 0; x < mapSizeX; x++)
                {
                    float tempx = 0.255f;

                    if ((NearY + 1) % 2 == 1)
                    {
                        if (x >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        tempx = 0;
                    }

                    Bubble bub = Instantiate(bubble);
                    bub.transform.SetParent(bubble.transform.parent);
                    bub.transform.localScale = bubble.transform.localScale;
                    bub.transform.localPosition = new Vector3(bubble.transform.localPosition.x + x * RangeX +
                                                              tempx,
                        bubble.transform.localPosition.y - (NearY + 1) * RangeY,
                        bubble.transform.localPosition.z);

                    if (CycleMode)
                    {
                        bub.transform.localPosition = new Vector3(bubble.transform.localPosition.x + x * RangeX +
                                                              tempx,
                        bubble.transform.localPosition.y - ((NearY + 1) - cycleAddLine) * RangeY,
                        bubble.transform.localPosition.z);
                    }

                    int colorType = shootBubbleTemp.intShootType;

                    if (shootBubbleTemp.intShootType == 10 || shootBubbleTemp.intShootType == 11 || shootBubbleTemp.intShootType == 100)
                    {
                        colorType = 1;
                    }

                    bub.Initilize(bubbleSpriteList[colorType], colorType, x, generateY);

                    if (generateX == x)
                    {
                        bub.gameObject.SetActive(true);
                    }
                    else
                    {
                        bub.gameObject.SetActive(false);
                        bub.noneFlg = true;
                    }
                    listtem.Add(bub);
                }

                bubbleList.Add(listtem);
            }
            else
            {


                int NearEmptyY = 0;
                int NearEmptyX = 0;
                float dis = 100.0f;

                for (int y = 0; y < bubbleList.Count; y++)
                {
                    for (int x = 0; x < mapSizeX; x++)
                    {
                        if (y % 2 == 1)
                        {
                            if (x >= mapSizeX - 1)
                            {
                                continue;
                            }
                        }
                        else
                        {
                        }

                        if (!bubbleList[y][x].noneFlg)
                        {
                            continue;
                        }

                        if (Vector3.Distance(shootBubbleTemp.transform.position, bubbleList[y][x].transform.position) <
                            dis)
                        {
                            NearEmptyY = y;
                            NearEmptyX = x;
                            dis = Vector3.Distance(shootBubbleTemp.transform.position, bubbleList[y][x].transform.position);
                        }
                    }
                }

                if (!bubbleList[yosokuPos.y][yosokuPos.x].noneFlg)
                {
                    generateX = NearEmptyX;
                    generateY = NearEmptyY;
                }


                if (!penetrate)
                {
                    
                    Bubble bub = Instantiate(bubble);
                    bub.transform.SetParent(bubbleList[generateY][generateX].transform.parent);
                    bub.transform.localScale = bubble.transform.localScale;
                    bub.transform.localPosition = bubbleList[generateY][generateX].transform.localPosition;
                    bub.transform.eulerAngles = bubbleList[generateY][generateX].transform.eulerAngles;
                    int colorType = shootBubbleTemp.intShootType;

                    if (shootBubbleTemp.intShootType == 10 || shootBubbleTemp.intShootType == 11 || shootBubbleTemp.intShootType == 100)
                    {
                        colorType = 1;
                    }
                    
                    bub.Initilize(bubbleSpriteList[colorType], colorType, generateX, generateY);
                    bub.gameObject.SetActive(true);
                    Destroy(bubbleList[generateY][generateX].gameObject);
                    bubbleList[generateY][generateX] = bub;
                }

            }

            
            sameCount = 0;
            GimmickCheckHitBefore(generateX, generateY);

            DeleteBubbleCheck(generateX, generateY, shootBubbleTemp.almightyFlg);

            GimmickCheckHitAfter(generateX, generateY);
        }


        bubbleList[generateY][generateX].hitFlg = true;

        BubbleHitCall();

    }

    private Vector2Int GetNearXY(Vector3 hitPos, int xT, int yT, bool penetrate)
    {
        generateX = 0;
        generateY = 0;

        if (StageType == 1)
        {
            generateY = yT + 1;
            if (hitPos.x > bubbleList[yT][xT].transform.position.x)
            {
                if (yT % 2 == 1)
                {
                    generateX = xT + 1;
                }
                else
                {
                    generateX = xT;
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = xT - 1;
                    }
                }


            }
            else
            {
                if (yT % 2 == 1)
                {
                    generateX = xT;
                }
                else
                {
                    generateX = xT - 1;
                    if (xT - 1 < 0)
                    {
                        generateX = xT;
                    }
                }
            }

            if (yT >= bubbleList.Count - 1)
            {
                for (int x = 0; x < mapSizeX; x++)
                {
                    float tempx = 0.255f;

                    if ((yT + 1) % 2 == 1)
                    {
                        if (x >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        tempx = 0;
                    }
                }

            }
            else
            {

                int NearY = 0;
                int NearX = 0;
                float dis = 100.0f;

                for (int y = 0; y < bubbleList.Count; y++)
                {
                    for (int x = 0; x < mapSizeX; x++)
                    {
                        if (y % 2 == 1)
                        {
                            if (x >= mapSizeX - 1)
                            {
                                continue;
                            }
                        }
                        else
                        {
                        }

                        if (!bubbleList[y][x].noneFlg)
                        {
                            continue;
                        }

                        if (Vector3.Distance(hitPos, bubbleList[y][x].transform.position) <
                            dis)
                        {
                            NearY = y;
                            NearX = x;
                            dis = Vector3.Distance(hitPos, bubbleList[y][x].transform.position);
                        }
                    }
                }
                generateX = NearX;
                generateY = NearY;
            }
        }
        else
        if (hitPos.x > bubbleList[yT][xT].transform.position.x)
        {
            if (hitPos.y > bubbleList[yT][xT].transform.position.y)
            {
                generateY = yT;
                generateX = xT + 1;
                if (yT % 2 == 1)
                {
                    if (xT >= mapSizeX - 1 - 1)
                    {
                        generateX = mapSizeX - 1 - 1;
                    }
                }
                else
                {
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = mapSizeX - 1;
                    }
                }
            }
            else
            {
                generateY = yT + 1;
                if (yT % 2 == 1)
                {
                    generateX = xT + 1;
                }
                else
                {
                    generateX = xT;
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = xT - 1;
                    }
                }

            }

            if (generateY >= bubbleList.Count)
            {
                return new Vector2Int(generateX,generateY);
            }

            if (bubbleList[generateY][generateX] != null&& bubbleList[generateY][generateX].noneFlg)
            {
                return new Vector2Int(generateX, generateY);
            }

            generateY = yT;
            generateX = xT+1;
            if (yT % 2 == 1)
            {
                if (xT >= mapSizeX - 1 - 1)
                {
                    generateX = mapSizeX - 1 - 1;
                }
            }
            else
            {
                if (xT >= mapSizeX - 1)
                {
                    generateX = mapSizeX - 1;
                }
            }

            if (bubbleList[generateY][generateX] != null && bubbleList[generateY][generateX].noneFlg)
            {
                return new Vector2Int(generateX, generateY);
            }
        }
        else
        {
            if (hitPos.y > bubbleList[yT][xT].transform.position.y)
            {
                generateY = yT;
                generateX = xT - 1;
                if (xT - 1 < 0)
                {
                    generateX = 0;
                }
            }
            else
            {
                generateY = yT + 1;
                if (yT % 2 == 1)
                {
                    generateX = xT;
                }
                else
                {
                    generateX = xT - 1;
                    if (xT - 1 < 0)
                    {
                        generateX = xT;
                    }
                }

            }

            if (generateY >= bubbleList.Count)
            {
                return new Vector2Int(generateX, generateY);
            }

            if (bubbleList[generateY][generateX] != null && bubbleList[generateY][generateX].noneFlg)
            {
                return new Vector2Int(generateX, generateY);
            }

            if (xT - 1 >= 0 && bubbleList[yT][xT - 1] != null && bubbleList[yT][xT - 1].noneFlg)
            {
                generateY = yT;
                generateX = xT - 1;
                return new Vector2Int(generateX, generateY);
            }
        }



        return new Vector2Int(generateX, generateY);
    }

    Vector2Int GetNearXYNotEmpty(Vector3 hitPos, int xT, int yT, bool penetrate)
    {
        int NearX = xT;
        int NearY = yT;

        if (yT < bubbleList.Count)
        {
            int y = 0;
            int x = 0;
            float dis = 100.0f;

            for (int i = 0; i < bubbleList.Count; i++)
            {
                for (int j = 0; j < mapSizeX; j++)
                {
                    if (i % 2 == 1)
                    {
                        if (j >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }

                    if (bubbleList[i][j].noneFlg)
                    {
                        continue;
                    }

                    if (Vector3.Distance(hitPos, bubbleList[i][j].transform.position) < dis)
                    {
                        y = i;
                        x = j;
                        dis = Vector3.Distance(hitPos, bubbleList[i][j].transform.position);
                    }
                }
            }

            NearX = x;
            NearY = y;
        }

        return new Vector2Int(NearX, NearY);
    }
    Vector2Int GetVecNearXY(Vector3 hitPos, int xT, int yT, bool penetrate)
    {
        generateX = 0;
        generateY = 0;




        if (yT >= bubbleList.Count - 1)
        {
            for (int x = 0; x < mapSizeX; x++)
            {
                float tempx = 0.255f;

                if ((yT + 1) % 2 == 1)
                {
                    if (x >= mapSizeX - 1)
                    {
                        continue;
                    }
                }
                else
                {
                    tempx = 0;
                }
            }

        }
        else
        {

            int NearY = 0;
            int NearX = 0;
            float dis = 100.0f;

            for (int y = 0; y < bubbleList.Count; y++)
            {
                for (int x = 0; x < mapSizeX; x++)
                {
                    if (y % 2 == 1)
                    {
                        if (x >= mapSizeX - 1)
                        {
                            continue;
                        }
                    }
                    else
                    {
                    }

                    if (!bubbleList[y][x].noneFlg)
                    {
                        continue;
                    }

                    if (Vector3.Distance(hitPos, bubbleList[y][x].transform.position) <
                        dis)
                    {
                        NearY = y;
                        NearX = x;
                        dis = Vector3.Distance(hitPos, bubbleList[y][x].transform.position);
                    }
                }
            }
            generateX = NearX;
            generateY = NearY;
        }



        return new Vector2Int(generateX, generateY);
    }

    private bool ChackNearXY(Vector3 hitPos, int xT, int yT, bool penetrate,Vector3 rayorigin)
    {
        if (StageType == 1)
        {
            return true;
        }

        if (yT >= bubbleList.Count - 1)
        {
            return true;
        }

        bool chackTU = false;

        generateX = 0;
        generateY = 0;

        if (hitPos.x > bubbleList[yT][xT].transform.position.x)
        {
            if (hitPos.y > bubbleList[yT][xT].transform.position.y)
            {
                generateY = yT;
                generateX = xT + 1;
                if (yT % 2 == 1)
                {
                    if (xT >= mapSizeX - 1 - 1)
                    {
                        generateX = mapSizeX - 1 - 1;
                    }
                }
                else
                {
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = mapSizeX - 1;
                    }
                }
            }
            else
            {
                generateY = yT + 1;
                if (yT % 2 == 1)
                {
                    generateX = xT + 1;
                }
                else
                {
                    generateX = xT;
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = xT - 1;
                    }
                }

            }

            if (bubbleList[generateY][generateX] != null && bubbleList[generateY][generateX].noneFlg)
            {
                chackTU = true;
            }

            if (!chackTU)
            {
                generateY = yT;
                generateX = xT + 1;
                if (yT % 2 == 1)
                {
                    if (xT >= mapSizeX - 1 - 1)
                    {
                        generateX = mapSizeX - 1 - 1;
                    }
                }
                else
                {
                    if (xT >= mapSizeX - 1)
                    {
                        generateX = mapSizeX - 1;
                    }
                }

                if (bubbleList[generateY][generateX] != null && bubbleList[generateY][generateX].noneFlg)
                {
                    chackTU = true;
                }
            }


        }
        else
        {
            if (hitPos.y > bubbleList[yT][xT].transform.position.y)
            {
                generateY = yT;
                generateX = xT - 1;
                if (xT - 1 < 0)
                {
                    generateX = 0;
                }
            }
            else
            {
                generateY = yT + 1;
                if (yT % 2 == 1)
                {
                    generateX = xT;
                }
                else
                {
                    generateX = xT - 1;
                    if (xT - 1 < 0)
                    {
                        generateX = xT;
                    }
                }

            }

            if (bubbleList[generateY][generateX] != null && bubbleList[generateY][generateX].noneFlg)
            {
                chackTU = true;
            }


            if (!chackTU && xT - 1 >= 0 && bubbleList[yT][xT - 1] != null && bubbleList[yT][xT - 1].noneFlg)
            {
                chackTU = true;
            }
        }

        if (!CycleMode)
        {
            if (chackTU)
            {
                bool[] bools = new bool[mapSizeX];

                for (int y = generateY + 1; y < bubbleList.Count; y++)
                {
                    for (int x = 0; x < mapSizeX; x++)
                    {
                        if (y % 2 == 1)
                        {
                            if (x >= mapSizeX - 1)
                            {
                                continue;
                            }
                        }

                        if (!bools[x])
                        {
                            if (!bubbleList[y][x].noneFlg)
                            {
                                bools[x] = true;
                            }
                        }
                    }
                }

                bool chackLineBlock = true;
                for (int i = 0, ilenth = mapSizeX; i < ilenth; i++)
                {
                    if (!bools[i])
                    {
                        chackLineBlock = false;
                        break;
                    }
                }

                if (chackLineBlock)
                {
                    return false;
                }
            }
        }

        if (chackTU)
        {
            return true;
        }
        
        return false;

    }

    public bool YosokuDistanceChack()
    {
        Vector3 bubblePos = Vector3.zero;

        float tempx = 0.255f;

        if (yosokuPos.y % 2 == 1)
        {
            if (yosokuPos.x >= mapSizeX - 1)
            {
                
            }
        }
        else
        {
            tempx = 0;
        }

        if (StageType == 1)
        {
            bubblePos = bubbleList[yosokuPos.y][yosokuPos.x].gameObject.transform.position;
        }
        else
        {
            bubblePos = new Vector3(bubble.transform.position.x + yosokuPos.x * RangeX +
                                          tempx,
                bubble.transform.position.y - yosokuPos.y * RangeY,
                bubble.transform.position.z);

            if (CycleMode)
            {
                bubblePos = new Vector3(bubble.transform.position.x + yosokuPos.x * RangeX +
                                              tempx,
                    bubble.transform.position.y - (yosokuPos.y - cycleAddLine) * RangeY,
                    bubble.transform.position.z);
            }
        }

        float hitDis = 0.4f;

        if (Vector3.Distance(shootBubbleTemp.transform.position, bubblePos) < hitDis)
        {
            return true;
        }

        return false;

    }
}
