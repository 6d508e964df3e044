/*
 * Scales trap damage by GameSetting.StageCPR, truncating the result toward zero.
 */
using UnityEngine;

public static class LevelCalculate {


	static public int GetLevelToTrapDMGState(int _dmg)
	{
		return (int)(_dmg * GameSetting.StageCPR);
	}
}
