/*
 * Plays through the hub's map board. OpenBoard dismisses the opening prompt, gazes at the board
 * and presses K to open it. The cases check chapter and map locks and New marks against the
 * cleared-map dictionary, the chosen difficulty, loading a level from Start, gaze moving off
 * Start, and closing the board by walking away.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 11: choosing a map on the hub's board.</summary>
public class MapTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;
	static MnUIButtonProperty Bn(string name) => GameObject.Find(name).GetComponent<MnUIButtonProperty>();

	static void OpenBoard(Session s)
	{
		s.Run("wait 1");
		s.Click("BnNo");
		s.LookAt(new Vector3(0, 1.6f, 2.2f));
		s.Run("press K 0.1", "wait 0.5");
	}

	[Fact]
	public void TheBoardOpensTheMapsAMapOpensItsEntryAndStartLoadsTheLevel()
	{
		using var s = new Session();
		OpenBoard(s);
		Assert.Contains("panel UI_Maps", s.Show());
		// Opening the board unequips the weapon; walking away puts it back.
		Assert.True(MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode == null);
		Assert.Equal(MnUIButtonProperty.ButtonState.Lock, Bn("BnChapter2").State);

		s.Click("BnChapter1");
		Assert.Equal(MnUIButtonProperty.ButtonShowState.New, Bn("BnS01_01").ShowState);
		Assert.Equal(MnUIButtonProperty.ButtonState.Lock, Bn("BnS01_02").State);
		s.Click("BnS01_01");
		string screen = s.Show();
		Assert.Contains("label UI_MapEnter/MapName: Chapter 1 stage 1", screen);
		Assert.Contains("label UI_MapEnter/TaskName: Kill the zombies", screen);
		Assert.Equal(MnUIButtonProperty.ButtonState.Sele, Bn("BnEasy").State);
		Assert.Equal(MnUIButtonProperty.ButtonState.Lock, Bn("BnNormal").State);

		// With no weapon chosen, Start still gives the level the W30 weapon, as checked at the
		// end.
		UserState.UserCharacter.IsWeapon = null;
		s.Click("BnStart");
		s.Run("wait 0.4");
		// LoadRoot shows within 0.4 s, and its label gives a percentage before the level is up.
		Assert.True(GameObject.Find("LoadRoot").activeSelf);
		s.Run("wait 0.3");
		Assert.Contains("%", SessionPlay.Find<UILabel>("LoadNum").text);
		s.Run("wait 1");
		Assert.Equal("S01", Application.loadedLevelName);
		Assert.Equal("S01_01", UserState.InMapID);
		Assert.Equal("M01", SessionPlay.All<MnMonsterProperty>().Single().NodeState.TypeID);
		Assert.Equal("W30", SessionPlay.Weapon.TypeID);
	}

	[Fact]
	public void GazeMovedFromStartOntoTheFadingBoardLeavesNoButtonForOk()
	{
		using var s = new Session();
		OpenBoard(s);
		s.Click("BnChapter1");
		s.LookAt(GameObject.Find("BnS01_01").transform.position);
		s.Run("press K 0.1");
		s.LookAt(GameObject.Find("BnStart").transform.position, 0.03f);
		Assert.Equal("BnStart", MnUIManager.UiNode.IsUiNode.EnterButton.name);
		// Moving the gaze onto S01_08 clears EnterButton, so the next K press starts nothing and
		// the level stays Load.
		s.LookAt(GameObject.Find("BnS01_08").transform.position, 0.03f);
		Assert.Equal("BnS01_08", MnEyeRaycast.EyeRaycastNode.TargetHit.collider.name);
		Assert.Null(MnUIManager.UiNode.IsUiNode.EnterButton);
		s.Run("press K 0.1", "wait 1");
		Assert.Equal("Load", Application.loadedLevelName);
	}

	[Fact]
	public void WalkingAwayClosesTheBoardAndReEquipsTheWeapon()
	{
		using var s = new Session();
		OpenBoard(s);
		s.Run("press S 1", "wait 0.8");
		Assert.DoesNotContain("panel UI_Maps", s.Show());
		Assert.Contains("label UI_WeaponInfo/Name: Pistol", s.Show());
	}

	[Fact]
	public void ClearedMapsOpenTheNextAreNewChapterTwoNeedsS0109AndALockedGazeTakesNoSelection()
	{
		using var s = new Session();
		s.Run("wait 0.5");
		// S01_01 was cleared on difficulty 0 and S01_02 on difficulty 2. These decide which maps
		// open and which difficulties unlock.
		UserState.ClearanceMapStateDictionary.Add("S01_01", new MnUserNode.ClearanceMapState { TypeID = "S01_01", Difficulty = 0, Score = 10 });
		UserState.ClearanceMapStateDictionary.Add("S01_02", new MnUserNode.ClearanceMapState { TypeID = "S01_02", Difficulty = 2, Score = 10 });
		OpenBoard(s);
		s.Click("BnChapter2");
		// Clicking the locked chapter selects nothing and leaves the chapter list shown.
		Assert.Equal(MnUIButtonProperty.ButtonState.Lock, Bn("BnChapter2").State);
		Assert.Null(MnUIManager.UiNode.GetUI("UI_Maps").SelectButton);
		Assert.True(GameObject.Find("Chapters").activeSelf);

		s.Click("BnChapter1");
		Assert.Equal(MnUIButtonProperty.ButtonShowState.None, Bn("BnS01_01").ShowState);
		Assert.NotEqual(MnUIButtonProperty.ButtonState.Lock, Bn("BnS01_01").State);
		Assert.NotEqual(MnUIButtonProperty.ButtonState.Lock, Bn("BnS01_02").State);
		// Cleared maps lose the New mark. S01_03, the map after the last cleared one, is New, and
		// S01_04 stays locked.
		Assert.Equal(MnUIButtonProperty.ButtonShowState.New, Bn("BnS01_03").ShowState);
		Assert.Equal(MnUIButtonProperty.ButtonState.Lock, Bn("BnS01_04").State);

		s.Click("BnS01_01");
		// S01_01 was cleared on 0, so entry preselects difficulty 1 with Normal open and Hard
		// locked. Clicking Hard leaves the difficulty at 1.
		Assert.Equal(1, MnGameManager.GameNode.Difficulty);
		Assert.NotEqual(MnUIButtonProperty.ButtonState.Lock, Bn("BnNormal").State);
		Assert.Equal(MnUIButtonProperty.ButtonState.Lock, Bn("BnHard").State);
		s.Click("BnHard");
		Assert.Equal(1, MnGameManager.GameNode.Difficulty);
		MnUI_MapEnter enter = SessionPlay.All<MnUI_MapEnter>().Single();
		// SeleDifficulty(2) called directly does not reach InDifficulty, which keeps 1.
		// SetMapState for S01_02, cleared on 2, makes 2 the difficulty.
		enter.SeleDifficulty(2);
		Assert.Equal(1, UserState.InDifficulty);
		enter.SetMapState("S01_02");
		Assert.Equal(2, MnGameManager.GameNode.Difficulty);

		// Marking S01_09 cleared and reopening the maps unlocks chapter 2.
		UserState.ClearanceMapStateDictionary.Add("S01_09", new MnUserNode.ClearanceMapState { TypeID = "S01_09" });
		s.Run("press J", "wait 0.6", "press J", "wait 0.6");
		SessionPlay.All<MnUI_Maps>().Single().OpenMaps(0);
		Assert.NotEqual(MnUIButtonProperty.ButtonState.Lock, Bn("BnChapter2").State);
	}
}
