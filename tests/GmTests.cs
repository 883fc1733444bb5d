/*
 * Drives the GM tool through a Session started with gm: true, clicking its buttons and checking
 * their effects on user state, the player, the UI and the loaded level. The first case starts in
 * the hub, then enters S01_01, and finally resets to the Load scene with saved progress cleared.
 * The second case calls the tool's methods directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 15: the GM tool.</summary>
public class GmTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;

	[Fact]
	public void EscapeOpensTheToolWhoseButtonsActOnTheGameAndTheEyeShowsFramesASecond()
	{
		using var s = new Session(gm: true);
		s.Run("wait 1.2");
		// With the default frame time of 1/30 s, the frame counter on the player's debug label
		// reads 30 after the first full second.
		Assert.Contains("label Player/DebugText: 30f", s.Show());
		s.Click("BnNo");
		s.Run("press Escape", "wait 0.5");
		Assert.Contains("panel UI_GMTool", s.Show());
		s.Click("BnW20");
		Assert.Equal("W20", UserState.UserCharacter.IsWeapon.TypeID);
		s.Run("wait 0.5");
		// Ammo is cut to 3 first so that BnAmmo's refill to 40 shows.
		SessionPlay.Weapon.AmmoAllCount = 3;
		s.Click("BnAmmo");
		Assert.Equal(40, SessionPlay.Weapon.AmmoAllCount);
		s.Click("BnHp");
		Assert.Equal(999, UserState.UserCharacter.Hp);
		s.Click("BnLightOff");
		Assert.False(MnUserControl.UserConNode.HeadLight.gameObject.activeSelf);
		s.Click("BnHideUI");
		Assert.DoesNotContain("panel UI_Fight", s.Show());
		s.Click("BnShowUI");
		s.Click("BnOpenMaps");
		// BnOpenMaps marks S01_01 to S01_09 cleared; the keys are sorted before comparing.
		Assert.Equal(Enumerable.Range(1, 9).Select(i => "S01_0" + i), UserState.ClearanceMapStateDictionary.Keys.OrderBy(k => k));

		s.Click("BnEnterS01_01");
		s.Run("wait 2");
		Assert.Equal("S01", Application.loadedLevelName);
		Assert.True(MnInputManager.MnInputNode.IsGM);
		s.Run("press L 2.1", "wait 0.5");
		Assert.Contains("panel UI_GMTool", s.Show());
		Assert.Equal(MnGameManager.MnGameState.Play, MnGameManager.GameNode.State);
		s.Click("BnHideMonster");
		Assert.Empty(SessionPlay.All<MnMonsterProperty>());
		s.Click("BnSiteOff");
		Assert.Null(GameObject.Find("SiteRoot"));

		s.Click("BnReset");
		s.Run("wait 2");
		Assert.Equal("Load", Application.loadedLevelName);
		// After the reset no progress is saved, and an absent key reads as an empty string.
		Assert.Equal(string.Empty, PlayerPrefs.GetString("ClearanceMapList"));
		Assert.Equal(string.Empty, PlayerPrefs.GetString("CharacterWeapon"));
		Assert.Contains("panel UI_NextNovice", s.Show());
	}

	[Fact]
	public void SetOpenMapToWalksTheOpenedMapsAndEnterMapIgnoresAnUnknownMap()
	{
		using var s = new Session(gm: true);
		s.Run("wait 1");
		MNUI_GMTool gm = MnUIManager.UiNode.GetUI("UI_GMTool").GetComponent<MNUI_GMTool>();
		UserState.ClearanceMapStateDictionary.Add("S02_01", new MnUserNode.ClearanceMapState { TypeID = "S02_01" });
		gm.SetOpenMapTo("S01_03");
		// The S02_01 entry added above is gone. The list now runs from S01_01 up to the named map,
		// each entry at difficulty 1 and score 0, as the saved string shows.
		Assert.Equal(new[] { "S01_01", "S01_02", "S01_03" }, UserState.ClearanceMapStateDictionary.Keys);
		Assert.Equal(1, UserState.ClearanceMapStateDictionary["S01_02"].Difficulty);
		Assert.Equal("S01_01,1,0;S01_02,1,0;S01_03,1,0;", PlayerPrefs.GetString("ClearanceMapList"));

		// An unknown map ID sends the game back to Load with no map set.
		gm.EnterMap("X99");
		s.Run("wait 2");
		Assert.Equal("Load", Application.loadedLevelName);
		Assert.Equal(string.Empty, UserState.InMapID);
	}
}
