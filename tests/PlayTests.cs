/*
 * Drives map S01_01 through a Session using scripted key, axis and wait commands. It then reads
 * the game's static singleton nodes to check walking, turning, pitch, firing, bullet marks and
 * reloading. Each test builds its own Session and enters the map first, and disposing the Session
 * fails the test if the engine logged errors. All tests share those singletons, so they rely on
 * the assembly-wide setting that keeps tests from running in parallel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 2 to 4: move and look, shoot, reload, in scene S01.</summary>
public class PlayTests
{
	/// <summary>
	/// Read fresh on each use, so it follows whatever character the control singleton holds at that
	/// moment.
	/// </summary>
	static Transform Player => MnUserControl.UserConNode.transform;

	static MnMonsterProperty WaitForMonster(Session s)
	{
		// Gives the map time to spawn its monster; Single then throws unless exactly one active
		// monster exists.
		s.Run("wait 1.5");
		return SessionPlay.All<MnMonsterProperty>().Single();
	}

	static void AssertYaw(float expected)
	{
		// Folds the difference into -180..180 so that wrapped angles compare as near: yaw 359.5
		// against 0 gives ((359.5-0)%360+540)%360-180 = -0.5. The +540 keeps the C# remainder
		// positive when the yaw is below the expected value.
		float d = ((Player.eulerAngles.y - expected) % 360 + 540) % 360 - 180;
		Assert.InRange(d, -1f, 1f);
	}

	/// <summary>
	/// Aim points above the monster's root: 1.65 up for the head and 1.0 up for the body, which the
	/// shot test expects to do different damage.
	/// </summary>
	static Vector3 Head(MnMonsterProperty m) => m.transform.position + new Vector3(0, 1.65f, 0);
	static Vector3 Body(MnMonsterProperty m) => m.transform.position + new Vector3(0, 1.0f, 0);

	[Fact]
	public void MoveAndLookFollowTheKeysAndMouseUntilAPanelLocksMovement()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		var released = new GameObject("UpReleased");
		// Hooks a call onto the up key's release event that deactivates the marker object, so
		// activeSelf turning false shows the event fired once W was let go.
		MnUserControl.UserConNode.GetComponent<MnControlProperty>().UUpEvent.AddPersistentCall(released, "SetActive", false);
		s.Run("press W 1");
		// One second of W walks about 3.5 units along +z from the spawn point.
		Assert.InRange(Player.position.z, 3.3f, 3.7f);
		Assert.False(released.activeSelf);
		// The Mouse X axis turns 15 degrees per unit, the same scale LookAt uses, so 6 units face
		// +x (yaw 90) and W then walks along x.
		s.Run("axis Mouse X 6", "press W 1");
		AssertYaw(90);
		Assert.InRange(Player.position.x, 3.3f, 3.7f);
		// Positive Mouse Y lowers the pitch by 15 degrees per unit. Ten units would give -150, so
		// the asserted -60 shows the pitch is held at that limit, and the neck reads it as 300,
		// which is -60 wrapped into 0..360.
		s.Run("axis Mouse Y 10", "wait 0.1");
		Assert.Equal(-60f, MnInputManager.MnInputNode.LookEulerAngles.x);
		Assert.InRange(MnUserControl.UserConNode.UserCharacterNode.NeckTran.eulerAngles.x, 299f, 301f);

		Vector3 before = Player.position;
		// L opens a panel that pauses the game; W is then ignored, so the position must stay
		// exactly equal.
		s.Run("press L", "wait 0.5", "press W 1");
		Assert.Equal(MnGameManager.MnGameState.Pause, MnGameManager.GameNode.State);
		Assert.Equal(before, Player.position);
	}

	[Fact]
	public void SidewaysKeysTurnInMjAndStrafeInCsWhereQeAndTheArrowsTurn()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		// With the default control type A turns rather than strafes: one second turns 90 degrees
		// left to yaw 270, while x stays put.
		s.Run("press A 1", "wait 0.1");
		AssertYaw(270);
		Assert.InRange(Player.position.x, -0.01f, 0.01f);

		// Under CS, A and D strafe and turning comes from E and the arrow keys.
		MnInputManager.MnInputNode.ContorlType = MnInputManager.MnContorlType.CS;
		// Facing yaw 270 (toward -x), D strafes to the player's right, which is +z.
		s.Run("press D 1", "wait 0.1");
		AssertYaw(270);
		Assert.InRange(Player.position.z, 3.3f, 3.7f);
		// E turns 90 degrees right back to 0, and LeftArrow turns 90 degrees left again.
		s.Run("press E 1", "wait 0.1");
		AssertYaw(0);
		s.Run("press LeftArrow 1", "wait 0.1");
		AssertYaw(270);

		Vector3 from = Player.position;
		// W stays held through the half-second turn and the half-second wait, about one second of
		// walking. The turn bends the path by roughly 45 degrees, yet the straight-line distance
		// still falls in the one-second walking range.
		Input.SetHeld("W", true);
		s.Run("press LeftArrow 0.5", "wait 0.5");
		Input.SetHeld("W", false);
		s.Run("wait 0.1");
		Assert.InRange(Vector3.Distance(from, Player.position), 3.2f, 3.8f);
	}

	[Fact]
	public void ShotsTakeRoundsAndHitWhereTheEyeLooksHeadHarderThanBody()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		MnMonsterProperty monster = WaitForMonster(s);
		// A fresh monster starts with 60 Hp.
		Assert.Equal(60, monster.NodeState.Hp);

		s.LookAt(Body(monster));
		s.Run("press K 0.2");
		// One body shot takes 20 Hp and one round: the clip drops from 12 to 11, and the HUD label
		// shows the new count.
		Assert.Equal(40, monster.NodeState.Hp);
		Assert.Equal(11, SessionPlay.Weapon.AmmoOnceCount);
		Assert.Equal("11", SessionPlay.Find<UILabel>("Clip").text);

		s.Run("wait 0.3");
		s.LookAt(Head(monster));
		s.Run("press K 0.2");
		// A head shot then takes all 40 remaining Hp, more than the body shot's 20.
		Assert.Equal(0, monster.NodeState.Hp);

		// Hits on the monster leave no bullet marks, so the mark mesh still has no vertices.
		int marks = MnSceneProperty.SceneNode.AmmoEffectNode.GetComponent<MeshFilter>().mesh.vertices.Length;
		Assert.Equal(0, marks);
		s.Run("wait 0.5");
		s.LookAt(new Vector3(8, 1.5f, 0));
		s.Run("press K 0.2");
		// One hit away from the monster adds a single mark, which is 4 vertices in the mark mesh.
		Assert.Equal(4, MnSceneProperty.SceneNode.AmmoEffectNode.GetComponent<MeshFilter>().mesh.vertices.Length);
	}

	[Fact]
	public void NothingInSightFiresIntoTheAirAndAnEmptyClipClicks()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		s.Run("axis Mouse Y 5", "wait 0.2", "press K 0.2");
		Assert.Null(MnEyeRaycast.EyeRaycastNode.TargetHit.collider);
		Assert.Equal(11, SessionPlay.Weapon.AmmoOnceCount);
		Assert.Empty(MnSceneProperty.SceneNode.AmmoEffectNode.GetComponent<MeshFilter>().mesh.vertices);

		SessionPlay.Weapon.AmmoOnceCount = 0;
		SessionPlay.Weapon.AmmoAllCount = 0;
		s.Run("wait 0.5", "press K 0.2");
		Assert.Contains(SessionPlay.All<AudioSource>(), a => a.clip != null && a.clip.name == "W30_NoAmmo");
		Assert.Equal(0, SessionPlay.Weapon.AmmoOnceCount);
	}

	[Fact]
	public void PelletsSpreadAndPassThroughOneTarget()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		// Keeps the MeshFilter so that later reads of marks.mesh see every mark added since.
		MnMeshCount(out MeshFilter marks);
		s.Run("wait 1");
		// Swaps in W20, which fires several pellets per shot.
		MnUserControl.UserConNode.EquipWeapon("W20");
		s.Run("wait 1");
		s.LookAt(new Vector3(0, 1.5f, 12));
		s.Run("press K 0.2");
		Vector3[] v = marks.mesh.vertices;
		// One W20 shot leaves 20 vertices, five marks of 4 each. Comparing the first vertex of
		// each mark shows they landed at different points.
		Assert.Equal(20, v.Length);
		Assert.True(Enumerable.Range(0, 5).Select(i => v[i * 4]).Distinct().Count() > 1);

		MnMonsterProperty monster = SessionPlay.All<MnMonsterProperty>().Single();
		s.Run("wait 1");
		s.LookAt(Head(monster));
		s.Run("press K 0.2");
		Assert.True(monster.NodeState.Hp < 60);
		// The head shot both hurts the monster and adds marks beyond the first 20, so at least one
		// pellet continues past it.
		Assert.True(marks.mesh.vertices.Length > 20, "a pellet goes on through the monster to the wall behind it");
	}

	/// <summary>
	/// Hands back the bullet-mark mesh filter through an out parameter.
	/// </summary>
	static void MnMeshCount(out MeshFilter marks) => marks = MnSceneProperty.SceneNode.AmmoEffectNode.GetComponent<MeshFilter>();

	[Fact]
	public void ReloadFillsTheClipFromTheReserveAfterReloadTime()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		// Holding K for a second fires repeatedly, leaving 7 to 9 of the 12 rounds.
		s.Run("press K 1");
		int clip = SessionPlay.Weapon.AmmoOnceCount;
		Assert.InRange(clip, 7, 9);
		// After J the clip is unchanged at one second and full by 1.7 seconds, so the reload
		// finishes between those two times.
		s.Run("press J", "wait 1");
		Assert.Equal(clip, SessionPlay.Weapon.AmmoOnceCount);
		s.Run("wait 0.7");
		Assert.Equal(12, SessionPlay.Weapon.AmmoOnceCount);
		// The reserve pays only for the rounds moved: with a clip of 8, 4 rounds move and 90
		// becomes 86.
		Assert.Equal(90 - (12 - clip), SessionPlay.Weapon.AmmoAllCount);
		Assert.Equal((90 - (12 - clip)).ToString(), SessionPlay.Find<UILabel>("Reserve").text);

		// Reloading a full clip does nothing and leaves the weapon idle.
		s.Run("press J", "wait 0.1");
		Assert.Equal(MnWeaponProperty.WeaponState.Idel, MnUserControl.UserConNode.UserCharacterNode.IsWeaponNode.State);

		// Unequipped mid-reload, as the map board does: idle, no weapon, no attack; equipping brings it back.
		MnCharacterProperty c = MnUserControl.UserConNode.UserCharacterNode;
		// Fires, then starts a reload, so the character is in its Reload animation when the weapon
		// is taken away.
		s.Run("press K 0.2", "press J");
		Assert.Equal(MnCharacterProperty.AniStateType.Reload, c.AniState);
		MnUserControl.UserConNode.UnloadWeapon();
		s.Run("wait 0.2");
		Assert.Equal(MnCharacterProperty.AniStateType.Idel, c.AniState);
		Assert.True(ReferenceEquals(c.IsWeaponNode, null));
		// An attack call with no weapon must leave the state idle.
		c.OnAniAttack();
		Assert.Equal(MnCharacterProperty.AniStateType.Idel, c.AniState);
		// Equipping with no id brings back W30, the weapon held before.
		MnUserControl.UserConNode.EquipWeapon();
		s.Run("wait 0.1");
		Assert.Equal("W30", SessionPlay.Weapon.TypeID);
	}

	[Fact]
	public void ReserveArithmeticShortReserveEmptyReserveInfiniteAndAutoReload()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		MnWeaponNode w = SessionPlay.Weapon;
		// A clip of 9 needs 3 more rounds but only 2 are in reserve, so the clip reaches 11 and
		// the reserve 0.
		w.AmmoOnceCount = 9;
		w.AmmoAllCount = 2;
		s.Run("press J", "wait 2");
		Assert.Equal(11, w.AmmoOnceCount);
		Assert.Equal(0, w.AmmoAllCount);

		// With the reserve empty, a reload adds nothing.
		s.Run("press J", "wait 2");
		Assert.Equal(11, w.AmmoOnceCount);

		// With infinite ammo an empty clip refills to 12 on its own, without J, and the reserve of
		// 5 is left untouched.
		w.AmmoInfinite = true;
		w.AmmoAllCount = 5;
		w.AmmoOnceCount = 0;
		s.Run("wait 2");
		Assert.Equal(12, w.AmmoOnceCount);
		Assert.Equal(5, w.AmmoAllCount);
	}
}
