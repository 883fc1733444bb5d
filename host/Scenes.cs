using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static Build;

/// <summary>
/// The scenes, built in code the way the scene files would hold them: scene Load (the hub, map
/// S00) and scene S01 (every S01_xx and S02_xx map). A level's own pieces are built before the
/// player and the managers, so their Start runs first, as the scene files order them.
/// </summary>
public static class Scenes
{
	/// <summary>What a scene's builder needs of the player it made.</summary>
	public sealed class PlayerRig
	{
		public GameObject Root;
		public MnUserControl User;
		public MnEyeRaycast Eye;
	}

	/// <summary>What a scene's builder needs of the managers it made.</summary>
	public sealed class ManagerRig
	{
		public MnGameManager Game;
		public MnSceneProperty Scene;
		public MnTaskManager Tasks;
		public MnNoviceManager Novice;
		public MnSoundManage Sound;
		public MnUIManager Ui;
	}

	// 大厅场景：地图板、武器箱、新手引导
	public static void Load()
	{
		GameObject level = Obj("Level");
		Transform start = Obj("StartPos", level.transform).transform;
		Wall("WallN", level.transform, 0, 6, 12, 0.2f);
		Wall("WallS", level.transform, 0, -6, 12, 0.2f);
		Wall("WallE", level.transform, 6, 0, 0.2f, 12);
		Wall("WallW", level.transform, -6, 0, 0.2f, 12);
		var ammoEffect = Obj("AmmoEffect", level.transform).AddComponent<MnAmmoEffectProperty>();

		GameObject board = Obj("MapBoard", level.transform, 0, 0, 2.2f);
		var maps = board.AddComponent<MnNpcMapsMain>();
		maps.UiRootTran = Obj("BoardUI", board.transform, 0, 1.6f, -0.1f).transform;
		GameObject boardButton = Obj("BoardButton", board.transform);
		Box(boardButton, new Vector3(0, 1.6f, 0), new Vector3(1.6f, 1f, 0.1f), LayerAttack);
		var boardColl = boardButton.AddComponent<MnAttackCollProperty>();
		boardColl.IsButton = true;
		boardColl.IsCharacter = false;
		boardColl.ButtonDis = 3f;
		Call(boardColl.AttackEvent, maps, "OpenUiMaps");
		GameObject boardZone = Obj("BoardZone", level.transform, 0, 0, 1f);
		Box(boardZone, new Vector3(0, 1.5f, 0), new Vector3(4, 3, 4), LayerIgnoreRaycast, null, true);
		var zone = boardZone.AddComponent<MnTriggerProperty>();
		zone.TriggerEventList = new List<MnTriggerProperty.TriggerEvent> { new MnTriggerProperty.TriggerEvent { Name = "Player", EnterAction = new UnityEvent(), ExitAction = new UnityEvent() } };
		Call(zone.TriggerEventList[0].ExitAction, maps, "CloseUiMaps");

		GameObject crate = Obj("CratePoint", level.transform, 1.5f, 0, 1.5f);
		var cratePoint = crate.AddComponent<MnPointCreatePropProperty>();
		cratePoint.ID = "PW20";
		cratePoint.RenewTime = 0.5f;
		cratePoint.CreateCount = 1;
		cratePoint.IsBehind = false;

		PlayerRig player = Player();
		ManagerRig m = Managers(player, "BG_Load");
		m.Scene.StartPos = start;
		m.Scene.AmmoEffectNode = ammoEffect;

		m.Novice.NoviceEventList = new List<MnNoviceManager.NoviceEvent>
		{
			Novice("T10", m, null),
			Novice("T30", m, "Voice_T30"),
			Novice("T51", m, "Voice_T51"),
			Novice("T61", m, "Voice_T61"),
			Novice("T62", m, "Voice_T62"),
		};
		Call(m.Novice.NoviceEventList[0].EnterNovice, m.Ui, "OpenUiInName", "UI_NextNovice");
		Loading(player);
	}

	static MnNoviceManager.NoviceEvent Novice(string id, ManagerRig m, string voice)
	{
		var e = new MnNoviceManager.NoviceEvent { ID = id, EnterNovice = new UnityEvent(), EndNovice = new UnityEvent() };
		if (voice != null)
		{
			Call(e.EnterNovice, m.Ui, "AddOutTitleID", "Novice" + id);
			Call(e.EnterNovice, m.Sound, "PlayCharacterSound", voice);
		}
		return e;
	}

