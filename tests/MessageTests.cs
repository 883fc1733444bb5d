/*
 * Two tests run a Session in simulated seconds and read back on-screen text objects. A title is
 * added through MnUIManager, and its alpha and height are sampled at set times. A hint is opened
 * from a component on a new object, checked for its text, line start and box size, then closed and
 * watched as it shrinks away.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 14: on-screen messages.</summary>
public class MessageTests
{
	[Fact]
	public void TitlesFadeInStayByTheirLengthFadeOutAndOlderOnesScrollUp()
	{
		using var s = new Session();
		s.Run("wait 1");
		s.Click("BnNo");
		s.Run("wait 6");
		MnUIManager.UiNode.AddOutTitle("abcde");
		MnUI_ScreenTitle titles = SessionPlay.All<MnUI_ScreenTitle>().Single();
		UILabel first = titles.TitleNodeList.Last().TitleNode;
		Assert.Equal("abcde", first.text);
		s.Run("wait 0.5");
		Assert.InRange(first.color.a, 0.4f, 0.6f);
		MnUIManager.UiNode.AddOutTitle("second");
		float y = first.transform.localPosition.y;
		s.Run("wait 0.5");
		Assert.True(first.transform.localPosition.y > y, "the older title scrolls up");
		Assert.Equal(1f, first.color.a, 3);
		// Timing for five characters: the fade-in ends at 1 s and the hold lasts 1 + 0.2 × 5 = 2
		// s, so full alpha is expected at 2.9 s and a fade at 3.2 s.
		s.Run("wait 1.9");
		Assert.Equal(1f, first.color.a, 3);
		s.Run("wait 0.3");
		Assert.True(first.color.a < 1f, "1 + 0.2 a character after the fade-in, the title fades out");
		s.Run("wait 1.2");
		Assert.False(first.gameObject.activeSelf);
		Assert.True(titles.TitleNodeList.Last().TitleNode.gameObject.activeSelf);
	}

	[Fact]
	public void AHintDrawsItsLineFromTheObjectGrowsItsBoxAndShrinksAway()
	{
		using var s = new Session();
		s.Run("wait 1");
		GameObject thing = new GameObject("Thing");
		thing.transform.position = new Vector3(1, 0.5f, 2);
		var opener = thing.AddComponent<MnUIOpenHintText>();
		opener.TextID = "HintKey";
		opener.OpenHintText();
		s.Run("wait 1.5");
		MnUI_HintText hint = SessionPlay.All<MnUI_HintText>().Single();
		Assert.Equal("Key", hint.UIText.text);
		Assert.Equal(thing.transform.position, hint.LineNode.m_Positions[0]);
		// Three characters at 28 each plus 32 make 116; the height is 24 plus the same 32.
		Assert.Equal(3 * 28 + 32, hint.UITextBG.width);
		Assert.Equal(24 + 32, hint.UITextBG.height);

		opener.CloseHintText();
		s.Run("wait 0.1");
		Assert.True(hint.UITextBG.width < 3 * 28 + 32 || hint.UIText.color.a < 1f);
		s.Run("wait 1.5");
		Assert.False(hint.gameObject.activeSelf);
		Assert.Equal(32, hint.UITextBG.width);
	}
}
