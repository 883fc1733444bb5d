/*
 * Tests monsters in scene S01: spawning from MnPointCreateMonsterProperty, waking, chasing and
 * striking, kill scoring with head-shot and combo bonuses, prop drops, hiding by distance, sight
 * blocked by walls, and the player's death. The end-to-end test aims with Session.LookAt and fires
 * with K. The rule tests spawn extra monsters through the scene's CreateMonster on the
 * MonsterPoint point and hit them directly with MonsterPattackInUser. Score is read from
 * MnGameManager.GameNode and the combo count from the user state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5 and 6: monsters, and the score for a kill, in scene S01.</summary>
public class MonsterTests
{
	static MnPointCreateMonsterProperty Point => SessionPlay.Find<MnPointCreateMonsterProperty>("MonsterPoint");
	static MnCharacterNode User => MnGameData.DataNode.UserState.UserCharacter;

	static MnMonsterProperty Monster() => SessionPlay.All<MnMonsterProperty>().Single();

	/// <summary>
	/// This is a point at the given height above the monster's feet; in these tests 1 m aims at the
	/// body and 1.65 m at the head.
	/// </summary>
	static Vector3 Part(MnMonsterProperty m, float height) => m.transform.position + new Vector3(0, height, 0);

	[Fact]
	public void AMonsterSpawnsAsleepWakesWhenHitChasesAndHurtsThePlayer()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		s.Run("wait 3");
		MnMonsterProperty monster = Monster();
		Assert.Equal("M01", monster.NodeState.TypeID);
		Assert.Equal(60, monster.NodeState.Hp);
		Assert.Equal(MnMonsterProperty.MonsterState.Sleep, monster.State);
		Assert.Equal(new Vector3(0, 0, -6), monster.transform.position);

		s.LookAt(Part(monster, 1f));
		Assert.True(monster.UiStateNode.gameObject.activeSelf, "the HP bar shows while the eye is on the monster");
		s.Run("press K 0.2");
		// One body shot takes 20 of the 60 HP, leaving the bar at two thirds.
		Assert.Equal(40, monster.NodeState.Hp);
		Assert.Equal(40f / 60f, monster.UiStateNode.UiHpObj.fillAmount, 3);
		// Runs up to 60 steps of 0.1 s and stops as soon as the monster reaches Attack.
		for (int i = 0; i < 60 && monster.State != MnMonsterProperty.MonsterState.Attack; i++) s.Run("wait 0.1");
		Assert.Equal(MnMonsterProperty.MonsterState.Attack, monster.State);
		Assert.True(Vector3.Distance(monster.transform.position, MnUserControl.UserConNode.transform.position) <= 1.5f);
		s.Run("wait 0.5");
		// The first blow lands between 0.5 s and 0.65 s after the attack state begins, for 10
		// damage.
		Assert.Equal(100, User.Hp);
		s.Run("wait 0.15");
		Assert.Equal(90, User.Hp);
		UISprite marker = MnUserControl.UserConNode.GetUiFight().Pattack;
		Assert.True(marker.gameObject.activeSelf);
		Assert.Equal(325f, marker.transform.localEulerAngles.z, 1);
		Assert.Equal(User.Hp + "/100", SessionPlay.Find<UILabel>("Hp").text);
	}
}

public class MonsterRuleTests
{
	static MnPointCreateMonsterProperty Point => SessionPlay.Find<MnPointCreateMonsterProperty>("MonsterPoint");
	static MnUserNode UserState => MnGameData.DataNode.UserState;

	/// <summary>A monster made by the scene's point, given a frame to start.</summary>
	static MnMonsterProperty Create(Session s)
	{
		// The 0.1 s wait lets the new monster run its first frame before the test uses it.
		var m = MnSceneProperty.SceneNode.CreateMonster(Point).GetComponent<MnMonsterProperty>();
		s.Run("wait 0.1");
		return m;
	}

	/// <summary>
	/// Repeats hits on one part until HP is zero or below; kills made this way score like shot
	/// kills, as the tests below check.
	/// </summary>
	static void Kill(MnMonsterProperty m, int part)
	{
		while (m.NodeState.Hp > 0) m.MonsterPattackInUser(part);
	}

	[Fact]
	public void AHeadShotKillScoresTheCriticalBonusHidesTheHeadAndTheKillTaskCounts()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		MnMonsterProperty monster = SessionPlay.All<MnMonsterProperty>().Single();
		s.LookAt(monster.transform.position + new Vector3(0, 1.65f, 0));
		s.Run("press K 0.2", "wait 0.3");
		s.LookAt(monster.transform.position + new Vector3(0, 1.65f, 0));
		s.Run("press K 0.2", "wait 0.1");
		Assert.True(monster.NodeState.Hp <= 0);
		// 30 = 10 for the kill plus the 20 head-shot bonus counted in ScoreBaotou.
		Assert.Equal(30, MnGameManager.GameNode.Score);
		Assert.Equal(20, MnGameManager.GameNode.ScoreBaotou);
		Assert.False(monster.HeadObj.activeSelf);
		Assert.Contains(Engine.Objects, o => o.name == "BaoTou(Clone)");
		string screen = s.Show();
		Assert.Contains("label UI_Fight/Score: 30", screen);
		Assert.Contains("label UI_Fight/Task: Kill the zombies | 1/3", screen);
	}

	[Fact]
	public void TheMapsDifficultyPicksTheSuffixedMonster()
	{
		using var s = new Session();
		s.Run("wait 0.5");
		UserState.InDifficulty = 2;
		s.EnterMap("S01_01");
		Assert.Equal("M01_2", SessionPlay.All<MnMonsterProperty>().Single().NodeState.TypeID);
		Assert.Equal(120, SessionPlay.All<MnMonsterProperty>().Single().NodeState.Hp);
		UserState.InDifficulty = 1;
		s.EnterMap("S01_01");
		Assert.Equal("M01_1", SessionPlay.All<MnMonsterProperty>().Single().NodeState.TypeID);
	}

	[Fact]
	public void APointSpawnsOnlyBehindThePlayerBeyondRenewDistanceAndWithinItsCount()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		GameObject go = new GameObject("TestPoint");
		go.transform.position = new Vector3(3, 0, 5);
		GameObject child = new GameObject("TestChild");
		child.transform.SetParent(go.transform);
		var point = go.AddComponent<MnPointCreateMonsterProperty>();
		point.ID = "M01";
		point.RenewTime = 1;
		point.RenewDistance = 4;
		point.CreateCount = 1;
		// After one frame, the child has its own copy of the point with the same RenewDistance and
		// CreateCount.
		s.Run("wait 0.1");
		var copy = child.GetComponent<MnPointCreateMonsterProperty>();
		Assert.Equal(4, copy.RenewDistance);
		Assert.Equal(1, copy.CreateCount);

		point.OnKey();
		s.Run("wait 1.5");
		// At z = 5 and then z = -2 no monster is made, even after more than the 1 s RenewTime; at
		// z = -5 one is made, and IsCount drops from 1 to 0.
		Assert.Null(point.IsCharacter);
		go.transform.position = new Vector3(3, 0, -2);
		s.Run("wait 1.5");
		Assert.Null(point.IsCharacter);
		go.transform.position = new Vector3(3, 0, -5);
		s.Run("wait 1.2");
		Assert.NotNull(point.IsCharacter);
		Assert.Equal(0, point.IsCount);

		Object.Destroy(point.IsCharacter.gameObject);
		s.Run("wait 2");
		// With the count used up, destroying the monster brings no new one; the == null check
		// relies on Unity's comparison for destroyed objects.
		Assert.True(point.IsCharacter == null);
	}

	[Fact]
	public void KillsInsideTheComboTimeAddCriticalScore2TimesTheCountCappedAtEightThenTheCountResets()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		int start = MnGameManager.GameNode.Score;
		Kill(Create(s), 1);
		Assert.Equal(start + 10, MnGameManager.GameNode.Score);
		Kill(Create(s), 1);
		Assert.Equal(start + 25, MnGameManager.GameNode.Score);
		Assert.Equal(2, UserState.MultipleCound);
		UserState.MultipleCound = 11;
		Kill(Create(s), 1);
		// The first kill adds 10. The second, inside the combo time, adds 10 + 5. With the count
		// forced to 11, the third adds 10 + 40. ScoreLianji sums the combo parts, 5 + 40 = 45, and
		// the count reads 9 after that kill.
		Assert.Equal(start + 25 + 40 + 10, MnGameManager.GameNode.Score);
		Assert.Equal(45, MnGameManager.GameNode.ScoreLianji);
		Assert.Equal(9, UserState.MultipleCound);
		s.Run("wait 5.1");
		Assert.Equal(0, UserState.MultipleCound);
	}

	[Fact]
	public void ABodyKillKeepsTheHeadAndAW20ComboBlowsTheBodyAwayAtOnce()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		MnMonsterProperty body = Create(s);
		Kill(body, 1);
		Assert.True(body.HeadObj.activeSelf);
		Assert.Equal(0, MnGameManager.GameNode.ScoreBaotou);

		MnUserControl.UserConNode.EquipWeapon("W20");
		// With W20 and a combo count of 2, the body kill destroys the monster within a frame and
		// leaves a BaoShi effect, while the first body stays.
		UserState.MultipleCound = 2;
		MnMonsterProperty blown = Create(s);
		Kill(blown, 1);
		s.Run("wait 0.1");
		Assert.True(blown == null);
		Assert.Contains(Engine.Objects, o => o.name == "BaoShi(Clone)");
		Assert.False(body == null);
	}

	[Fact]
	public void ADeadMonsterScoresNoMoreAndDropsItsPropByChance()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		// DropPropP at 100 makes the drop certain and at 0 stops it, so the number of PropAmmo
		// clones is compared before and after the second kill.
		Point.DropPropP = 100;
		MnMonsterProperty m = SessionPlay.All<MnMonsterProperty>().Single();
		Kill(m, 1);
		int score = MnGameManager.GameNode.Score;
		m.MonsterPattackInUser(2);
		Assert.Equal(score, MnGameManager.GameNode.Score);
		Assert.Contains(Engine.Objects, o => o.name == "PropAmmo(Clone)" && Vector3.Distance(o.transform.position, m.transform.position) < 0.01f);

		Point.DropPropP = 0;
		int props = Engine.Objects.Count(o => o.name == "PropAmmo(Clone)");
		MnMonsterProperty other = Create(s);
		Kill(other, 1);
		Assert.Equal(props, Engine.Objects.Count(o => o.name == "PropAmmo(Clone)"));
	}

	[Fact]
	public void FarMonstersAreHiddenAndShownAgainWhenThePlayerComesBackAfterAKill()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		MnMonsterProperty dead = SessionPlay.All<MnMonsterProperty>().Single();
		Kill(dead, 1);
		s.Run("wait 5.5");
		Assert.True(dead == null);
		MnMonsterProperty m = Create(s);
		// About 4.5 m forward at 3.5 m/s hides the new monster, and walking back the same time
		// shows it again.
		s.Run("press W 1.3", "wait 0.5");
		Assert.False(m.gameObject.activeSelf);
		s.Run("press S 1.3", "wait 0.5");
		Assert.True(m.gameObject.activeSelf);
	}

	[Fact]
	public void AnIdleMonsterSeesThePlayerAheadUnlessAWallIsInTheWayAndThenWanders()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		Point.StartState = MnMonsterProperty.MonsterState.Idel;
		MnMonsterProperty seeing = Create(s);
		s.Run("wait 0.3");
		Assert.Equal(MnUserControl.UserConNode.transform, seeing.Target);
		Object.Destroy(seeing.gameObject);

		GameObject wall = new GameObject("TestWall");
		wall.transform.position = new Vector3(0, 0, -3);
		// A wall on the wall layer at z = -3 stands between the spawn spot at z = -6 seen above
		// and the player, so the next monster finds no target and moves off on its own.
		Build.Box(wall, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 0.2f), Build.LayerWall, "WallColl");
		s.Run("wait 0.1");
		MnMonsterProperty blocked = Create(s);
		Vector3 from = blocked.transform.position;
		s.Run("wait 3");
		Assert.Null(blocked.Target);
		Assert.NotEqual(from, blocked.transform.position);
	}

	[Fact]
	public void AtZeroHpThePlayerDiesTheWeaponIsPutAwayAndTheEndPanelOpens()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		MnMonsterProperty m = SessionPlay.All<MnMonsterProperty>().Single();
		UserState.UserCharacter.Hp = 10;
		// One blow of 10 at 10 HP takes the player to exactly 0, and the death clears the held
		// weapon and shows UI_End.
		MnSceneProperty.SceneNode.CreateDemage(m.transform, MnUserControl.UserConNode.transform, 1);
		s.Run("wait 0.5");
		Assert.Equal(0, UserState.UserCharacter.Hp);
		Assert.Equal(MnGameManager.MnGameState.Over, MnGameManager.GameNode.State);
		Assert.True(MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode == null);
		Assert.Contains("panel UI_End", s.Show());
	}
}