	// 关卡场景：怪物、道具、任务
	public static void S01()
	{
		GameObject level = Obj("Level");
		Transform start = Obj("StartPos", level.transform).transform;
		Wall("WallN", level.transform, 0, 12, 16, 0.2f);
		Wall("WallS", level.transform, 0, -12, 16, 0.2f);
		Wall("WallE", level.transform, 8, 0, 0.2f, 24);
		Wall("WallW", level.transform, -8, 0, 0.2f, 24);
		var ammoEffect = Obj("AmmoEffect", level.transform).AddComponent<MnAmmoEffectProperty>();

		GameObject points = Obj("MonsterPoints", level.transform);
		GameObject mp = Obj("MonsterPoint", points.transform, 0, 0, -6);
		var monsterPoint = mp.AddComponent<MnPointCreateMonsterProperty>();
		monsterPoint.ID = "M01";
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
		key.IsOn = false;

		GameObject goal = Obj("GoalZone", level.transform, 5, 0, 9);
		Box(goal, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), LayerIgnoreRaycast, null, true);
		var goalTrigger = goal.AddComponent<MnTriggerProperty>();
		goalTrigger.TaskID = "G01";

		Obj("SiteRoot", level.transform, 0, 0, 40);

		PlayerRig player = Player();
		ManagerRig m = Managers(player, "BG_S01");
		m.Scene.StartPos = start;
		m.Scene.MonsterPointsObj = points.transform;
		m.Scene.AmmoEffectNode = ammoEffect;

		// 地图的起始任务
		string map = MnGameData.DataNode != null ? MnGameData.DataNode.UserState.InMapID : string.Empty;
		if (MnGameData.DataNode != null && MnGameData.DataNode.MapDictionary.ContainsKey(map))
		{
			Call(m.Scene.StartEvent, m.Tasks, "GetNewTask", MnGameData.DataNode.MapDictionary[map].StartTask);
		}
		var kill = new MnTaskManager.TaskEvent { ID = "K01", EnterTask = new UnityEvent(), EndTask = new UnityEvent() };
		Call(kill.EnterTask, monsterPoint, "OnKey");
		var coll = new MnTaskManager.TaskEvent { ID = "C01", EnterTask = new UnityEvent(), EndTask = new UnityEvent() };
		Call(coll.EnterTask, key, "OnKey");
		Call(coll.EndTask, m.Game, "ClearanceGame");
		m.Tasks.TaskEventList = new List<MnTaskManager.TaskEvent> { kill, coll };
		Loading(player);
	}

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
		ray.CameraLNode = Obj("CameraL", eye.transform, -0.03f).AddComponent<Camera>();
		GameObject cameraM = Obj("CameraM", eye.transform);
		cameraM.tag = "MainCamera";
		ray.CameraMNode = cameraM.AddComponent<Camera>();
		ray.CameraRNode = Obj("CameraR", eye.transform, 0.03f).AddComponent<Camera>();
		ray.DebugText = Label(Obj("Debug", eye.transform, 0, 0.3f, 1).transform, "DebugText");
		ray.RaycastMask = RaycastMask;
		ray.WallMask = WallMask;
		ray.UiMask = UiMask;
		ray.IsMask = RaycastMask;

		character.NeckTran = neck.transform;
		character.WeaponRootTran = Obj("WeaponRoot", eye.transform).transform;
		user.UserCharacterNode = character;
		user.IsControlNode = control;
		user.UIRootTran = Obj("UIRoot", eye.transform).transform;

		GameObject light = Obj("HeadLight", eye.transform);
		user.HeadLight = light.AddComponent<MnEffectHeadlight>();
		light.AddComponent<Light>().range = user.HeadLight.MaxRange;
		light.AddComponent<Animation>();

		GameObject mask = Obj("ColorMask", eye.transform, 0, 0, 0.3f);
		user.MnColorMaskNode = mask.AddComponent<MnUI_Mask>();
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
		var cameras = go.AddComponent<MnCameraManager>();
		cameras.CameraLNode = player.Eye.CameraLNode;
		cameras.CameraRNode = player.Eye.CameraRNode;
		cameras.ColorBG = m.Scene.ColorBG;
		Call(m.Scene.StartEvent, m.Sound, "PlayBGSound", music);
		return m;
	}

	// 读条界面
	public static void Loading(PlayerRig player)
	{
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
