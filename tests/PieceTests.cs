/*
 * Tests the level pieces of scene S01, moving the player with WalkTo and turning with LookAt. The
 * pieces are a door zone, an elevator, objects hidden by distance or range number, distance
 * markers and the guide arrow, and a timer started by gaze that fires effects. Also covered are
 * the companion and its action list, the site loader that recentres as the player moves, and some
 * screen dressing. Most checks read public state from piece components found by object name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Job 20: the level pieces in scene S01.</summary>
public class PieceTests
{
	static Transform Player => MnUserControl.UserConNode.transform;

	static Session InLevel()
	{
		var s = new Session();
		s.EnterMap("S01_01");
		return s;
	}

	/// <summary>Turns to a point on the ground and walks there at the character's 3.5 m/s.</summary>
	static void WalkTo(Session s, float x, float z)
	{
		// Press time is distance over the 3.5 m/s walking speed, so 7 m takes 2 s; the heading
		// comes from LookAt at an eye height of 1.6 m.
		Vector3 d = new Vector3(x, 0, z) - Player.position;
		s.LookAt(new Vector3(x, 1.6f, z));
		s.Run(SessionPlay.Inv("press W {0}", d.magnitude / 3.5f), "wait 0.1");
	}

	[Fact]
	public void TheDoorZoneOpensAndClosesTheDoorAndTheElevatorCarriesThePlayer()
	{
		using Session s = InLevel();
		var door = SessionPlay.Find<MnDoorProperty>("Door");
		WalkTo(s, 7, 0);
		// At (7, 0) the door is open and its animator flag is set; back at (4, 0) it is closed.
		Assert.True(door.IsOpen);
		Assert.True(door.DoorAnimator.m_Bools["IsOpen"]);
		WalkTo(s, 4, 0);
		Assert.False(door.IsOpen);

		GameObject lift = GameObject.Find("Elevator");
		WalkTo(s, 12, 6);
		// On the elevator the player becomes its child, switches to collider ground and turns off
		// its NavMeshAgent, so raising the lift by 2 carries the player to y = 2; stepping off at
		// (12, 2) undoes all three.
		Assert.Equal(lift.transform, Player.parent);
		Assert.Equal(MnCharacterProperty.MnGroundType.Coll, MnUserControl.UserConNode.UserCharacterNode.GroundType);
		Assert.False(Player.GetComponent<NavMeshAgent>().enabled);
		lift.transform.position += new Vector3(0, 2, 0);
		Assert.Equal(2f, Player.position.y, 3);
		WalkTo(s, 12, 2);
		Assert.Null(Player.parent);
		Assert.Equal(MnCharacterProperty.MnGroundType.Nav, MnUserControl.UserConNode.UserCharacterNode.GroundType);
		Assert.True(Player.GetComponent<NavMeshAgent>().enabled);
	}

	[Fact]
	public void ObjectsHideWhenFarOrInAnotherRangeAndShowAgain()
	{
		using Session s = InLevel();
		var crate = SessionPlay.Find<MnSceneGeoShowProperty>("Crate");
		var sign = SessionPlay.Find<MnSceneGeoShowProperty>("Sign");
		Assert.Equal(2, crate.InHideObjRangeN);
		Assert.Equal(0, sign.InHideObjRangeN);
		s.Run("wait 0.2");
		Assert.False(crate.gameObject.activeSelf);
		Assert.False(sign.gameObject.activeSelf);

		WalkTo(s, 14, -3);
		s.Run("wait 0.2");
		Assert.True(crate.gameObject.activeSelf);
		Assert.True(sign.gameObject.activeSelf);
		WalkTo(s, 12, -6);
		// In range 1 the crate, with range number 2, hides while the sign, with number 0, stays;
		// back in range 0 the crate shows again.
		Assert.Equal(1, MnSceneProperty.SceneNode.UserCharacterInHideObjRangeN);
		s.Run("wait 0.2");
		Assert.False(crate.gameObject.activeSelf);
		Assert.True(sign.gameObject.activeSelf);
		WalkTo(s, 14, -2);
		Assert.Equal(0, MnSceneProperty.SceneNode.UserCharacterInHideObjRangeN);
		s.Run("wait 0.2");
		Assert.True(crate.gameObject.activeSelf);
	}

	[Fact]
	public void MarkersShowTheirDistanceTheNearestIsFoundAndTheArrowPointsAtItsTarget()
	{
		using Session s = InLevel();
		s.Run("wait 0.1");
		Assert.Contains("GoalMarkerDistance: 10m", s.Show());
		Assert.Equal("GoalMarker", MnUserControl.UserConNode.GetBiaoJiTarget().name);
		var goal = SessionPlay.Find<MnBiaoJiEffectProperty>("GoalMarker");
		// Hiding the goal marker's parent makes the annex marker the nearest one, so inactive
		// markers are skipped.
		goal.transform.parent.gameObject.SetActive(false);
		Assert.Equal("AnnexMarker", MnUserControl.UserConNode.GetBiaoJiTarget().name);
		goal.transform.parent.gameObject.SetActive(true);
		Assert.Equal(10f, Vector3.Distance(goal.BiaoJiDisTran.position, MnEyeRaycast.EyeRaycastNode.transform.position), 2);

		WalkTo(s, 14, 0);
		Assert.Equal("AnnexMarker", MnUserControl.UserConNode.GetBiaoJiTarget().name);
		var arrow = SessionPlay.Find<MnLookController>("Arrow");
		Vector3 toTarget = (arrow.Target.position - arrow.transform.position).normalized;
		Assert.True(Vector3.Angle(arrow.transform.forward, toTarget) < 1f);
		// The arrow's label is the distance to its target cut down to whole metres, with an m
		// suffix.
		Assert.Equal((int)Vector3.Distance(arrow.Target.position, Player.position) + "m", arrow.DiaText.text);
		arrow.Target = null;
		s.Run("wait 0.1");
		Assert.False(arrow.gameObject.activeSelf);
	}

	[Fact]
	public void LookingAtTheStatueStartsTheTimerWhoseEndPlaysTheEffectAndThrowsAtTheWallAndTheDummy()
	{
		using Session s = InLevel();
		s.LookAt(new Vector3(-10, 1.6f, 0));
		// Walks backward 9 m, away from the point at x = -10, before the statue is looked at.
		s.Run(SessionPlay.Inv("press S {0}", 9 / 3.5f), "wait 0.1");
		var statue = SessionPlay.Find<MnPlayAnimation>("Statue");
		var timer = SessionPlay.Find<MnTickProperty>("Timer");
		s.LookAt(new Vector3(24, 1, 0));
		Assert.Equal(1, statue.Ani.GetInteger("AniState"));
		s.Run("wait 1.5");
		var bar = SessionPlay.Find<MnUI_TickState>("TimerBar");
		// The bar is about half full at 1.5 s, and by 2.9 s the timer has ended: a spark, the door
		// sound and the bar hidden.
		Assert.InRange(bar.TickLine.fillAmount, 0.45f, 0.6f);
		s.Run("wait 1.4");
		Assert.Contains(Engine.Objects, o => o.name == "Spark(Clone)");
		Assert.Contains(SessionPlay.All<AudioSource>(), a => a.clip != null && a.clip.name == "Door");
		Assert.False(bar.gameObject.activeSelf);
		MnEffectTrailAni trail = SessionPlay.All<MnEffectTrailAni>().First();
		s.Run("wait 0.3");
		Assert.Equal(12, Engine.Objects.First(o => o.name == "NodeTrail").GetComponent<MeshFilter>().mesh.vertices.Length);

		s.Run("wait 1");
		Assert.True(trail == null);
		// When the trail ends it is destroyed, a spark lands on the wall at (27.9, 1.5, 0), and
		// the dummy's AniState becomes 2.
		Assert.Contains(Engine.Objects, o => o.name == "Spark(Clone)" && Vector3.Distance(o.transform.position, new Vector3(27.9f, 1.5f, 0)) < 0.01f);
		Assert.Equal(2, SessionPlay.Find<MnPlayAnimation>("Dummy").Ani.GetInteger("AniState"));
		Assert.False(timer.enabled && timer.TickTime > 0);

		s.LookAt(new Vector3(9, 1.6f, 10));
		Assert.Equal(0, statue.Ani.GetInteger("AniState"));
	}

	[Fact]
	public void TheCompanionWaitsToSeeThePlayerWalksWaitsAndFightsTheAmbushThatHurtsIt()
	{
		using var s = new Session();
		s.Run("wait 0.5");
		// The weapon equipped before entering the map is still the shotgun afterwards, while the
		// companion holds W30.
		MnUserControl.UserConNode.EquipWeapon("W20");
		s.EnterMap("S01_01");
		var npc = SessionPlay.Find<MnNpcProperty>("Npc");
		var actions = npc.GetComponent<MnNpcActionProperty>();
		Assert.Equal("W30", npc.GetComponent<MnCharacterProperty>().IsWeaponNode.NodeState.TypeID);
		Assert.Contains("label UI_WeaponInfo/Name: Shotgun", s.Show());
		Assert.Equal("See", actions.IsActionID);
		// When the player reaches (19.2, 2), the companion goes from See to MoveTo. It reaches
		// (24, 0, -2) within 4 s, waits in Tick for about 2.5 s, and then has no action left.
		WalkTo(s, 19.2f, 2);
		Assert.Equal("MoveTo", actions.IsActionID);
		s.Run("wait 4");
		Assert.True(Vector3.Distance(npc.transform.position, new Vector3(24, 0, -2)) <= 0.5f);
		Assert.Equal("Tick", actions.IsActionID);
		s.Run("wait 2.5");
		Assert.Equal(string.Empty, actions.IsActionID);
		Assert.True(npc.UiState.gameObject.activeSelf);
		MnMonsterProperty ambush = SessionPlay.All<MnMonsterProperty>().Single(m => m.RootNode.name == "AmbushPoint");
		Assert.Contains(npc.transform, ambush.RootNode.EnemyTranList);

		var ai = npc.GetComponent<MnCharacterAI_Npc>();
		bool fought = false;
		// Samples up to 100 steps of 0.1 s until the ambush monster dies; fought turns true if any
		// step finds the companion in Fight against it.
		for (int i = 0; i < 100 && ambush.NodeState.Hp > 0; i++)
		{
			s.Run("wait 0.1");
			fought |= ai.State == MnCharacterAI_Npc.AIState.Fight && ai.Target == ambush.transform;
		}
		Assert.True(fought);
		Assert.True(ambush.NodeState.Hp <= 0);
	}

	[Fact]
	public void TheCompanionTakesMonsterBlowsOnItsHpBarAndDiesAtZero()
	{
		using Session s = InLevel();
		var npc = SessionPlay.Find<MnNpcProperty>("Npc");
		MnMonsterProperty monster = SessionPlay.All<MnMonsterProperty>().Single();
		Assert.Contains(npc.transform, monster.RootNode.EnemyTranList);
		MnSceneProperty.SceneNode.CreateDemage(monster.transform, npc.transform, 1);
		// A blow of 10 takes the companion from 100 to 90 and its bar to 0.9; from 5 HP a blow
		// leaves exactly 0 and deactivates it.
		Assert.Equal(90, npc.NodeState.Hp);
		Assert.Equal(0.9f, npc.UiState.UiHpObj.fillAmount, 3);
		npc.NodeState.Hp = 5;
		MnSceneProperty.SceneNode.CreateDemage(monster.transform, npc.transform, 1);
		Assert.Equal(0, npc.NodeState.Hp);
		Assert.False(npc.gameObject.activeSelf);
	}

	/// <summary>The monster point of a site.</summary>
	static MnPointCreateMonsterProperty SitePoint(Transform site) =>
		site.GetComponent<MnSiteProperty>().MonsterPoint.GetChild(0).GetComponent<MnPointCreateMonsterProperty>();

	[Fact]
	public void LeavingTheCentreSiteLoadsTheSitesAroundTheNewCentreAndDropsTheOthers()
	{
		using Session s = InLevel();
		var loader = SessionPlay.All<MnSiteManageRandomLoad>().Single();
		Transform oldCentre = loader.SiteList[0], north = loader.SiteList[1], east = loader.SiteList[2];
		Assert.All(loader.SiteList, site => Assert.True(site.position.z - loader.SiteSize / 2 > 12));
		WalkTo(s, 0, 50);
		Assert.Same(oldCentre, loader.SiteList[0]);
		Transform centreMonster = SitePoint(oldCentre).IsCharacter;
		Assert.Same(oldCentre, centreMonster.parent);
		var monster = centreMonster.GetComponent<MnMonsterProperty>();
		s.LookAt(centreMonster.position + new Vector3(0, 1, 0));
		s.Run("press K 0.1", "wait 3");
		WalkTo(s, 3, 47);
		int hp = monster.NodeState.Hp;
		// After being shot and given 3 s, the centre site's monster is more than 3 m from (5, 0,
		// 55) and can still be hit.
		Assert.True(Vector3.Distance(centreMonster.position, new Vector3(5, 0, 55)) > 3);
		s.LookAt(centreMonster.position + new Vector3(0, 1, 0));
		s.Run("press K 0.1");
		Assert.True(monster.NodeState.Hp < hp);

		// Crossing to z = 57.5 makes the north site the centre. New sites stand 20 m from it at
		// (0, 0, 90), (20, 0, 70) and (-20, 0, 70). The old centre moves to slot 3, the loader
		// moves to (0, 0, 70), and the old east site is destroyed after a frame.
		WalkTo(s, 0, 57.5f);
		Assert.Same(north, loader.SiteList[0]);
		Assert.Same(oldCentre, loader.SiteList[3]);
		Assert.Equal(new Vector3(0, 0, 90), loader.SiteList[1].position);
		Assert.Equal(new Vector3(20, 0, 70), loader.SiteList[2].position);
		Assert.Equal(new Vector3(-20, 0, 70), loader.SiteList[4].position);
		Assert.Equal(new Vector3(0, 0, 70), loader.transform.position);
		s.Run("wait 0.1");
		Assert.True(east == null);

		s.Run("wait 1.5");
		// Within 1.5 s, the point of the new north site has spawned its monster.
		Assert.NotNull(SitePoint(loader.SiteList[1]).IsCharacter);
	}

	[Fact]
	public void TheHpLineSweepsTheBackgroundIsSetAndTheTextPanelReadsItsFile()
	{
		using Session s = InLevel();
		var line = SessionPlay.All<MnHpLineEffect>().Single();
		var seen = new System.Collections.Generic.List<float>();
		for (int i = 0; i < 42; i++)
		{
			s.Run("wait 0.1");
			seen.Add(line.UiMask.clipOffset.x);
		}
		// Over 4.2 s about half the samples sit at -80, the peak lies between 70 and 80, and some
		// samples fall in between, so the mask sweeps across and then rests.
		Assert.InRange(seen.Count(x => x == -80f), 18, 22);
		Assert.InRange(seen.Max(), 70f, 80f);
		Assert.Contains(seen, x => x > -40f && x < 40f);
		Color bg = new Color(0.02f, 0.02f, 0.06f, 1f);
		Assert.Equal(bg, MnEyeRaycast.EyeRaycastNode.CameraLNode.backgroundColor);
		Assert.Equal(bg, MnEyeRaycast.EyeRaycastNode.CameraRNode.backgroundColor);
		Assert.Equal("Welcome to the base.Keep the light on.", SessionPlay.Find<UILabel>("Text").text);
	}
}
