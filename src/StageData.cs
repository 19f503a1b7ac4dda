/*
 * Holds the current stage's settings in static fields, which StageSet fills from a flat array of
 * per-stage records plus a per-stage map array; StageResource, MapResource and StageInt must be
 * set first.
 */
using UnityEngine;

public partial class StageData {
	//ステージ情報を持ってくるクラス  
		
	//以下、csvファイルからデータを代入  
	public  static int SkillMax, Star2, Star3;
	public  static string MapGimmick;

	public  static int ReleaseStageMax;

	public static int StageMax{
		get{
			if(GameController.DebugMode){
				// Entry 0 belongs to no record, so the count is (Length-1)/StageInt; 19 entries
				// with StageInt 9 give 2 stages.
				return (StageResource.Length-1)/StageInt;
			}else{
				// Outside debug mode, the smaller of ReleaseStageMax and the record count is used.
				return ReleaseStageMax<(StageResource.Length-1)/StageInt?ReleaseStageMax:(StageResource.Length-1)/StageInt;
			}
		}
	}
	public 		static int StageInt,StageNum,DeathMoves,ClearScore,CharacterType,StageType;
	public 		static string Hall;  
	public  	static string[] StageResource;  
	public  	static string[] MapResource;

	//csvファイルから情報を抜き出しstageIntのsetに代入  
	public 		static void StageSet(int stageNum){
		// Stage numbers start at 1, and record n begins at (n-1)*StageInt+1; with StageInt 9,
		// stage 2 reads entries 10 to 18.
		StageNum = int.Parse(StageResource[stageNum*StageInt-(StageInt-1)]);
		DeathMoves = int.Parse(StageResource[stageNum*StageInt-(StageInt-2)]);
		ClearScore = int.Parse(StageResource[stageNum*StageInt-(StageInt-3)]);
		StageType = int.Parse(StageResource[stageNum*StageInt-(StageInt-4)]);
		CharacterType = int.Parse(StageResource[stageNum*StageInt-(StageInt-5)]);
		SkillMax = int.Parse(StageResource[stageNum*StageInt-(StageInt-6)]);
		Star2 = int.Parse(StageResource[stageNum*StageInt-(StageInt-7)]);
		Star3 = int.Parse(StageResource[stageNum*StageInt-(StageInt-8)]);
		Hall = StageResource[stageNum*StageInt-(StageInt-9)];
		MapGimmick = MapResource[stageNum];
	}
}
