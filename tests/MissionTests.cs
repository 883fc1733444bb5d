/*
 * End-to-end tests play map S01_01 through a Session using simulated keys and gaze, and read the
 * HUD from the Show() text dump; rule tests call MnTaskManager and MnServerTemp directly. State is
 * shared through static singletons such as MnGameData.DataNode and MnGameManager.GameNode. Saving
 * is checked through PlayerPrefs, with a temp prefs file that a second Session opens again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 8 and 9: missions, and the end of a level.</summary>
public class MissionTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;

	/// <summary>
	/// Picks the first dump line for a UI_Fight label and returns the whole line, prefix included,
	/// or an empty string when the label is not listed.
	/// </summary>
	static string Hud(Session s, string label) =>
		s.Show().Split('\n').FirstOrDefault(l => l.StartsWith("label UI_Fight/" + label + ": ")) ?? string.Empty;

	[Fact]
	public void TheMapsTasksChainFromKillsToThePlaceToTheItemAndClearTheLevel()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		Assert.Equal("label UI_Fight/Task: Kill the zombies | ", Hud(s, "Task"));
		Assert.Contains("New task:Kill the zombies", s.Show());
		// Three kills: each round finds the one monster still alive, puts two shots at the head
		// height of 1.65 m, then turns away and waits 5.5 s before the next round.
		for (int k = 1; k <= 3; k++)
		{
			s.LookAt(new Vector3(0, 1.6f, -6));
			MnMonsterProperty m = SessionPlay.All<MnMonsterProperty>().Single(x => x.NodeState.Hp > 0);
			for (int shot = 0; shot < 2; shot++)
			{
				s.LookAt(m.transform.position + new Vector3(0, 1.65f, 0));
				s.Run("press K 0.2", "wait 0.2");
			}
			// The count k/3 is checked only after the first two kills, since the third completes
			// the task and the HUD moves on to the next one.
			if (k < 3) Assert.Equal("label UI_Fight/Task: Kill the zombies | " + k + "/3", Hud(s, "Task"));
			s.LookAt(new Vector3(0, 1.6f, 6));
			s.Run("wait 5.5");
		}
		Assert.Equal("label UI_Fight/Task: Reach the exit | ", Hud(s, "Task"));
		Assert.Contains("Task done:Kill the zombies", s.Show());

		s.LookAt(new Vector3(5, 1.6f, 9));
		s.Run("press W 2.9", "wait 1.5");
		Assert.Equal("label UI_Fight/Task: Find the key | ", Hud(s, "Task"));
		// The timed key task starts at 01:00, and 1.5 s after the walk the display already reads
		// 00:59.
		Assert.Equal("label UI_Fight/Tick: 00:59", Hud(s, "Tick"));

		MnPropProperty key = SessionPlay.All<MnPropProperty>().Single(p => p.NodeState.TypeID == "P104");
		s.LookAt(key.transform.position + new Vector3(0, 1.6f, 0));
		s.Run("press W 5", "wait 0.2");
		s.LookAt(key.transform.position + new Vector3(0, 0.5f, 0));
		s.Run("press K 0.2", "wait 0.5");
		Assert.Equal(MnGameManager.MnGameState.Clearance, MnGameManager.GameNode.State);
		Assert.Contains("panel UI_End", s.Show());
	}

	[Fact]
	public void AClearedLevelRecordsItsBestShowsTheScoresAndOkAfterTwoSecondsGoesBackToTheHub()
	{
		// The same prefs file backs both Sessions, so the second one reads what the first saved;
		// the file is deleted at the end.
		string prefs = System.IO.Path.GetTempFileName();
		using (var s = new Session(prefs: prefs))
		{
			s.EnterMap("S01_01");
			MnGameManager.GameNode.Score = 50;
			MnGameManager.GameNode.ScoreBasic = 30;
			MnGameManager.GameNode.ScoreBaotou = 20;
			UserState.UserCharacter.Hp = 70;
			MnGameManager.GameNode.ClearanceGame();
			s.Run("wait 0.5");
			Assert.Equal(50, UserState.ClearanceMapStateDictionary["S01_01"].Score);
			Assert.Equal("S01_01,0,50;", PlayerPrefs.GetString("ClearanceMapList"));
			string screen = s.Show();
			Assert.Contains("label UI_End/Basic: Kills：30", screen);
			// 350 is five times the 70 HP set above.
			Assert.Contains("label UI_End/Hp: HP bonus：350", screen);
			Assert.Contains("label UI_End/Baotou: Head shots：20", screen);
			Assert.Contains("label UI_End/Lianji: Combos：0", screen);
			Assert.Contains("label UI_End/Time: Time：00:0", screen);

			s.Run("wait 0.8");
			MnUI_End end = SessionPlay.All<MnUI_End>().Single();
			Assert.Equal("UI_XinDangJiangShi_ShuZi_004", end.FenshuList[3].spriteName);
			Assert.Equal("UI_XinDangJiangShi_ShuZi_000", end.FenshuList[5].spriteName);
			Assert.False(end.FenshuList[2].gameObject.activeSelf);

			// An OK at about 1.3 s after the clear is ignored and the scene stays S01; the second
			// OK, at about 2.9 s, is taken and loads the hub scene Load.
			s.Run("press K 0.1", "wait 1");
			Assert.Equal("S01", Application.loadedLevelName);
			s.Run("wait 0.5", "press K 0.1", "wait 2");
			Assert.Equal("Load", Application.loadedLevelName);
			Assert.Equal(MnGameManager.MnGameState.Play, MnGameManager.GameNode.State);
		}
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 0.5");
			Assert.Equal(50, UserState.ClearanceMapStateDictionary["S01_01"].Score);
		}
		System.IO.File.Delete(prefs);
	}
}

public class MissionRuleTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;
	static MnTaskManager Tasks => MnTaskManager.UserTaskNode;

	[Fact]
	public void TasksCountOnlyTheirOwnTargetsThePlaceOnceAndAnUnknownIdClearsTheHud()
	{
		using var s = new Session();
		s.Run("wait 0.5");
		UserState.InDifficulty = 1;
		s.EnterMap("S01_01");
		MnMonsterProperty m = SessionPlay.All<MnMonsterProperty>().Single();
		Assert.Equal("M01_1", m.NodeState.TypeID);
		// At difficulty 1 the M01_1 kill counts for K01; once GameNode.Difficulty is 0, the same
		// kill adds nothing.
		Tasks.AddTaskCount(m.transform);
		Assert.Equal(1, Tasks.IsTaskDictionary["K01"].IsCount);
		MnGameManager.GameNode.Difficulty = 0;
		Tasks.AddTaskCount(m.transform);
		Assert.Equal(1, Tasks.IsTaskDictionary["K01"].IsCount);

		Tasks.GetNewTask("G01");
		Transform zone = GameObject.Find("GoalZone").transform;
		zone.GetComponent<MnTriggerProperty>().TaskID = string.Empty;
		Tasks.AddTaskCount(zone);
		Assert.Equal(0, Tasks.IsTaskDictionary["G01"].IsCount);

		Tasks.GetNewTask("X99");
		Assert.Equal(string.Empty, MnUserControl.UserConNode.GetUiFight().UITask.text);

		// K01 is made to chain to itself with two kills already counted, so the next kill
		// completes it and restarts it at 0.
		Tasks.IsTaskDictionary["K01"].NextID = "K01";
		Tasks.IsTaskDictionary["K01"].IsCount = 2;
		MnGameManager.GameNode.Difficulty = 1;
		Tasks.AddTaskCount(m.transform);
		Assert.Equal(0, Tasks.IsTaskDictionary["K01"].IsCount);
	}

	[Fact]
	public void TheOfflineServerKeepsBestScoreAndBestDifficultyApartAndIgnoresAZeroScore()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		// Three clears of S01_02: the highest difficulty (2) and the highest score (150) come from
		// different calls, and both are kept. A score of 0 for S01_03 adds no entry, and the saved
		// list holds only S01_02, as id, difficulty and score.
		MnServerTemp.ServerNode.ClientClearanceGame("S01_02", 1, 100);
		MnServerTemp.ServerNode.ClientClearanceGame("S01_02", 0, 150);
		MnServerTemp.ServerNode.ClientClearanceGame("S01_02", 2, 50);
		MnServerTemp.ServerNode.ClientClearanceGame("S01_03", 2, 0);
		MnUserNode.ClearanceMapState state = UserState.ClearanceMapStateDictionary["S01_02"];
		Assert.Equal(2, state.Difficulty);
		Assert.Equal(150, state.Score);
		Assert.False(UserState.ClearanceMapStateDictionary.ContainsKey("S01_03"));
		Assert.Equal("S01_02,2,150;", PlayerPrefs.GetString("ClearanceMapList"));
	}

	[Fact]
	public void ATimedTaskCountsDownInMinutesAndSecondsTurnsRedUnderTwentyAndEndsTheGameWithNothingRecorded()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		Tasks.GetNewTask("C01");
		s.Run("wait 0.1");
		UILabel tick = MnUserControl.UserConNode.GetUiFight().UITick;
		// The display rounds the remaining time up: 59.9 s left reads 01:00, 19.4 s reads 00:20
		// and 18.4 s reads 00:19.
		Assert.Equal("01:00", tick.text);
		s.Run("wait 40.5");
		Assert.Equal("00:20", tick.text);
		Assert.Equal(Color.white.r, tick.color.b);
		s.Run("wait 1");
		Assert.Equal("00:19", tick.text);
		Assert.Equal(0f, tick.color.b);
		s.Run("wait 19.5");
		// At 61.1 s the timer has run out, and the game ends as Over with no clear recorded.
		Assert.Equal(MnGameManager.MnGameState.Over, MnGameManager.GameNode.State);
		Assert.Contains("panel UI_End", s.Show());
		Assert.Empty(UserState.ClearanceMapStateDictionary);
	}
}
