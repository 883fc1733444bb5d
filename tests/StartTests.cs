/*
 * Checks the first screen of a start with no saved preferences, then starts twice on one
 * preferences file to check that the second start resumes.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheHubInPlayWithTheHudTheWeaponAndTheTutorialPrompt()
	{
		using var s = new Session();
		s.Run("wait 1");
		string screen = s.Show();
		// Show returns a text dump of the screen, and each Contains matches a part of it.
		Assert.Contains("scene Load  state Play", screen);
		Assert.Contains("panel UI_Fight", screen);
		Assert.Contains("label UI_WeaponInfo/Name: Pistol", screen);
		Assert.Contains("label UI_WeaponInfo/Hp: 100/100", screen);
		Assert.Contains("label UI_WeaponInfo/Clip: 12", screen);
		Assert.Contains("label UI_WeaponInfo/Reserve: 90", screen);
		Assert.Contains("label UI_NextNovice/Ask: Play the tutorial?", screen);
	}

	[Fact]
	public void SecondStartResumesFromTheSavedPreferences()
	{
		string prefs = Path.GetTempFileName();
		using (var s = new Session(prefs: prefs))
		{
			// Pressing K at the prompt accepts the tutorial, so the next start skips the question
			// and shows its first step.
			s.Run("wait 1", "press K", "wait 0.5");
		}
		using (var s = new Session(prefs: prefs))
		{
			s.Run("wait 1");
			string screen = s.Show();
			Assert.DoesNotContain("UI_NextNovice", screen);
			Assert.Contains("Take the weapon crate", screen);
		}
		File.Delete(prefs);
	}
}
