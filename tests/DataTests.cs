/*
 * Checks that MnGameData loads its tables and builds the player's starting state from PlayerPrefs.
 * Load points PlayerPrefs at a file before LoadData runs, so any preferences written to that file
 * beforehand are what LoadUserData reads. Each case uses its own fresh temporary file and deletes
 * it at the end.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
	static MnGameData Load(string prefs)
	{
		PlayerPrefs.UseFile(prefs);
		var data = new MnGameData();
		data.LoadData();
		return data;
	}

	[Fact]
	public void TablesLoadAndUserStateComesFromUserData()
	{
		string prefs = Path.GetTempFileName();
		MnGameData data = Load(prefs);
		Assert.Equal(new[] { "W30", "W20" }, data.WeaponDictionary.Keys);
		Assert.True(data.MapDictionary.ContainsKey("S01_09"));
		Assert.Equal("S00", data.MapDictionary["S01_01"].BackSceneID);
		Assert.Equal("M01_2", data.MonsterDictionary["M01_2"].TypeID);
		Assert.Equal("G01", data.TaskDictionary["K01"].NextID);
		Assert.Equal("Pistol", data.LangDictionary["W30"].English);

		MnUserNode user = data.LoadUserData();
		Assert.Equal("T10", user.InNoviceID);
		Assert.Equal("W30", user.UserCharacter.IsWeapon.TypeID);
		// The user's weapon is a separate object from the table entry with the same ID.
		Assert.NotSame(data.WeaponDictionary["W30"], user.UserCharacter.IsWeapon);
		Assert.Equal(100, user.UserCharacter.HpMax);
		Assert.Empty(user.ClearanceMapStateDictionary);
		File.Delete(prefs);
	}

	[Fact]
	public void SavedPreferencesOverrideTheDefaults()
	{
		string prefs = Path.GetTempFileName();
		PlayerPrefs.UseFile(prefs);
		PlayerPrefs.SetInt("LangType", 1);
		PlayerPrefs.SetInt("SoundBG", 31);
		PlayerPrefs.SetString("InNoviceID", "T51");
		PlayerPrefs.SetString("CharacterWeapon", "W20");
		// Each entry is map ID, difficulty and score, ended by ';'. The S01_01 assertions below
		// read this back as difficulty 1 and score 50.
		PlayerPrefs.SetString("ClearanceMapList", "S01_01,1,50;S01_02,0,20;");
		MnUserNode user = Load(prefs).LoadUserData();
		Assert.Equal(0, user.LangType);
		Assert.Equal(30, user.SoundBG);
		Assert.Equal("T51", user.InNoviceID);
		Assert.Equal("W20", user.UserCharacter.IsWeapon.TypeID);
		Assert.Equal(50, user.ClearanceMapStateDictionary["S01_01"].Score);
		Assert.Equal(1, user.ClearanceMapStateDictionary["S01_01"].Difficulty);
		File.Delete(prefs);
	}
}
