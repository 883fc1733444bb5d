/*
 * Walks the hub tutorial through its steps using clicks, looks and key presses. After each step it
 * checks the step id held in memory and the one written to PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 12: the tutorial in the hub.</summary>
public class TutorialTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;

	[Fact]
	public void YesWalksTheStepsFromTheCrateToChoosingAMapSavingTheSavedOnes()
	{
		using var s = new Session();
		s.Run("wait 1");
		s.Click("BnYes");
		// Yes saves T30 and plays that step's voice.
		Assert.Equal("T30", PlayerPrefs.GetString("InNoviceID"));
		Assert.Contains("Take the weapon crate", s.Show());
		Assert.Contains(SessionPlay.All<AudioSource>(), a => a.clip != null && a.clip.name == "Voice_T30");
		// Starting with null keeps the current step at T30.
		MnNoviceManager.NoviceNode.StartNovice(null);
		Assert.Equal("T30", MnNoviceManager.NoviceNode.InNoviceNode.TypeID);

		s.LookAt(new Vector3(1.5f, 0.5f, 1.5f));
		s.Run("press K 0.1", "wait 0.5");
		Assert.Equal("W20", SessionPlay.Weapon.TypeID);
		// The crate gives W20 and moves on to the reload step T51.
		Assert.Equal("T51", PlayerPrefs.GetString("InNoviceID"));
		Assert.Contains("Press Back to reload", s.Show());

		s.LookAt(new Vector3(-6, 1.6f, 0));
		s.Run("wait 1", "press K 0.2", "wait 0.5", "press J", "wait 0.2");
		Assert.Equal(5, SessionPlay.Weapon.AmmoOnceCount);
		Assert.Equal("T61", UserState.InNoviceID);
		// Reaching T61 changes only the in-memory step; the saved id stays T51.
		Assert.Equal("T51", PlayerPrefs.GetString("InNoviceID"));

		s.LookAt(new Vector3(0, 1.6f, 2.2f));
		s.Run("press K 0.1", "wait 0.5");
		// Choosing chapter 1 on the board saves T62, and choosing map S01_01 then saves T1000.
		s.Click("BnChapter1");
		Assert.Equal("T62", PlayerPrefs.GetString("InNoviceID"));
		Assert.Contains("Choose a map", s.Show());
		s.Click("BnS01_01");
		Assert.Equal("T1000", PlayerPrefs.GetString("InNoviceID"));

		MnNoviceManager.NoviceNode.InNoviceNode.NextID = "T99";
		// With NextID set to T99, EndNovice still clears the current step.
		MnNoviceManager.NoviceNode.EndNovice();
		Assert.Null(MnNoviceManager.NoviceNode.InNoviceNode);
	}

	[Fact]
	public void NoEndsTheTutorialEquipsW30AndTheNextStartAsksNoMore()
	{
		string prefs = System.IO.Path.GetTempFileName();
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 1");
			// No saves T1000 and W30 at once and closes the prompt, which does not come back on
			// the next start.
			s.Click("BnNo");
			s.Run("wait 0.3");
			Assert.Equal("T1000", PlayerPrefs.GetString("InNoviceID"));
			Assert.Equal("W30", PlayerPrefs.GetString("CharacterWeapon"));
			Assert.Contains("label UI_WeaponInfo/Name: Pistol", s.Show());
			Assert.DoesNotContain("panel UI_NextNovice", s.Show());
		}
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 1");
			Assert.DoesNotContain("panel UI_NextNovice", s.Show());
		}
		System.IO.File.Delete(prefs);
	}
}
