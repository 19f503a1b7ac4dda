/*
 * Fetches server-side configuration and spreads it into static settings across the game.
 * GetGeneral starts a General request, and its callback marks GeneralChecked, then walks the
 * returned list. Each entry is routed by its id to one settings group: store prompt, rating
 * dialogs, a link button, reward rates, recovery times, tutorial arrows, retry counts, or
 * first-use counts. Each entry carries generic int1–int3 and string1–string3 slots whose meaning
 * depends on the id; ids outside 1–9 are ignored.
 */
using UnityEngine;
using JALNEDOR;

public class GeneralController : MonoBehaviour
{

    /// <summary>
    /// Set as soon as any response arrives, including a failed or empty one, so it tells callers
    /// the check finished, not that it succeeded.
    /// </summary>
    public static bool GeneralChecked = false;

    public static void GetGeneral()
    {
        var general = new General();
        general.GetGeneralList((json) =>
        {
            GeneralChecked = true;

            if (json != null)
            {
                if (json.generalList == null || json.generalList.Count == 0)
                {
                    Debug.Log("<color=yellow>【サーバーチェック】失敗1 EMPTY</color>");
                    return;
                }

                // Entries apply in list order; if two share an id, the later one's values win.
                for (int i = 0; i < json.generalList.Count; i++)
                {
                    var generalDto = json.generalList[i];
                    switch(generalDto.id)
                    {
                        case 1:
                            MarketInduction.DataSet(generalDto.string1, generalDto.string2, generalDto.string3, generalDto.int1, generalDto.int2);
                            break;
                        case 2:
                            ServerSave.RateDialogUse = generalDto.int1;
                            ServerSave.RateDialogShowCount = generalDto.int2;
                            ServerSave.RateDialogTitleJP = generalDto.string1;
                            ServerSave.RateDialogMessageJP = generalDto.string2;
                            ServerSave.RateDialogRateButtonJP = generalDto.string3;
                            break;
                        case 3:
                            SecondRateDialog.ServerSecondRateUseFlg = generalDto.int1;
                            SecondRateDialog.ServerSecondRateCountMax = generalDto.int2;
                            SecondRateDialog.secondRateMeesageString = generalDto.string1;
                            SecondRateDialog.secondRateButtonYString = generalDto.string2;
                            SecondRateDialog.secondRateButtonNoString = generalDto.string3;
                            break;
                        case 4:
                            // Here string2 is the URL and string3 the English title.
                            ServerSave.ServerUrlButtonUse2 = generalDto.int1;
                            ServerSave.ServerButtonTitleString2 = generalDto.string1;
                            ServerSave.ServerButtonTitleStringEN2 = generalDto.string3;
                            ServerSave.ServerButtonUrlString2 = generalDto.string2;
                            break;
                        case 5:
                            SaveData.PlantMaxPoint = generalDto.int2;

                            // string2 must hold at least seven comma-separated integers in the
                            // order almighty, penetration, color change, life, ticket, diamond,
                            // diamond piece; e.g. "10,10,10,20,20,5,25" sets almightyGetRate to 10
                            // and diamondPieceGetRate to 25. A missing or non-numeric item makes
                            // the indexer or int.Parse throw inside the callback, so later entries
                            // are not applied.
                            var splitReword = generalDto.string2.Split( new [] { ',' } );
                            GameController.almightyGetRate = int.Parse(splitReword[0]);
                            GameController.penetarationGetRate = int.Parse(splitReword[1]);
                            GameController.colorChangeGetRate = int.Parse(splitReword[2]);
                            GameController.lifeGetRate = int.Parse(splitReword[3]);
                            GameController.ticketGetRate = int.Parse(splitReword[4]);
                            GameController.diamondGetRate = int.Parse(splitReword[5]);
                            GameController.diamondPieceGetRate = int.Parse(splitReword[6]);
                            break;
                        case 6:
                            LifeManager.LifeRepairTime = generalDto.int1;
                            TicketManager.TicketRepairTime = generalDto.int2;
                            PlantItem.resetTime = generalDto.int3;
                            break;

                        case 7:
                            SaveData.TutorialNormalArrow = generalDto.int1;
                            SaveData.TutorialNormalNextArrow = generalDto.int2;
                            break;
                        case 8:
                            // When the server changes the maximum, the remaining count is reset to
                            // the new maximum.
                            if( SaveData.BoostRetryMax != generalDto.int1 )
                            {
                                SaveData.BoostRetryRest = generalDto.int1;
                            }
                            SaveData.BoostRetryMax = generalDto.int1;
                            SaveData.BoostRetryPercent = generalDto.int2;
                            break;
                        case 9:
                            // Same rule as case 8: a changed maximum refills the remaining
                            // first-use count to the new maximum.
                            if( SaveData.FirstAlmightyMax != generalDto.int1 )
                            {
                                SaveData.FirstAlmightyRest = generalDto.int1;
                            }
                            SaveData.FirstAlmightyMax = generalDto.int1;
                            SaveData.FirstAlmightyPercent = generalDto.int2;
                            break;                         
                        default:
                            break;
                    }
                }
                Debug.Log("【サーバーチェック】成功");
            }
            else
            {
                Debug.Log("<color=yellow>【サーバーチェック】失敗2 </color>");
            }
        });
    }
}
