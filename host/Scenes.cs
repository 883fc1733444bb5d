/*
 * Builds the hub scene (Load) and the level scene (S01) as object trees in code. Each scene makes
 * a walled Level with a StartPos and an AmmoEffect node, then calls Player and Managers. It uses
 * their rigs to fill MnSceneProperty and to wire UnityEvents by method name through Call, and
 * Loading comes last to hang the loading screen off the player's eye. Managers must follow Player
 * because it reads the eye's cameras, and Pieces needs both rigs. S01 also reads
 * MnGameData.DataNode to choose the map's start task.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static Build;

/// <summary>
/// The scenes, built in code the way the scene files would hold them: scene Load (the hub, map
/// S00) and scene S01 (every S01_xx and S02_xx map).
/// </summary>
public static class Scenes
{
	/// <summary>What a scene's builder needs of the player it made.</summary>
	public sealed class PlayerRig
	{
		/// <summary>
		/// The player's root object; Pieces passes its transform as the target of the NPC's See
		/// step.
		/// </summary>
		public GameObject Root;
		public MnUserControl User;
		/// <summary>
		/// Holds the three eye cameras, which Managers hands to the camera manager; Loading also
		/// parents the loading screen under it.
		/// </summary>
		public MnEyeRaycast Eye;
	}

	/// <summary>What a scene's builder needs of the managers it made.</summary>
	public sealed class ManagerRig
	{
		/// <summary>
		/// Managers fills every field of this rig, and the scene builders then set scene data,
		/// tasks and novice steps through it.
		/// </summary>
		public MnGameManager Game;
		public MnSceneProperty Scene;
		public MnTaskManager Tasks;
		public MnNoviceManager Novice;
		public MnSoundManage Sound;
		public MnUIManager Ui;
		public MnCameraManager Cameras;
	}

	// 大厅场景：地图板、武器箱、新手引导
	public static void Load()
	{
		GameObject level = Obj("Level");
		Transform start = Obj("StartPos", level.transform).transform;
		// Reading Wall's numbers as centre x, centre z and the two extents, the four walls close a
		// 12 by 12 square: north and south at z ±6 are 12 long, and east and west at x ±6 are 12
		// deep.
		Wall("WallN", level.transform, 0, 6, 12, 0.2f);
		Wall("WallS", level.transform, 0, -6, 12, 0.2f);
		Wall("WallE", level.transform, 6, 0, 0.2f, 12);
		Wall("WallW", level.transform, -6, 0, 0.2f, 12);
		var ammoEffect = Obj("AmmoEffect", level.transform).AddComponent<MnAmmoEffectProperty>();

		GameObject board = Obj("MapBoard", level.transform, 0, 0, 2.2f);
		var maps = board.AddComponent<MnNpcMapsMain>();
		maps.UiRootTran = Obj("BoardUI", board.transform, 0, 1.6f, -0.1f).transform;
		GameObject boardButton = Obj("BoardButton", board.transform);
		// The clickable panel sits 1.6 up on the attack layer. IsButton with ButtonDis 3 makes the
		// board a button rather than a character target, and hitting it opens the maps UI.
		Box(boardButton, new Vector3(0, 1.6f, 0), new Vector3(1.6f, 1f, 0.1f), LayerAttack);
		var boardColl = boardButton.AddComponent<MnAttackCollProperty>();
		boardColl.IsButton = true;
		boardColl.IsCharacter = false;
		boardColl.ButtonDis = 3f;
		Call(boardColl.AttackEvent, maps, "OpenUiMaps");
		GameObject boardZone = Obj("BoardZone", level.transform, 0, 0, 1f);
		// The last Box argument is true here, as it is for every trigger zone in this file.
		// Leaving the zone closes the maps UI, so walking away from the board shuts the panel;
		// nothing is registered on entry.
		Box(boardZone, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), LayerIgnoreRaycast, null, true);
		var zone = boardZone.AddComponent<MnTriggerProperty>();
		// The event name "Player" is the same string that Player() passes to Box for the player's
		// collider.
		zone.TriggerEventList = new List<MnTriggerProperty.TriggerEvent> { new MnTriggerProperty.TriggerEvent { Name = "Player", EnterAction = new UnityEvent(), ExitAction = new UnityEvent() } };
		Call(zone.TriggerEventList[0].ExitAction, maps, "CloseUiMaps");

		GameObject crate = Obj("CratePoint", level.transform, 1.5f, 0, 1.5f);
		var cratePoint = crate.AddComponent<MnPointCreatePropProperty>();
		// A single crate of PW20 that renews after 0.5.
		cratePoint.ID = "PW20";
		cratePoint.RenewTime = 0.5f;
		cratePoint.CreateCount = 1;
		cratePoint.IsBehind = false;

		PlayerRig player = Player();
		// Player must exist before Managers, which takes the cameras from player.Eye. BG_Load is
		// the music hooked onto the scene's StartEvent.
		ManagerRig m = Managers(player, "BG_Load");
		m.Scene.StartPos = start;
		m.Scene.AmmoEffectNode = ammoEffect;

		// 新手引导：T10 询问是否引导，之后每一步显示提示并播放语音
		m.Novice.NoviceEventList = new List<MnNoviceManager.NoviceEvent>();
		// Steps are added in this order. For example, T30 gets the title ID NoviceT30 and the
		// sound Voice_T30, while T10 only opens UI_NextNovice.
		foreach (string id in new[] { "T10", "T30", "T51", "T61", "T62" })
		{
			var step = new MnNoviceManager.NoviceEvent { ID = id, EnterNovice = new UnityEvent(), EndNovice = new UnityEvent() };
			if (id == "T10")
			{
				Call(step.EnterNovice, m.Ui, "OpenUiInName", "UI_NextNovice");
			}
			else
			{
				Call(step.EnterNovice, m.Ui, "AddOutTitleID", "Novice" + id);
				Call(step.EnterNovice, m.Sound, "PlayCharacterSound", "Voice_" + id);
			}
			m.Novice.NoviceEventList.Add(step);
		}
		Loading(player);
	}

	// 关卡场景：怪物、道具、任务
	public static void S01()
	{
		GameObject level = Obj("Level");
		Transform start = Obj("StartPos", level.transform).transform;
		// The east side is split in two. E1 spans z -12 to -1.5 and E2 spans z 1.5 to 12 (centres
		// ±6.75, length 10.5), which leaves a gap 3 wide at z 0 that the Door in Pieces fills at x
		// 8.
		Wall("WallN", level.transform, 0, 12, 16, 0.2f);
		Wall("WallS", level.transform, 0, -12, 16, 0.2f);
		Wall("WallE1", level.transform, 8, -6.75f, 0.2f, 10.5f);
		Wall("WallE2", level.transform, 8, 6.75f, 0.2f, 10.5f);
		Wall("WallW", level.transform, -8, 0, 0.2f, 24);
		var ammoEffect = Obj("AmmoEffect", level.transform).AddComponent<MnAmmoEffectProperty>();

		GameObject points = Obj("MonsterPoints", level.transform);
		GameObject mp = Obj("MonsterPoint", points.transform, 0, 0, -6);
		var monsterPoint = mp.AddComponent<MnPointCreateMonsterProperty>();
		monsterPoint.ID = "M01";
		// Three M01 monsters start asleep; task K01's EnterTask calls OnKey on this point.
		monsterPoint.StartState = MnMonsterProperty.MonsterState.Sleep;
		monsterPoint.RenewTime = 1f;
		monsterPoint.RenewDistance = 4f;
		monsterPoint.CreateCount = 3;
		monsterPoint.DropPropID = "P102";
		monsterPoint.DropPropP = 50f;

		MnPointCreatePropProperty hp = PropPoint(level, "HpPoint", "P101", 3, -3);
		MnPointCreatePropProperty ammo = PropPoint(level, "AmmoPoint", "P102", -3, -3);
		MnPointCreatePropProperty battery = PropPoint(level, "BatteryPoint", "P103", 4, -8);
		MnPointCreatePropProperty record = PropPoint(level, "RecordPoint", "P201", -4, -8);
		MnPointCreatePropProperty key = PropPoint(level, "KeyPoint", "P104", 6, -10);
		// The key point starts off and is switched on by task C01's EnterTask.
		key.IsOn = false;

		GameObject goal = Obj("GoalZone", level.transform, 5, 0, 9);
		// The goal collider starts disabled. Task G01's EnterTask calls OpenTrigger on this zone,
		// whose TaskID is also G01.
		Box(goal, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), LayerIgnoreRaycast, null, true).enabled = false;
		var goalTrigger = goal.AddComponent<MnTriggerProperty>();
		goalTrigger.TaskID = "G01";

		PlayerRig player = Player();
		ManagerRig m = Managers(player, "BG_S01");
		// Pieces adds the annex, the NPC and the endless sites under this same Level, and it needs
		// both rigs to do so.
		Pieces(level, player, m);
		m.Scene.StartPos = start;
		m.Scene.MonsterPointsObj = points.transform;
		m.Scene.AmmoEffectNode = ammoEffect;

		// 地图的起始任务
		string map = MnGameData.DataNode != null ? MnGameData.DataNode.UserState.InMapID : string.Empty;
		if (MnGameData.DataNode != null && MnGameData.DataNode.MapDictionary.ContainsKey(map))
		{
			Call(m.Scene.StartEvent, m.Tasks, "GetNewTask", MnGameData.DataNode.MapDictionary[map].StartTask);
		}
		// The three task events are matched by ID. K01 wakes the monster point, G01 opens the goal
		// trigger and C01 turns on the key point; only C01's end clears the game.
		var kill = new MnTaskManager.TaskEvent { ID = "K01", EnterTask = new UnityEvent(), EndTask = new UnityEvent() };
		Call(kill.EnterTask, monsterPoint, "OnKey");
		var moveTo = new MnTaskManager.TaskEvent { ID = "G01", EnterTask = new UnityEvent(), EndTask = new UnityEvent() };
		Call(moveTo.EnterTask, goalTrigger, "OpenTrigger");
		var coll = new MnTaskManager.TaskEvent { ID = "C01", EnterTask = new UnityEvent(), EndTask = new UnityEvent() };
		Call(coll.EnterTask, key, "OnKey");
		Call(coll.EndTask, m.Game, "ClearanceGame");
		m.Tasks.TaskEventList = new List<MnTaskManager.TaskEvent> { kill, moveTo, coll };
		Loading(player);
	}

	// 关卡组件：门、电梯、隐藏范围、标记、朝向、注视检测、计时、特效、投掷物、同伴、无尽场地、血线、文本
	static void Pieces(GameObject level, PlayerRig player, ManagerRig m)
	{
		// The annex lies east of the main room. Its north and south walls span x 8 to 28 and its
		// east wall at x 28 spans z -10 to 10, so the main room's east wall at x 8 closes its west
		// side.
		GameObject annex = Obj("Annex", level.transform);
		Wall("AnnexN", annex.transform, 18, 10, 20, 0.2f);
		Wall("AnnexS", annex.transform, 18, -10, 20, 0.2f);
		GameObject annexEast = Wall("AnnexE", annex.transform, 28, 0, 0.2f, 20);

		// 门：玩家进入触发区开门，离开关门；同时开始注视检测
		GameObject doorObj = Obj("Door", annex.transform, 8, 0, 0);
		Box(doorObj, new Vector3(0, 1.5f, 0), new Vector3(0.1f, 3, 3), LayerWall, "WallColl");
		var door = doorObj.AddComponent<MnDoorProperty>();
		door.DoorAnimator = doorObj.AddComponent<Animator>();
		// Zone returns a trigger whose single Player event is at index 0. Its enter action opens
		// the door and, as registered further down, also starts the statue's look check.
		MnTriggerProperty doorZone = Zone(annex, "DoorZone", 8, 0, new Vector3(4, 3, 3));
		Call(doorZone.TriggerEventList[0].EnterAction, door, "DoorOpen");
		Call(doorZone.TriggerEventList[0].ExitAction, door, "DoorClose");

		// 电梯
		GameObject lift = Obj("Elevator", annex.transform, 12, 0, 6);
		var elevator = lift.AddComponent<MnElevatorProperty>();
		// The elevator zone is a child of the elevator, so (0, 0) is the elevator's own centre.
		MnTriggerProperty liftZone = Zone(lift, "ElevatorZone", 0, 0, new Vector3(2, 3, 2));
		Call(liftZone.TriggerEventList[0].EnterAction, elevator, "EnterElevator");
		Call(liftZone.TriggerEventList[0].ExitAction, elevator, "ExitElevator");

		// 隐藏范围和远处隐藏的物体
		m.Scene.HideObjRangeList = new List<MnHideObjRangeProperty> { HideRange(annex, 1, 12), HideRange(annex, 2, 20) };
		Obj("Crate", annex.transform, 20.5f, 1, -5).AddComponent<MnSceneGeoShowProperty>();
		Obj("Sign", annex.transform, 16, 0, -8).AddComponent<MnSceneGeoShowProperty>();

		// 距离标记
		m.Scene.BiaoJiList = new List<MnBiaoJiEffectProperty> { Marker(level, "GoalMarker", 5, 9), Marker(annex, "AnnexMarker", 20, 6) };

		// 朝向控制
		GameObject arrow = Obj("Arrow", annex.transform, 10, 2, 0);
		var look = arrow.AddComponent<MnLookController>();
		look.Target = m.Scene.BiaoJiList[1].transform;
		look.DiaText = Label(arrow.transform, "ArrowDistance");

		// 注视检测：看向雕像时播放动画并开始计时
		GameObject statue = Obj("Statue", annex.transform, 24, 0, 0);
		var statueAni = statue.AddComponent<MnPlayAnimation>();
		statueAni.Ani = statue.AddComponent<Animator>();
		var isLook = statue.AddComponent<MnIsLookProperty>();
		// Added to the door zone's enter action after DoorOpen, so both run on the same entry.
		Call(doorZone.TriggerEventList[0].EnterAction, isLook, "OnCheck");
		// Looking at the statue sets animation state 1, and looking away sets state 0.
		Call(isLook.LookEnterEvent, statueAni, "SetAniState", 1);
		Call(isLook.LookOutEvent, statueAni, "SetAniState", 0);

		// 计时：结束时播放特效并掷出两个投掷物
		GameObject timerObj = Obj("Timer", annex.transform, 16, 0, 0);
		var timer = timerObj.AddComponent<MnTickProperty>();
		// Tick is 3. When the timer's OnEvent fires, it plays the spark effect with the Door sound
		// and shows both throws.
		timer.Tick = 3f;
		GameObject bar = Obj("TimerBar", timerObj.transform, 0, 2.5f, 0);
		timer.UiTick = bar.AddComponent<MnUI_TickState>();
		timer.UiTick.TickLine = bar.AddComponent<UISprite>();
		// The progress bar starts hidden.
		bar.SetActive(false);
		// Looking at the statue starts the countdown, so the chain runs door zone, then look
		// check, then look, then timer, then the effect and the throws.
		Call(isLook.LookEnterEvent, timer, "StartTick");
		var spark = timerObj.AddComponent<MnPlayEffect>();
		spark.EffectName = "Spark";
		spark.SoundName = "Door";
		Call(timer.OnEvent, spark, "StartPlayEffect");

		GameObject dummy = Obj("Dummy", annex.transform, 22, 0, 4);
		// The dummy is an attack target that is not a character, and a hit on it sets animation
		// state 2.
		Box(dummy, new Vector3(0, 1, 0), new Vector3(0.6f, 2, 0.6f), LayerAttack, "AttackColl");
		var dummyColl = dummy.AddComponent<MnAttackCollProperty>();
		dummyColl.IsCharacter = false;
		var dummyAni = dummy.AddComponent<MnPlayAnimation>();
		dummyAni.Ani = dummy.AddComponent<Animator>();
		Call(dummyColl.AttackEvent, dummyAni, "SetAniState", 2);
		// Each throw starts hidden and is shown by the timer's OnEvent. ThrowAtWall is given the
		// east wall's BoxCollider as the collider it hits.
		Call(timer.OnEvent, Throw(annex, "ThrowAtWall", annexEast.GetComponent<BoxCollider>(), new Vector3(27.9f, 1.5f, 0), new Vector3(-1, 0, 0)), "SetActive", true);
		Call(timer.OnEvent, Throw(annex, "ThrowAtDummy", dummy.GetComponent<BoxCollider>(), new Vector3(21.7f, 1.5f, 4), new Vector3(-1, 0, 0)), "SetActive", true);

		// 同伴：看见玩家后走到路点，等待，然后伏击的怪物出现
		GameObject npcObj = Obj("Npc", annex.transform, 20, 0, 2);
		// A rotation of -90 degrees about y turns the NPC's forward from +z to -x.
		npcObj.transform.localEulerAngles = new Vector3(0, -90, 0);
		Box(npcObj, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), LayerPlayer);
		npcObj.AddComponent<NavMeshAgent>();
		var npcChar = npcObj.AddComponent<MnCharacterProperty>();
		npcChar.WeaponRootTran = Obj("WeaponRoot", npcObj.transform, 0.2f, 1.4f, 0.3f).transform;
		// Movement and the W30 weapon go on the character component, while health of 100/100 goes
		// on MnNpcProperty below; both carry type N01.
		npcChar.NodeState = new MnCharacterNode { TypeID = "N01", MoveSpeed = 2f, IsWeapon = new MnWeaponNode { TypeID = "W30", TypeName = "W30", Icon = "Icon_W30", Attack = 20, Accuracy = 90, AmmoAllCountMax = 90, AmmoOnceCountMax = 12, AttackSpeed = 4, ReloadTime = 1.5f, AmmoInfinite = false } };
		var ai = npcObj.AddComponent<MnCharacterAI_Npc>();
		var actions = npcObj.AddComponent<MnNpcActionProperty>();
		ai.NpcActionNode = actions;
		actions.IsActionID = "See";
		Transform waypoint = Obj("NpcWaypoint", annex.transform, 24, 0, -2).transform;
		// The chain is See (target: the player), then MoveTo (NpcWaypoint at 24, -2), then Tick
		// with a value of 2. Each step's OutEvent starts the next one by ID, and IsActionID picks
		// See first. The indexes 0, 1 and 2 used below rely on this order.
		actions.ActionList = new List<MnNpcActionProperty.ActionNode>
		{
			Action("See", MnNpcActionProperty.ActionType.See, player.Root.transform, 0),
			Action("MoveTo", MnNpcActionProperty.ActionType.MoveTo, waypoint, 0),
			Action("Tick", MnNpcActionProperty.ActionType.Tick, null, 2f),
		};
		Call(actions.ActionList[0].OutEvent, ai, "StartAction", "MoveTo");
		Call(actions.ActionList[1].OutEvent, ai, "StartAction", "Tick");
		var npc = npcObj.AddComponent<MnNpcProperty>();
		npc.NodeState = new MnCharacterNode { TypeID = "N01", HpMax = 100, Hp = 100 };
		GameObject npcBar = Obj("NpcHp", npcObj.transform, 0, 2.1f, 0);
		npc.UiState = npcBar.AddComponent<MnUI_MonsterState>();
		npc.UiState.UiHpObj = Sprite(npcBar.transform, "NpcHpBar");
		// On death, the NPC calls CloseNpc on itself.
		Call(npc.DieEvent, npc, "CloseNpc");
		// CharacterList holds only the NPC, not the player.
		m.Scene.CharacterList = new List<MnCharacterProperty> { npcChar };
		GameObject ambush = Obj("AmbushPoint", annex.transform, 26, 0, 6);
		ambush.transform.localEulerAngles = new Vector3(0, 180, 0);
		var ambushPoint = ambush.AddComponent<MnPointCreateMonsterProperty>();
		ambushPoint.ID = "M01";
		// Idel is the state name as declared. The point makes one M01, renews after 0.5 and is
		// turned 180 degrees to face -z. The end of the Tick step switches it on and also opens
		// the NPC's UI.
		ambushPoint.StartState = MnMonsterProperty.MonsterState.Idel;
		ambushPoint.CreateCount = 1;
		ambushPoint.RenewTime = 0.5f;
		ambushPoint.IsBehind = false;
		Call(actions.ActionList[2].OutEvent, ambushPoint, "OnKey");
		Call(actions.ActionList[2].OutEvent, npc, "OpenUi");

		// 无尽场地：中心场地上的触发区，离开时加载新的一圈场地；各场地都在关卡和附楼之外
		GameObject siteRoot = Obj("SiteRoot", level.transform, 0, 0, 50);
		// size is both the spacing of the five sites and the loader's SiteSize: a centre site plus
		// neighbours 20 away to the north, east, south and west.
		const float size = 20f;
		Vector3[] offsets = { Vector3.zero, new Vector3(0, 0, size), new Vector3(size, 0, 0), new Vector3(0, 0, -size), new Vector3(-size, 0, 0) };
		var sites = new List<Transform>();
		foreach (Vector3 o in offsets)
		{
			// Each site is instantiated at SiteRoot's world position plus its offset (the north
			// site 20 beyond SiteRoot in z) and is then parented under SiteRoot.
			var site = (GameObject)Object.Instantiate(Prefabs.Site, siteRoot.transform.position + o, Quaternion.identity);
			site.transform.SetParent(siteRoot.transform);
			sites.Add(site.transform);
		}
		GameObject siteZone = Obj("SiteZone", siteRoot.transform);
		// The zone is two thirds of a site on each side, about 13.3 by 13.3, centred on the middle
		// site. The player leaving it asks the loader for new sites, and a monster entering it is
		// reported to the loader.
		Box(siteZone, new Vector3(0, 1.5f, 0), new Vector3(size * 2 / 3, 3, size * 2 / 3), LayerIgnoreRaycast, null, true);
		var siteTrigger = siteZone.AddComponent<MnTriggerProperty>();
		var loader = siteZone.AddComponent<MnSiteManageRandomLoad>();
		loader.SiteList = sites;
		loader.SiteSize = size;
		// Index 0 is the Player event and index 1 the Monster event; the two Call lines below
		// depend on this order.
		siteTrigger.TriggerEventList = new List<MnTriggerProperty.TriggerEvent>
		{
			new MnTriggerProperty.TriggerEvent { Name = "Player", EnterAction = new UnityEvent(), ExitAction = new UnityEvent() },
			new MnTriggerProperty.TriggerEvent { Name = "Monster", EnterAction = new UnityEvent(), ExitAction = new UnityEvent() },
		};
		Call(siteTrigger.TriggerEventList[0].ExitAction, loader, "TriggerLoadNewSite");
		Call(siteTrigger.TriggerEventList[1].EnterAction, loader, "MonsterInToTrigger");

		// 血线、背景色、文本
		GameObject hpLine = Obj("HpLine", player.User.UIRootTran, 0, -0.5f, 2);
		hpLine.AddComponent<MnHpLineEffect>().UiMask = hpLine.AddComponent<UIPanel>();
		m.Scene.ColorBG = new Color(0.02f, 0.02f, 0.06f, 1f);
		// Managers set Cameras.ColorBG from the scene before this colour was chosen, so it is
		// assigned again here.
		m.Cameras.ColorBG = m.Scene.ColorBG;
		GameObject text = Obj("TextPanel", annex.transform, 14, 2, -9);
		text.AddComponent<MnUI_Text>().TextNode = Label(text.transform, "Text");
	}

	/// <summary>
	/// Every zone made here has exactly one Player event, at index 0, which callers index directly.
	/// The box is centred 1.5 up, so with a height of 3 its base is at the zone's own level.
	/// </summary>
	static MnTriggerProperty Zone(GameObject parent, string name, float x, float z, Vector3 size)
	{
		GameObject go = Obj(name, parent.transform, x, 0, z);
		Box(go, new Vector3(0, 1.5f, 0), size, LayerIgnoreRaycast, null, true);
		var zone = go.AddComponent<MnTriggerProperty>();
		zone.TriggerEventList = new List<MnTriggerProperty.TriggerEvent>
		{
			new MnTriggerProperty.TriggerEvent { Name = "Player", EnterAction = new UnityEvent(), ExitAction = new UnityEvent() },
		};
		return zone;
	}

	/// <summary>
	/// The zone is a 3 by 3 by 3 box at (x, -6) in the annex, and its child range is scaled by 1.5.
	/// Entering or leaving the zone adds the user to, or removes the user from, that numbered
	/// range.
	/// </summary>
	static MnHideObjRangeProperty HideRange(GameObject annex, int number, float x)
	{
		MnTriggerProperty zone = Zone(annex, "HideZone" + number, x, -6, new Vector3(3, 3, 3));
		GameObject rangeObj = Obj("HideRange" + number, zone.transform);
		rangeObj.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		var range = rangeObj.AddComponent<MnHideObjRangeProperty>();
		range.RangeNumber = number;
		Call(zone.TriggerEventList[0].EnterAction, range, "SetUserInRange");
		Call(zone.TriggerEventList[0].ExitAction, range, "RemoveUserInRange");
		return range;
	}

	/// <summary>
	/// Markers sit 2 up, and the distance label hangs under the marker's own child transform,
	/// BiaoJiDisTran.
	/// </summary>
	static MnBiaoJiEffectProperty Marker(GameObject parent, string name, float x, float z)
	{
		GameObject go = Obj(name, parent.transform, x, 2, z);
		var marker = go.AddComponent<MnBiaoJiEffectProperty>();
		marker.BiaoJiDisTran = Obj(name + "Sprite", go.transform).transform;
		marker.UiDisObj = Label(marker.BiaoJiDisTran, name + "Distance");
		return marker;
	}

	/// <summary>
	/// Every throw starts at (16, 1.5, 0) in the annex, above the timer, and carries a ready-made
	/// hit. With the annex at the origin, the distance to the wall point (27.9, 1.5, 0) is 11.9,
	/// and to the dummy point (21.7, 1.5, 4) it is √(5.7² + 4²) ≈ 6.96. Both points lie on the near
	/// face of their target, with a normal of -x pointing back toward the start.
	/// </summary>
	static GameObject Throw(GameObject parent, string name, BoxCollider target, Vector3 point, Vector3 normal)
	{
		GameObject go = Obj(name, parent.transform, 16, 1.5f, 0);
		var thrown = go.AddComponent<MnThrowProperty>();
		thrown.TargetHit = new RaycastHit { collider = target, point = point, normal = normal, distance = Vector3.Distance(go.transform.position, point) };
		// List.Find returns null when no effect is named Spark.
		thrown.AmmoMarkObj = Prefabs.Effects.Find(e => e.name == "Spark");
		go.AddComponent<MnEffectTrailAni>();
		// The throw stays hidden until the timer's OnEvent calls SetActive(true) on it.
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// value fills fValue: it is 2 for the NPC's Tick step and 0 for See and MoveTo. Every node
	/// gets fresh Enter and Out events so that Call can add to them.
	/// </summary>
	static MnNpcActionProperty.ActionNode Action(string id, MnNpcActionProperty.ActionType type, Transform target, float value) =>
		new MnNpcActionProperty.ActionNode { ID = id, Type = type, Target = target, fValue = value, EnterEvent = new UnityEvent(), OutEvent = new UnityEvent() };

	/// <summary>
	/// Each prop point creates 2, renews after 1 and uses a renew distance of 2; S01 sets the key
	/// point's IsOn afterwards.
	/// </summary>
	static MnPointCreatePropProperty PropPoint(GameObject level, string name, string id, float x, float z)
	{
		var point = Obj(name, level.transform, x, 0, z).AddComponent<MnPointCreatePropProperty>();
		point.ID = id;
		point.RenewTime = 1f;
		point.RenewDistance = 2f;
		point.CreateCount = 2;
		return point;
	}

	// 玩家：颈部、眼睛（三个相机）、武器挂点、界面挂点、头灯、色彩遮罩、准心
	public static PlayerRig Player()
	{
		// The player carries user, character and control components, plus a NavMeshAgent, a
		// Rigidbody and a collider 1.8 high centred 0.9 up.
		GameObject player = Obj("Player");
		var user = player.AddComponent<MnUserControl>();
		var character = player.AddComponent<MnCharacterProperty>();
		var control = player.AddComponent<MnControlProperty>();
		player.AddComponent<NavMeshAgent>();
		player.AddComponent<Rigidbody>();
		Box(player, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), LayerPlayer, "Player");

		GameObject neck = Obj("Neck", player.transform, 0, 1.5f, 0);
		GameObject eye = Obj("Eye", neck.transform, 0, 0.1f, 0);
		var ray = eye.AddComponent<MnEyeRaycast>();
		// The left and right cameras sit 0.03 either side of the middle one, 0.06 apart. Only the
		// middle camera is tagged MainCamera, which is the tag Camera.main looks for.
		ray.CameraLNode = Obj("CameraL", eye.transform, -0.03f).AddComponent<Camera>();
		GameObject cameraM = Obj("CameraM", eye.transform);
		cameraM.tag = "MainCamera";
		ray.CameraMNode = cameraM.AddComponent<Camera>();
		ray.CameraRNode = Obj("CameraR", eye.transform, 0.03f).AddComponent<Camera>();
		ray.DebugText = Label(Obj("Debug", eye.transform, 0, 0.3f, 1).transform, "DebugText");
		ray.RaycastMask = RaycastMask;
		ray.WallMask = WallMask;
		ray.UiMask = UiMask;
		// IsMask starts out equal to RaycastMask.
		ray.IsMask = RaycastMask;

		character.NeckTran = neck.transform;
		character.WeaponRootTran = Obj("WeaponRoot", eye.transform).transform;
		user.UserCharacterNode = character;
		user.IsControlNode = control;
		user.UIRootTran = Obj("UIRoot", eye.transform).transform;

		GameObject light = Obj("HeadLight", eye.transform);
		user.HeadLight = light.AddComponent<MnEffectHeadlight>();
		// The light's range is read from the headlight component added on the line above, so this
		// line must come after it.
		light.AddComponent<Light>().range = user.HeadLight.MaxRange;
		light.AddComponent<Animation>();

		GameObject mask = Obj("ColorMask", eye.transform, 0, 0, 0.3f);
		user.MnColorMaskNode = mask.AddComponent<MnUI_Mask>();
		// The mask sprite is red, and the same sprite serves as both the mask root object and the
		// colour mask.
		UISprite maskSprite = Sprite(mask.transform, "MaskRoot", 0, 0, false);
		maskSprite.color = Color.red;
		user.MnColorMaskNode.UiMaskRootTran = maskSprite.gameObject;
		user.MnColorMaskNode.ColorMask = maskSprite;

		GameObject sight = Obj("Sight", eye.transform, 0, 0, 2);
		user.UISightNode = sight.AddComponent<MnUI_SightProperty>();
		user.UISightNode.SightU = Sprite(sight.transform, "SightU");
		user.UISightNode.SightR = Sprite(sight.transform, "SightR");
		user.UISightNode.SightD = Sprite(sight.transform, "SightD");
		user.UISightNode.SightL = Sprite(sight.transform, "SightL");

		// 按键事件：确定攻击，返回换弹，菜单打开暂停界面
		Call(control.OkDownEvent, user, "StartAttack");
		Call(control.OkUpEvent, user, "EndAttack");
		Call(control.BackDownEvent, user, "OnAniReload");
		Call(control.MenuUpEvent, user, "OpenUiMenu");
		return new PlayerRig { Root = player, User = user, Eye = ray };
	}

	// 管理器：游戏、网络、离线服务器、输入、界面、声音、预置、任务、引导、场景、相机
	public static ManagerRig Managers(PlayerRig player, string music)
	{
		// All the managers live on one GameManager object. The rig keeps the ones the scene
		// builders need; the net, offline server and input managers are only added.
		GameObject go = Obj("GameManager");
		var m = new ManagerRig();
		m.Game = go.AddComponent<MnGameManager>();
		go.AddComponent<MnNetManage>();
		go.AddComponent<MnServerTemp>();
		go.AddComponent<MnInputManager>();
		m.Ui = go.AddComponent<MnUIManager>();
		m.Sound = go.AddComponent<MnSoundManage>();
		m.Sound.BGMNode = Obj("BGM", go.transform).AddComponent<AudioSource>();
		m.Sound.BGMNode.loop = true;
		m.Sound.Run = Prefabs.Run;
		// Each list is a new List built from a Prefabs collection, so changing a manager's list
		// leaves the Prefabs collection as it was.
		m.Sound.BGRandomSoundList = new List<AudioClip>(Prefabs.Ambient);
		m.Sound.SceneSoundList = new List<AudioClip>(Prefabs.Voices);
		var prefabs = go.AddComponent<MnPrefabManage>();
		prefabs.MonsterList = new List<GameObject>(Prefabs.Monsters);
		prefabs.UiList = new List<GameObject>(Prefabs.Ui);
		prefabs.WeaponList = new List<GameObject>(Prefabs.Weapons);
		prefabs.PropList = new List<GameObject>(Prefabs.Props);
		prefabs.EffectList = new List<GameObject>(Prefabs.Effects);
		prefabs.WeaponSoundList = new List<MnPrefabManage.WeaponSound>(Prefabs.WeaponSounds);
		prefabs.MonsterSoundList = new List<MnPrefabManage.MonsterSound>(Prefabs.MonsterSounds);
		prefabs.BGSoundList = new List<AudioClip>(Prefabs.BGSounds);
		prefabs.FGSoundList = new List<AudioClip>(Prefabs.FGSounds);
		m.Tasks = go.AddComponent<MnTaskManager>();
		m.Novice = go.AddComponent<MnNoviceManager>();
		m.Scene = go.AddComponent<MnSceneProperty>();
		m.Cameras = go.AddComponent<MnCameraManager>();
		// The left and right cameras come from the player rig, which is why Player must run before
		// Managers.
		m.Cameras.CameraLNode = player.Eye.CameraLNode;
		m.Cameras.CameraRNode = player.Eye.CameraRNode;
		m.Cameras.ColorBG = m.Scene.ColorBG;
		// The music named by the caller (BG_Load or BG_S01) is played when the scene's StartEvent
		// fires.
		Call(m.Scene.StartEvent, m.Sound, "PlayBGSound", music);
		return m;
	}

	// 读条界面
	public static void Loading(PlayerRig player)
	{
		// The loading screen sits 0.5 in front of the eye, so it moves with the view, and its
		// counter label starts at 0%.
		GameObject go = Obj("Loading", player.Eye.transform, 0, 0, 0.5f);
		var loading = go.AddComponent<MnUI_Loading>();
		loading.UiAni = go.AddComponent<Animation>();
		GameObject root = Obj("LoadRoot", go.transform);
		loading.UiLoadingRootTran = root.transform;
		GameObject bg = Obj("LoadBG", root.transform);
		bg.AddComponent<UITexture>();
		loading.LoadBGNode = bg.AddComponent<MnTextureControl>();
		loading.UiLoadNum = Label(root.transform, "LoadNum", "0%");
		loading.UiLoadLine = Sprite(root.transform, "LoadLine");
	}
}
