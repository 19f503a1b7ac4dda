/*
 * Keeps the looping boil sound in step with the pots. Each frame it checks whether any pot is at
 * level 1 or higher, starting the sound when the first one is and stopping it when none are.
 * seBoil records which state it is in, so play and stop are each called once per change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotSoundManager : MonoBehaviour
{
    [SerializeField]
    //鍋の音を管理するスクリプト
    PotManager[] pot = null;


    bool seBoil = false;

    private void Update()
    {
        if (!seBoil)
        {
            bool soundOk = false;

            //どれか一つレベル１以上の植物があったならSEを引っ張る
            for (int i = 0, listCount = pot.Length; i < listCount; i++)
            {
                if(pot[i].GetLevel >= 1)
                {
                    soundOk = true;
                    break;
                }
            }

            if (soundOk)
            {
                seBoil = true;

                // Loop is set on the shared source before playing, so the sound repeats until
                // StopSe is called.
                SoundManager.SeSources[(int)SoundName.Se.SE_Boil].loop = true;

                SoundManager.PlaySe(SoundName.Se.SE_Boil);
            }    

        }//鍋の音が鳴っている状態の時
        else
        {
            bool soundOk = false;

            //どれか一つレベル１以上の植物があったならSEを引っ張る
            for (int i = 0, listCount = pot.Length; i < listCount; i++)
            {
                if (pot[i].GetLevel >= 1)
                {
                    soundOk = true;
                    break;
                }
            }

            //レベル1以上の植物が全滅したならフラグをfalseに戻す
            if (!soundOk)
            {
                //SE停止
                SoundManager.StopSe(SoundName.Se.SE_Boil.ToString());
                seBoil = false;
            }
        }

    }
}
