/*
 * Holds shared values as public static fields: player names, camera and game-mode tuning numbers,
 * key strings, scene names and result messages. None of the fields is readonly, so any code can
 * reassign them at runtime.
 */
using UnityEngine;

public class GamePlayerName{
	public static string sGirl = "Girl";
	public static string sMan = "Man";
	public static string sWomam = "Woman";
}
public class GameGlobleParam {
	public static Vector3 Vec3MainCameraLocalPosition =new Vector3(187.7f,6f,-35.2f);
	public static float MainCameraRotateSpeed = 0.1f;
	
	public static int GameMode1_MaxSwingCount = 15;
	/// <summary>
	/// The game-over message sGameMode1_End_1 repeats this count of 3 in its text, so changing the
	/// number here leaves that message out of step.
	/// </summary>
	public static int GameMode1_MaxOBCount = 3;
	public static int GameMode2_MinPushCount = 3;
	public static int GameMode2_MiddlePushCount = 5;
	public static int GameMode2_MaxPushCount = 7;
	public static float MainCameraLowClippingPlanesFar = 600f;
}

public class GameKeys{
	public static string kPrevSceneMode = "PrevSceneMode";
	public static string kSwingCount = "SwingCount";
	public static string kOBCount = "OBCount";
	public static string kPushCount = "PushCount";
	public static string kCurrentScore = "CurrentScore";
	public static string kMaxDistance = "MaxDistance";
	public static string kCurrentSelectPlayer = "CurrentSelectPlayer";
	
	public static string kGameEndType = "GameEndType";
	
	/// <summary>
	/// The {0} placeholder takes a rank index. For example, string.Format(kFormatRank1, 2) yields
	/// "FormatHistoryRank1_2".
	/// </summary>
	public static string kFormatRank1 = "FormatHistoryRank1_{0}";
	public static string kFormatRank2 = "FormatHistoryRank2_{0}";
	
	/// <summary>
	/// These three guide keys hold the same strings as the guide names in SceneNames, so a change
	/// to one set should be made in the other too.
	/// </summary>
	public static string kStartSceneGuide = "Guide_start";
	public static string kSelectSceneGuide = "Guide_select";
	public static string kGame1SceneGuide = "Guide_game1";
}

public class SceneNames{
	public static string sStartScene = "1_Start";
	public static string sSelectScene = "2_Select";
	public static string sGame1Scene = "3_Game1";
	public static string sGame2Scene = "4_Game2";
	public static string sResultScene = "5_Result";
	
	public static string sStartSceneGuide = "Guide_start";
	public static string sSelectSceneGuide = "Guide_select";
	public static string sGame1SceneGuide = "Guide_game1";
}

public class GameMessage{
	public static string sGameMode1_End_1 = "OB达到3次，游戏结束！请再接再厉！";
	public static string sGameMode1_End_2 = "完成所有击球次数，真了不起！";
	public static string sGameMode1_Result_1 = "大牛，你干嘛还来练习";
	public static string sGameMode1_Result_2 = "如此强大，前往职业联赛吧";
	public static string sGameMode1_Result_3 = "破纪录就是这么简单";
	public static string sGameMode1_Result_4 = "努力，加油！";
	
	public static string sGameMode2_Result_1 = "绝世高手就是你！";
	public static string sGameMode2_Result_2 = "水平还可以，继续努力。";
	public static string sGameMode2_Result_3 = "请继续加油吧！";
}
