/*
 * Tests props the player takes in map S01_01, either by looking at them and pressing K or by
 * calling OnProp directly: first aid, ammo, weapon crates, record items and batteries. Also tests
 * the head light, whose battery drains over time. Effects are read from the user state, from the
 * held weapon through SessionPlay.Weapon, and from the HUD text dump.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7 and 18: pickups, and the head light's battery.</summary>
public class PickupTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;
	static Transform Player => MnUserControl.UserConNode.transform;

	/// <summary>
	/// Finds a prop by the name of the spawn point it is parented to, or returns null when that
	/// point holds none.
	/// </summary>
	static MnPropProperty PropAt(string pointName) =>
		SessionPlay.All<MnPropProperty>().FirstOrDefault(p => p.transform.parent != null && p.transform.parent.name == pointName);

	[Fact]
	public void LookingAtANearPropShowsItsHintAndOkTakesItThenThePointMakesAnother()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		s.Run("wait 1");
		MnPropProperty heal = PropAt("HpPoint");
		Assert.NotNull(heal);
		UserState.UserCharacter.Hp = 50;

		s.Run("axis Mouse X 9", "press W 0.8");
		s.LookAt(heal.transform.position + new Vector3(0, 0.5f, 0));
		s.Run("wait 0.5");
		Assert.Contains("label UI_HintText/Text: First aid kit", s.Show());
		Assert.Equal("PropLookEnterSizeAni", heal.PropAni.m_LastClip);

		s.LookAt(Player.position + new Vector3(0, 1.6f, 3));
		Assert.Equal("PropLookOutSizeAni", heal.PropAni.m_LastClip);
		s.Run("press S 0.6", "wait 1.5");
		Assert.DoesNotContain("UI_HintText", s.Show());

		s.Run("press W 0.6");
		s.LookAt(heal.transform.position + new Vector3(0, 0.5f, 0));
		s.Run("press K 0.2");
		// The kit adds 30 HP to the 50 set above, and it is destroyed when taken.
		Assert.Equal(80, UserState.UserCharacter.Hp);
		Assert.Contains("label UI_WeaponInfo/Hp: 80/100", s.Show());
		Assert.True(heal == null);

		s.Run("axis Mouse X -12", "press W 1", "wait 1.5");
		Assert.NotNull(PropAt("HpPoint"));
	}
}

public class PickupRuleTests
{
	static MnUserNode UserState => MnGameData.DataNode.UserState;
	static Transform Player => MnUserControl.UserConNode.transform;

	/// <summary>A prop made by the scene's own CreateProp on a spot relative to the player, given a frame to start.</summary>
	static MnPropProperty Prop(Session s, string id, float x, float z)
	{
		var spot = new GameObject("Spot");
		// Offsets are added in world x and z to the player's position, not along the way the
		// player faces.
		spot.transform.position = Player.position + new Vector3(x, 0, z);
		var prop = MnSceneProperty.SceneNode.CreateProp(id, spot.transform).GetComponent<MnPropProperty>();
		s.Run("wait 0.1");
		return prop;
	}

	[Fact]
	public void AmmoFillsTheReserveToItsCapAndTellsTheAmountReallyGained()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		SessionPlay.Weapon.AmmoAllCount = 70;
		Prop(s, "P102", 0, 1.5f).OnProp();
		s.Run("wait 0.1");
		// Ammo taken at 70 would add 30 but stops at the cap of 90, and the message gives the 20
		// actually gained.
		Assert.Equal(90, SessionPlay.Weapon.AmmoAllCount);
		Assert.Contains("Ammo X 20", s.Show());
		s.Run("wait 6");
		Assert.DoesNotContain("Ammo X", s.Show());
		// IsOnProp stays set after a take and is cleared by hand, so that the next OnProp call is
		// handled.
		MnUserControl.UserConNode.IsOnProp = false;

		Prop(s, "P102", 0, 1.5f).OnProp();
		s.Run("wait 0.1");
		Assert.Equal(90, SessionPlay.Weapon.AmmoAllCount);
		Assert.DoesNotContain("Ammo X", s.Show());
	}

	[Fact]
	public void ACrateSwapsTheHeldWeaponForItsOwnAndDropsTheOldOneAsACrate()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		Prop(s, "PW20", 0, 1.5f).OnProp();
		Assert.Equal("6", SessionPlay.Find<UILabel>("Clip").text);
		s.Run("wait 0.2");
		Assert.Equal("W20", SessionPlay.Weapon.TypeID);
		string screen = s.Show();
		Assert.Contains("label UI_WeaponInfo/Name: Shotgun", screen);
		Assert.Contains("label UI_WeaponInfo/Clip: 6", screen);
		Assert.Contains("label UI_WeaponInfo/Reserve: 40", screen);
		MnPropProperty dropped = SessionPlay.All<MnPropProperty>().Single(p => p.NodeState.TypeID == "PW30");
		// The dropped crate is PW30, for the weapon held before, placed at the player's position.
		Assert.Equal(Player.position, dropped.transform.position);
		Assert.DoesNotContain(SessionPlay.All<MnPropProperty>(), p => p.NodeState.TypeID == "PW20");
	}

	[Fact]
	public void APropOutOfReachOrBehindIsNotTakenAndHoldingOkTakesOnlyOne()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		SessionPlay.Weapon.AmmoAllCount = 0;
		MnPropProperty far = Prop(s, "P102", 0, 4f);
		far.OnProp();
		MnPropProperty behind = Prop(s, "P102", 0, -1.5f);
		behind.OnProp();
		// A prop 4 m ahead is out of reach and one 1.5 m behind is not taken; both props remain.
		Assert.Equal(0, SessionPlay.Weapon.AmmoAllCount);
		Assert.False(far == null || behind == null);

		MnPropProperty record = Prop(s, "P201", 0.5f, 1.5f);
		record.OnProp();
		s.Run("wait 0.1");
		Assert.True(record == null, "a record item is taken");
		MnUserControl.UserConNode.IsOnProp = false;

		Prop(s, "P102", 0, 1.2f);
		Prop(s, "P102", 0, 1.2f);
		s.LookAt(Player.position + new Vector3(0, 0.5f, 1.2f));
		// Two props on one spot and K held for 1 s give a single take: 30 from a reserve of 0.
		s.Run("press K 1");
		Assert.Equal(30, SessionPlay.Weapon.AmmoAllCount);
	}

	[Fact]
	public void BatteryFlickersAwayFifteenAboveThirtyPickupsRestoreItAndTheLightRangeFollows()
	{
		using var s = new Session();
		s.EnterMap("S01_01");
		Light light = MnUserControl.UserConNode.HeadLight.GetComponent<Light>();
		Assert.Equal(100, UserState.Battery);
		s.Run("wait 20.1");
		Assert.Equal(85, UserState.Battery);
		Assert.Equal(18f, light.range);
		Assert.Equal("HeadLightAnimation", MnUserControl.UserConNode.HeadLight.GetComponent<Animation>().m_LastClip);

		MnUserControl.UserConNode.SetHeadLight(40);
		s.Run("wait 20.1");
		Assert.Equal(25, UserState.Battery);
		// Range follows 18 × Battery / 80, held at 18: 85 gives 18 and 25 gives 5.625.
		Assert.Equal(18f * 25 / 80, light.range, 3);
		s.Run("wait 20.1");
		// At 25, below thirty, the battery no longer drains.
		Assert.Equal(25, UserState.Battery);

		Prop(s, "P103", 0, 1.5f).OnProp();
		// Each battery adds 50: 25 goes to 75, then 75 goes to 100, where it stops.
		Assert.Equal(75, UserState.Battery);
		MnUserControl.UserConNode.IsOnProp = false;
		Prop(s, "P103", 0, 1.5f).OnProp();
		Assert.Equal(100, UserState.Battery);
		Assert.Equal(18f, light.range);
	}
}
