/*
 * Checks sounds and saved progress through the active audio sources and the user-state singleton.
 * The first test follows one map session from background music through shots, monster sounds,
 * reload, running, ambient sounds, character voices and game speed. The other two tests keep
 * preferences in a temp file, start Sessions on it, and read back what a later Session loads.
 * Because a Session given a path leaves the file in place, these tests delete it themselves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 16 and 17: sound, and saved progress.</summary>
public class SoundTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;
	static MnSoundManage Sound => MnSoundManage.SoundManageNode;

	/// <summary>
	/// Returns the last active source with that clip, so a repeated sound yields the newest source.
	/// </summary>
	static AudioSource Playing(string clip) => SessionPlay.All<AudioSource>().LastOrDefault(a => a.clip != null && a.clip.name == clip);

	[Fact]
	public void MusicWeaponMonsterRunAndAmbientSoundsPlayAtTheirVolumesAndFollowTheGameSpeed()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		Assert.Equal("BG_S01", Sound.BGMNode.clip.name);
		Assert.True(Sound.BGMNode.m_Playing);
		// Music plays at 0.6, while the shot below plays at 0.8.
		Assert.Equal(0.6f, Sound.BGMNode.volume, 3);

		MnMonsterProperty monster = SessionPlay.All<MnMonsterProperty>().Single();
		// The monster loops its sleep sound until the shot wakes it into its move sound.
		Assert.Equal("Zombie01_Sleep", monster.SoundNode.clip.name);
		Assert.True(monster.SoundNode.loop);
		s.LookAt(monster.transform.position + new Vector3(0, 1f, 0));
		s.Run("press K 0.2");
		AudioSource shot = Playing("W30_Attack");
		Assert.Equal(0.8f, shot.volume, 3);
		Assert.Equal("Zombie01_Move", monster.SoundNode.clip.name);
		while (monster.NodeState.Hp > 0) monster.MonsterPattackInUser(2);
		// The loop above calls MonsterPattackInUser until Hp is no longer above 0, after which the
		// monster's source holds the die clip.
		Assert.Equal("Zombie01_Die", monster.SoundNode.clip.name);
		Assert.Equal(0.8f, monster.SoundNode.volume, 3);
		// The reload start sound is playing within 0.2 and the finish sound 0.9 later.
		s.Run("press J", "wait 0.2");
		Assert.NotNull(Playing("W30_ReloadStart"));
		s.Run("wait 0.9");
		Assert.NotNull(Playing("W30_ReloadFin"));

		// Walking plays a looping run sound, which is gone 0.2 after the key is released.
		s.Run("press S 0.5");
		Assert.True(Playing("Run").loop);
		s.Run("wait 0.2");
		Assert.Null(Playing("Run"));

		bool ambient = false;
		// Polls every 0.5 for up to 40 rounds, 20 in all, for any clip whose name starts with
		// Amb_.
		for (int i = 0; i < 40 && !ambient; i++)
		{
			s.Run("wait 0.5");
			ambient = SessionPlay.All<AudioSource>().Any(a => a.clip != null && a.clip.name.StartsWith("Amb_"));
		}
		Assert.True(ambient, "an ambient sound comes within RandomTime");

		Sound.PlayCharacterSound("Voice_T30");
		AudioSource first = Playing("Voice_T30");
		Assert.Equal(0.8f, first.volume, 3);
		// A second character voice mutes the first: the held source's volume drops from 0.8 to 0.
		Sound.PlayCharacterSound("Voice_T51");
		Assert.Equal(0f, first.volume);

		// Game speed 0 sets the pitch of the music, the voice and every monster to 0, and speed 1
		// restores it.
		MnGameManager.GameNode.SetGameTime(0);
		Assert.Equal(0f, Sound.BGMNode.pitch);
		Assert.Equal(0f, Playing("Voice_T51").pitch);
		Assert.All(SessionPlay.All<MnMonsterProperty>(), m => Assert.Equal(0f, m.SoundNode.pitch));
		MnGameManager.GameNode.SetGameTime(1);
		Assert.Equal(1f, Playing("Voice_T51").pitch);
	}

	[Fact]
	public void SettingsTutorialWeaponAndClearedMapsSurviveARestart()
	{
		string prefs = System.IO.Path.GetTempFileName();
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 1");
			// Declines the tutorial, then opens settings with L and changes language, control
			// type, viewer type and voice volume, closing each page with J.
			s.Click("BnNo");
			s.Run("wait 0.3", "press L", "wait 0.6");
			s.Click("BnLang");
			s.Click("BnChinese");
			s.Run("press J", "wait 0.5");
			s.Click("BnControl");
			s.Click("BnCS");
			s.Run("press J", "wait 0.5");
			s.Click("BnViewer");
			s.Click("BnViewer3");
			s.Run("press J", "wait 0.5");
			s.Click("BnVolume");
			s.Click("VoiceDown");
			s.Run("press J", "wait 0.5", "press J", "wait 0.6");
			// Takes the weapon crate, which leads to W20 being saved as the weapon.
			s.LookAt(new Vector3(1.5f, 0.5f, 1.5f));
			s.Run("press K 0.1", "wait 0.5");
			// Records a score of 70 for S01_01 so that the restart can read it back.
			MnServerTemp.ServerNode.ClientClearanceGame("S01_01", 1, 70);
		}
		// A second Session on the same file loads whatever the first one saved.
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 1");
			Assert.Equal(0, UserState.LangType);
			Assert.Equal(MnInputManager.MnContorlType.CS, MnInputManager.MnInputNode.ContorlType);
			Assert.Equal(3, UserState.MoJingType);
			Assert.Equal(70, UserState.SoundCharacter);
			Assert.Equal("T1000", UserState.InNoviceID);
			Assert.Equal("W20", SessionPlay.Weapon.TypeID);
			Assert.Equal(70, UserState.ClearanceMapStateDictionary["S01_01"].Score);
			Assert.Equal(MnUIManager.MnLangType.Chinese, MnUIManager.UiNode.LangType);
		}
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void SavedSettingsCarryAnOffsetOfOneAndAWeaponThatNoLongerExistsLeavesThePlayerUnarmed()
	{
		string prefs = System.IO.Path.GetTempFileName();
		// Writes the saved values directly before the game starts, including a weapon id W99 that
		// the game must not arm.
		PlayerPrefs.UseFile(prefs);
		PlayerPrefs.SetInt("LangType", 1);
		PlayerPrefs.SetInt("SoundGame", 1);
		PlayerPrefs.SetInt("ControlType", 0);
		PlayerPrefs.SetString("CharacterWeapon", "W99");
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 1");
			// The stored 1s load as 0, and the stored 0 stays 0.
			Assert.Equal(0, UserState.LangType);
			Assert.Equal(0, UserState.SoundGame);
			Assert.Equal(0, UserState.ControlType);
			// The unknown weapon leaves no weapon in the data, none on the character, and no
			// weapon panel on screen.
			Assert.Null(UserState.UserCharacter.IsWeapon);
			Assert.True(MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode == null);
			Assert.DoesNotContain("UI_WeaponInfo", s.Show());
			// Firing while unarmed must not log an engine error, which the Session checks when
			// disposed.
			s.Run("press K 0.2");
		}
		System.IO.File.Delete(prefs);
	}
}
