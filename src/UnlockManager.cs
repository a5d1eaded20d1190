using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks a game's figures and unlocks the skins. Boxes[id] is the box of skin id, the same id as
/// "playerId".
/// </summary>
public class UnlockManager : XSingleton<UnlockManager>
{
	public List<BoxData> Boxes { get; private set; }

	public float AGameCoverMap { get; set; }
	public int AGameKillNum { get; set; }
	public float AGameSurvivalTime { get; set; }

	public UnlockManager()
	{
		Boxes = new List<BoxData>
		{
			new BoxData(0, "Free", UnlockCondition.Free, "Free", 0),
			new BoxData(1, "ConsecutiveLoginDay", UnlockCondition.ConsecutiveLoginDay, "Log in 3 days in a row", 3),
			new BoxData(2, "KillKing", UnlockCondition.KillKing, "Kill the leader", 1),
			new BoxData(3, "SurvivalTime", UnlockCondition.SurvivalTime, "Stay 60 s on your ground in a game", 60),
			new BoxData(4, "CoverMap", UnlockCondition.CoverMap, "Cover 30% of the map", 30),
			new BoxData(5, "KillNum", UnlockCondition.KillNum, "Kill 20 in all", 20),
			new BoxData(6, "ReviveNum", UnlockCondition.ReviveNum, "Revive 3 times", 3),
			new BoxData(7, "CoverMapZeroKill", UnlockCondition.CoverMapZeroKill, "Cover 20% with no kill", 20),
		};
	}

	BoxData GetBox(UnlockCondition condition)
	{
		return Boxes[(int)condition];
	}

	static void Store(BoxData box)
	{
		box.Unlock();
		box.Save();
	}

	public void EnterGameClear()
	{
		AGameCoverMap = 0;
		AGameKillNum = 0;
		AGameSurvivalTime = 0;
	}

	/// <summary>
	/// Records the day's visit: the next day after the last visit adds one, a later day starts
	/// again at 1, the same day changes nothing. The last visit's day is the second counter.
	/// </summary>
	public void SeizeASeat()
	{
		BoxData box = GetBox(UnlockCondition.ConsecutiveLoginDay);
		float today = (float)DateTime.Today.ToOADate();
		if (box.CurUnlockNum2 == today)
		{
			return;
		}
		box.SetData(box.CurUnlockNum2 == today - 1 ? box.CurUnlockNum1 + 1 : 1, today);
		Store(box);
	}

	public void AddReviveNum()
	{
		BoxData box = GetBox(UnlockCondition.ReviveNum);
		box.CurUnlockNum1 += 1;
		Store(box);
	}

	public void AddIsKillKing()
	{
		BoxData box = GetBox(UnlockCondition.KillKing);
		box.CurUnlockNum1 += 1;
		Store(box);
	}

	/// <summary>
	/// Folds the game into the boxes: the best game's survival and cover, the sum of kills, and the
	/// cover with the game's kills for the zero-kill box.
	/// </summary>
	public void GameEndCheackUnlock()
	{
		BoxData survival = GetBox(UnlockCondition.SurvivalTime);
		survival.CurUnlockNum1 = Mathf.Max(survival.CurUnlockNum1, AGameSurvivalTime);
		Store(survival);

		BoxData cover = GetBox(UnlockCondition.CoverMap);
		cover.CurUnlockNum1 = Mathf.Max(cover.CurUnlockNum1, AGameCoverMap);
		Store(cover);

		BoxData kills = GetBox(UnlockCondition.KillNum);
		kills.CurUnlockNum1 += AGameKillNum;
		Store(kills);

		BoxData zeroKill = GetBox(UnlockCondition.CoverMapZeroKill);
		zeroKill.SetData(AGameCoverMap, AGameKillNum);
		Store(zeroKill);
	}
}
