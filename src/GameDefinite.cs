using UnityEngine;

// water quality.
public enum WaterQuality
{
	High = 2,
	Medium = 1,
	Low = 0,
}

// game end type.
public enum GameEndType
{
	None = -1,				    // 结束依据: 超出游戏周期
	OB = 0,					    // 1 OB
	Perfect = 1,			    // 2 完美
	Fault = 2,				    // 3 失误
	AngleNotGood = 3,		    // 4 角度问题
	Other = 4,				    // 5 的动作不好        
	HoleInOne = 5,			    // 6 一杆进洞
	WellDone = 6,			    // 7 干的很好
	OneMoreTry = 7,			    // 8 再次努力
}
