/*
 * After a race, CheckRace tests each mission type against the car list in the database and unlocks
 * the matching car through UserData.GetCar. The list position found is used directly as the car
 * index, so the database order must match the unlock array. Each type awards at most one car per
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

using static Database;
using Illumination;

public class MissionManager : MonoBehaviour
{
	public void CheckRace(RaceManager race)
	{
		List<CarData> carlist = GameManager.I.Database.Car;
		RaceCar player = race.Player;
		int stageNo = race.Course.StageNo;
		int index;
		bool isGoal = false;
		if (player)
		{
			// ステージクリア
			index	= carlist.FindIndex((CarData d) => d.ConditionType == MissionType.StageClear && d.ConditionParam == stageNo && 0.0f <= player.TimeRemain);
			if (0 <= index)
			{
				GameManager.I.GameData.User.GetCar(index);
				isGoal = true;
			}
			
			// ボーダー
			index	= carlist.FindIndex((CarData d) => d.ConditionType == MissionType.BorderTimeClear && d.ConditionParam <= player.TimeRemain);
			if (0 <= index)
			{
				GameManager.I.GameData.User.GetCar(index);
			}
			
			// タイムオーバー
			index	= carlist.FindIndex((CarData d) => d.ConditionType == MissionType.TimeOver && d.ConditionParam <= player.Time);
			if (0 <= index)
			{
				GameManager.I.GameData.User.GetCar(index);
			}
		}
		
		// コインコンプリート
		if (isGoal)
		{
			index = carlist.FindIndex((CarData d) => d.ConditionType == MissionType.AllCoin && race.ItemManager.CoinNum <= d.ConditionParam);
			if (0 <= index)
			{
				GameManager.I.GameData.User.GetCar(index);
			}
		}
		
		// コインゼロ
		index = carlist.FindIndex((CarData d) => d.ConditionType == MissionType.NoCoin && player && player.GetCoinNum <= d.ConditionParam);
		if (0 <= index)
		{
			GameManager.I.GameData.User.GetCar(index);
		}
		
		// タップ
		index = carlist.FindIndex((CarData d) => d.ConditionType == MissionType.StageTap && stageNo == 1 && d.ConditionParam <= GameManager.I.MirarixInput.TapCount);
		if (0 <= index)
		{
			GameManager.I.GameData.User.GetCar(index);
		}
		
		// 総合得点
        index = carlist.FindLastIndex((CarData d) => d.ConditionType == MissionType.TotalPoint && d.ConditionParam <= GameManager.I.GameData.User.TotalScore);
		if (0 <= index)
		{
			GameManager.I.GameData.User.GetCar(index);
		}
	}
	
	
	void
	Awake()
	{
	}
	
	void
	Start()
	{
	}
	
	void
	OnDestroy()
	{
	}
	
	void
	Update()
	{
	}
	
	void
	OnApplicationQuit()
	{
	}
	
	void
	OnApplicationPause( bool pause )
	{
	}
	
	void
	OnApplicationFocus( bool pause )
	{
	}
}
