/*
 * Awake fills the shared StageSelectData tables from text assets in Resources. For each slot of
 * StageSelectData.stageData it reads "CSV/WorldData" and "CSV/DecoData" with a 1-based world
 * number, splits each text into lines, and stores the line arrays at the 0-based slot in stageData
 * and openStageData. A missing asset leaves an empty array in that slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CSVToStageData : MonoBehaviour
{
	private void Awake()
    {


        for (int i = 0, max = StageSelectData.stageData.Length; i < max; i++)
        {
            //------- ステージ情報の入手 -------//
            List<string> stageList = new List<string>();

            // Slot i reads world i+1, so index 0 loads WorldData1.
            TextAsset stageCsv = Resources.Load("CSV/WorldData" + (i + 1)) as TextAsset;

            if (stageCsv != null)
            {
                var stageReader = new StringReader(stageCsv.text);

                // Peek returns -1 once the text is exhausted, so every line is read, and a final
                // trailing newline adds no empty entry.
                while (stageReader.Peek() > -1)
                {
                    string line = stageReader.ReadLine();
                    stageList.Add(line);

                }
            }

            StageSelectData.stageData[i] = stageList.ToArray();


            //------- 装飾情報の入手 -------//
            List<string> decoList = new List<string>();

            TextAsset decoCsv = Resources.Load("CSV/DecoData" + (i + 1)) as TextAsset;

            if (decoCsv != null)
            {
                var decoReader = new StringReader(decoCsv.text);

                while (decoReader.Peek() > -1)
                {
                    string line = decoReader.ReadLine();

                    decoList.Add(line);
                }
            }

            StageSelectData.openStageData[i] = decoList.ToArray();


        }
    }
}
