/*
 * Tests the pause menu, opened with L inside map S01_01. Opening it stops Time.timeScale and fades
 * in a mask, and sub-pages change the viewer, volume, control and language settings. J steps back
 * a page, and Continue or Leave ends the pause. Settings are checked in the user state of
 * MnGameData and, after leaving a page, in PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 10 and 13: the pause menu, and the language.</summary>
public class PauseTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;
	static MnUIProperty Pause => MnUIManager.UiNode.GetUI("UI_Pause");

	/// <summary>
	/// The caller owns the returned Session and disposes of it with using.
	/// </summary>
	static Session InLevel()
	{
		var s = new Session();
		s.EnterMap("S01_01");
		return s;
	}

	[Fact]
	public void MenuPausesItsPagesChangeTheSettingsAndContinuePlaysOn()
	{
		using Session s = InLevel();
		s.Run("press L", "wait 0.3");
		Assert.Equal(0f, Time.timeScale);
		// At 0.3 s time is already stopped while the mask is only partly faded in; the Pause state
		// and full alpha follow by 0.6 s.
		Assert.InRange(Pause.GetComponent<MnUI_Pause>().BGMask.ColorMask.color.a, 0.4f, 0.8f);
		s.Run("wait 0.3");
		Assert.Equal(MnGameManager.MnGameState.Pause, MnGameManager.GameNode.State);
		Assert.Contains("panel UI_Pause", s.Show());
		Assert.Equal(1f, Pause.GetComponent<MnUI_Pause>().BGMask.ColorMask.color.a);

		s.Click("BnViewer");
		s.Click("BnViewer2");
		Assert.Equal(2, UserState.MoJingType);
		Assert.Equal("VK2", Mojing.SDK.GlassesKey);
		Assert.Equal(GameObject.Find("BnViewer2").transform, Pause.SelePosNode.transform.parent);
		Pause.SelePosNode.SetSelectionOne(-1);
		Assert.False(Pause.SelePosNode.gameObject.activeSelf);
		s.Run("press J", "wait 0.5");

		s.Click("BnVolume");
		s.Click("MusicDown");
		Assert.Equal(50, UserState.SoundBG);
		Assert.Equal(0.5f, MnSoundManage.SoundManageNode.BGMNode.volume, 3);
		Assert.Equal(0.5f, Pause.GetComponent<MnUI_Pause>().SoundLineB.fillAmount, 3);
		s.Run("press J", "wait 0.5");
		// The saved value is one above the in-memory 50, just as LangType 0 is saved as 1 further
		// down.
		Assert.Equal(51, PlayerPrefs.GetInt("SoundBG"));

		s.Click("BnControl");
		s.Click("BnCS");
		Assert.Equal(MnInputManager.MnContorlType.CS, MnInputManager.MnInputNode.ContorlType);
		s.Run("press J", "wait 0.5");

		s.Click("BnContinue");
		s.Run("wait 0.6");
		Assert.Equal(MnGameManager.MnGameState.Play, MnGameManager.GameNode.State);
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("panel UI_Pause", s.Show());
	}

	[Fact]
	public void LeaveGoesBackToTheHubAndFromTheHubQuits()
	{
		using Session s = InLevel();
		s.Run("press L", "wait 0.6");
		s.Click("BnLeave");
		s.Run("wait 1.5");
		Assert.Equal("Load", Application.loadedLevelName);
		s.Click("BnNo");
		s.Run("press L", "wait 0.6");
		// In the hub scene the pause page has no BnLeave button, and BnQuit asks the application
		// to quit.
		Assert.False(GameObject.Find("BnLeave"));
		s.Click("BnQuit");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void LanguageSwitchesEveryLangLabelAtOnceAndLaterMessages()
	{
		using Session s = InLevel();
		s.Run("press L", "wait 0.6");
		s.Click("BnLang");
		s.Click("BnChinese");
		Assert.Equal(0, UserState.LangType);
		s.Run("press J", "wait 0.5");
		Assert.Contains("label UI_Pause/BnContinue: 继续", s.Show());
		Assert.Equal(1, PlayerPrefs.GetInt("LangType"));
		s.Click("BnContinue");
		MnUIManager.UiNode.AddOutTitleID("R_EndTask");
		s.Run("wait 0.1");
		Assert.Contains("完成任务", s.Show());
	}

	[Fact]
	public void BackPopsThePagesAndVolumesStayWithinZeroToAHundred()
	{
		using Session s = InLevel();
		s.Run("press L", "wait 0.6");
		var pause = Pause.GetComponent<MnUI_Pause>();
		s.Run("press DownArrow", "press DownArrow", "wait 0.1");
		Assert.Equal("BnVolume", Pause.SelectButton.name);
		s.Click("BnVolume");
		// Opening a page pushes it onto OpenLocalUiList; J pops it, shows main page 0 again and
		// leaves page 2 hidden.
		Assert.Single(pause.OpenLocalUiList);
		s.Run("press J", "wait 0.5");
		Assert.Empty(pause.OpenLocalUiList);
		Assert.True(pause.UiMainObjList[0].activeSelf);
		Assert.False(pause.UiMainObjList[2].activeSelf);

		// Three +10 steps end at 100, so volumes stop at 100; twelve -10 steps end at 0, the
		// floor.
		pause.AddSoundCharacter(10);
		pause.AddSoundCharacter(10);
		pause.AddSoundCharacter(10);
		Assert.Equal(100, UserState.SoundCharacter);
		Assert.Equal(1f, pause.SoundLineC.fillAmount);
		for (int i = 0; i < 12; i++) pause.AddSoundGame(-10);
		Assert.Equal(0, UserState.SoundGame);

		// With no page open, J closes the pause and play goes on.
		s.Run("press J", "wait 0.6");
		Assert.Equal(MnGameManager.MnGameState.Play, MnGameManager.GameNode.State);
		Assert.DoesNotContain("panel UI_Pause", s.Show());
	}
}
