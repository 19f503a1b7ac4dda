/*
 * Turns the stage table into one flat string array plus a version and a release count. It turns
 * the map text into one semicolon-joined string per block. Load resets StageInt and rebuilds every
 * field, so calling it again replaces the data.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class StageData {
	// ステージ表とマップの読み込み（最初にStageDataを使った時に1度だけ）
	//
	// Resources/CSV/StageData.csv
	//   1行目: バージョン,公開ステージ数            -> StageVersion, ReleaseStageMax（この行がStageResource[0]）
	//   2行目以降 1行1ステージ: StageNum,DeathMoves,ClearScore,StageType,CharacterType,SkillMax,Star2,Star3,Hall
	//   StageResource = [1行目] + 各ステージの項目を順に並べたもの、StageInt = 1ステージの項目数
	// Resources/CSV/MapData.txt
	//   空行で区切ったブロックが1マップ。ブロック0がCycleResource、ブロックnがMapResource[n]
	//   1行が盤面の1段（セルは'.'区切り）、段は';'でつないで1つの文字列にする。'#'で始まる行は読まない
	public	static string CycleResource;
	public	static string StageVersion;

	static StageData(){
		Load();
	}

	public	static void Load(){
		string[] stageLines = Lines(Resources.Load<TextAsset>("CSV/StageData").text);
		List<string> stage = new List<string>();
		string[] head = stageLines[0].Split(',');
		stage.Add(stageLines[0]);
		StageVersion = head[0];
		ReleaseStageMax = int.Parse(head[1]);
		StageInt = 0;
		for(int i = 1; i < stageLines.Length; i++){
			if(stageLines[i] == "") continue;
			string[] values = stageLines[i].Split(',');
			// StageInt ends as the field count of the last non-empty row.
			StageInt = values.Length;
			stage.AddRange(values);
		}
		StageResource = stage.ToArray();

		List<string> maps = new List<string>();
		List<string> rows = new List<string>();
		// The added newline ends the final block even when the file has no trailing blank line.
		foreach(string line in Lines(Resources.Load<TextAsset>("CSV/MapData").text + "\n")){
			// Comment lines are skipped before the blank check, so they do not split a block.
			if(line.StartsWith("#")) continue;
			if(line != ""){
				rows.Add(line);
			}else if(rows.Count > 0){
				maps.Add(string.Join(";", rows.ToArray()));
				rows.Clear();
			}
		}
		CycleResource = maps[0];
		MapResource = maps.ToArray();
	}

	static string[] Lines(string text){
		return text.Replace("\r", "").Split('\n');
	}
}
