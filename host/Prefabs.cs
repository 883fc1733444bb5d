/*
 * Builds every prefab and sound clip the game looks up, as public static lists filled once per
 * session by BuildAll, which GameHost.Start calls before it registers and loads any scene. Each UI
 * builder makes a root object with an MnUIProperty panel, adds the panel's script, then wires
 * buttons and controls through UnityEvent persistent calls from Build. Because prefabs cannot
 * point into a scene, calls aimed at the live game manager go through GameManagerLink. Several
 * lists are read by position: the order of pages, marker points and button arguments must match,
 * or the wrong page or mark is picked.
 */
using System.Collections.Generic;
using UnityEngine;
using static Build;

/// <summary>
/// The prefabs MnPrefabManage lists, built in code the way the prefab files would hold them, and
/// the silent sound clips. They are assets: built once a session and kept across scene loads.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// These fields stay null until BuildAll runs, and each run replaces them with new objects. The
	/// rest of the game reads them from here.
	/// </summary>
	public static List<GameObject> Monsters, Ui, Weapons, Props, Effects;
	public static List<MnPrefabManage.WeaponSound> WeaponSounds;
	public static List<MnPrefabManage.MonsterSound> MonsterSounds;
	public static List<AudioClip> BGSounds, FGSounds, Ambient, Voices;
	public static AudioClip Run;
	public static GameObject Site;

	/// <summary>
	/// The whole build runs inside Engine.BuildPrefabs. Sounds come first, then every prefab list,
	/// and only then is each prefab turned into an asset.
	/// </summary>
	public static void BuildAll()
	{
		Engine.BuildPrefabs(() =>
		{
			// Each clip gets a name and a second number, as in Run with 1.
			Run = new AudioClip("Run", 1f);
			BGSounds = new List<AudioClip> { new AudioClip("BG_Load", 60f), new AudioClip("BG_S01", 60f) };
			FGSounds = new List<AudioClip> { new AudioClip("FG_Alarm", 2f) };
			Ambient = new List<AudioClip> { new AudioClip("Amb_Wind", 3f), new AudioClip("Amb_Groan", 2f) };
			Voices = new List<AudioClip>
			{
				new AudioClip("Voice_T30", 3f), new AudioClip("Voice_T51", 3f), new AudioClip("Voice_T61", 3f),
				new AudioClip("Voice_T62", 3f), new AudioClip("Door", 1f),
			};
			// WeaponSound builds four clips from one id, so "W30" gives W30_Attack, W30_NoAmmo,
			// W30_ReloadStart and W30_ReloadFin.
			WeaponSounds = new List<MnPrefabManage.WeaponSound> { WeaponSound("W30"), WeaponSound("W20") };
			MonsterSounds = new List<MnPrefabManage.MonsterSound> { MonsterSound("Zombie01") };

			Ui = new List<GameObject>
			{
				UI_Fight(), UI_WeaponInfo(), UI_ScreenTitle(), UI_NextNovice(), UI_HintText(), UIMonsterState(),
				UI_End(), UI_Pause(), UI_GMTool(), UI_Maps(), UI_MapEnter(),
			};
			Weapons = new List<GameObject> { Weapon("W30nan"), Weapon("W20nan") };
			Monsters = new List<GameObject> { Zombie01() };
			Props = new List<GameObject>
			{
				Prop("PropHp", "HintHp"), Prop("PropAmmo", "HintAmmo"), Prop("PropBattery", "HintBattery"),
				Prop("PropKey", "HintKey"), Prop("PropRecord", "HintRecord"), Prop("PropW30", "HintW30"), Prop("PropW20", "HintW20"),
			};
			Effects = new List<GameObject> { Effect("PAttackEffect", true), Effect("BaoTou", false), Effect("BaoShi", false), Effect("Spark", true) };
			Site = Site0000();
			// Site is not in any list of its own, so it is wrapped in a one-item list here so that
			// it becomes an asset like the rest.
			foreach (var list in new[] { Ui, Weapons, Monsters, Props, Effects, new List<GameObject> { Site } })
			{
				foreach (GameObject go in list) Engine.MakeAsset(go);
			}
			// Site is also stored under this resource path so that code loading it by path gets
			// this prefab.
			Resources.Register("DaJiangShi/Node/Site/Site0000", Site);
		});
	}

	static MnPrefabManage.WeaponSound WeaponSound(string id) => new MnPrefabManage.WeaponSound
	{
		ID = id,
		Attack = new AudioClip(id + "_Attack", 0.3f),
		NoAmmo = new AudioClip(id + "_NoAmmo", 0.2f),
		ReloadStart = new AudioClip(id + "_ReloadStart", 0.5f),
		ReloadFin = new AudioClip(id + "_ReloadFin", 0.5f),
	};

	/// <summary>
	/// The six clip names all start with the monster id, for example Zombie01_Die; the spelling
	/// Idel matches the field.
	/// </summary>
	static MnPrefabManage.MonsterSound MonsterSound(string id) => new MnPrefabManage.MonsterSound
	{
		ID = id,
		Sleep = new AudioClip(id + "_Sleep", 4f),
		Idel = new AudioClip(id + "_Idel", 4f),
		Move = new AudioClip(id + "_Move", 1f),
		Attack = new AudioClip(id + "_Attack", 1f),
		PAttack = new AudioClip(id + "_PAttack", 0.5f),
		Die = new AudioClip(id + "_Die", 2f),
	};

	/// <summary>
	/// Every panel prefab gets its MnUIProperty through this helper, so each one sets both an open
	/// type and a control type.
	/// </summary>
	static MnUIProperty Panel(GameObject go, MnUIProperty.UIOpenType open, MnUIProperty.UIControlType control)
	{
		var ui = go.AddComponent<MnUIProperty>();
		ui.OpenType = open;
		ui.ControlType = control;
		return ui;
	}

	// 战斗界面：任务、计时、分数、受击方向
	static GameObject UI_Fight()
	{
		GameObject go = Obj("UI_Fight");
		Panel(go, MnUIProperty.UIOpenType.Eye, MnUIProperty.UIControlType.KeyBn);
		var fight = go.AddComponent<MnUI_FightProperty>();
		// Root sits 2 units ahead of the panel, the same distance that Build.Slot assumes for gaze
		// buttons.
		GameObject root = Obj("Root", go.transform, 0, 0, 2);
		fight.UIStateTran = root.transform;
		fight.UITask = Label(root.transform, "Task", "", null, -0.8f, 0.6f);
		fight.UITick = Label(root.transform, "Tick", "", null, 0, 0.7f);
		fight.UIScore = Label(root.transform, "Score", "0", null, 0.8f, 0.6f);
		// The hit marker and the low-health overlay start hidden.
		fight.Pattack = Sprite(root.transform, "HitMarker", 0, 0, false);
		fight.HpMinEffect = Sprite(root.transform, "LowHp", 0, 0, false);
		return go;
	}

	static GameObject UI_WeaponInfo()
	{
		GameObject go = Obj("UI_WeaponInfo");
		Panel(go, MnUIProperty.UIOpenType.Scene, MnUIProperty.UIControlType.KeyBn);
		// This panel opens as a Scene panel with its root at the origin, so its labels use larger
		// offsets such as 60 and 30 rather than the fractions of a metre used on the eye panels.
		var info = go.AddComponent<MnUI_WeaponInfo>();
		GameObject root = Obj("Root", go.transform);
		info.AddAmmoAni = root.AddComponent<Animation>();
		info.WeaponName = Label(root.transform, "Name", "", null, 0, 60);
		info.WeaponIcon = Sprite(root.transform, "Icon", -60, 0);
		info.UIHp = Label(root.transform, "Hp", "", null, 0, 30);
		info.UIAmmoOnce = Label(root.transform, "Clip", "", null, 0, 0);
		info.UIAmmoAll = Label(root.transform, "Reserve", "", null, 40, 0);
		return go;
	}

	static GameObject UI_ScreenTitle()
	{
		GameObject go = Obj("UI_ScreenTitle");
		Panel(go, MnUIProperty.UIOpenType.Eye, MnUIProperty.UIControlType.KeyBn);
		var title = go.AddComponent<MnUI_ScreenTitle>();
		GameObject root = Obj("Root", go.transform, 0, -0.3f, 2);
		title.TitleNodeList = new List<MnUI_ScreenTitle.MnTitleNode>();
		// The four title labels start inactive. Each is wrapped in an MnTitleNode in the list,
		// with index i matching the label named Title i.
		for (int i = 0; i < 4; i++)
		{
			UILabel label = Label(root.transform, "Title" + i);
			label.gameObject.SetActive(false);
			title.TitleNodeList.Add(new MnUI_ScreenTitle.MnTitleNode { TitleNode = label });
		}
		return go;
	}

	// 新手引导询问：是/否
	static GameObject UI_NextNovice()
	{
		GameObject go = Obj("UI_NextNovice");
		MnUIProperty ui = Panel(go, MnUIProperty.UIOpenType.Fore, MnUIProperty.UIControlType.LookBn);
		var novice = go.AddComponent<MnUI_NextNovice>();
		MnControlProperty con = PanelControl(go, ui);
		// Back runs the same OffNextNovice as the No button.
		Call(con.BackDownEvent, novice, "OffNextNovice");
		GameObject root = Obj("Root", go.transform);
		Label(root.transform, "Ask", "", "NoviceT10", 0, 0.3f);
		// Yes is at Slot(0,0), the eye's centre. No is at Slot(1,0), about 0.35 m lower, since
		// -2·tan(10°) is about -0.353.
		MnUIButtonProperty yes = Button(ui, root.transform, "BnYes", Slot(0, 0), "", "UiNoviceYes", novice, "OnNextNovice");
		MnUIButtonProperty no = Button(ui, root.transform, "BnNo", Slot(1, 0), "", "UiNoviceNo", novice, "OffNextNovice");
		LinkColumn(yes, no);
		// Yes starts selected and is also the panel's SelectButton, so OK and the arrow keys start
		// from it.
		yes.State = MnUIButtonProperty.ButtonState.Sele;
		ui.SelectButton = yes;
		return go;
	}

	static GameObject UI_HintText()
	{
		GameObject go = Obj("UI_HintText");
		Panel(go, MnUIProperty.UIOpenType.Eye, MnUIProperty.UIControlType.KeyBn);
		var hint = go.AddComponent<MnUI_HintText>();
		GameObject root = Obj("Root", go.transform, 0, 0, 2);
		hint.TextRoot = Obj("TextRoot", root.transform).transform;
		hint.UITextBG = Sprite(hint.TextRoot, "TextBG");
		hint.UIText = Label(hint.UITextBG.transform, "Text");
		hint.PointTran = Obj("Point", root.transform).transform;
		hint.LineNode = Obj("Line", root.transform).AddComponent<LineRenderer>();
		return go;
	}

	static GameObject UIMonsterState()
	{
		GameObject go = Obj("UIMonsterState");
		Panel(go, MnUIProperty.UIOpenType.Scene, MnUIProperty.UIControlType.KeyBn);
		var state = go.AddComponent<MnUI_MonsterState>();
		GameObject root = Obj("Root", go.transform);
		state.UiHpObj = Sprite(root.transform, "HpBar");
		return go;
	}

	// 结算界面
	static GameObject UI_End()
	{
		GameObject go = Obj("UI_End");
		Panel(go, MnUIProperty.UIOpenType.Fore, MnUIProperty.UIControlType.LookBn);
		var end = go.AddComponent<MnUI_End>();
		// This panel gets no PanelControl. Only OK release is wired, to UpBnOn, so the arrow keys
		// and Back do nothing here.
		var con = go.AddComponent<MnControlProperty>();
		Call(con.OkUpEvent, end, "UpBnOn");
		GameObject root = Obj("Root", go.transform);
		GameObject digits = Obj("Digits", root.transform, 0, 0.5f, 0);
		end.FenshuList = new List<UISprite>();
		// Six digit sprites, each under its own Slot0 to Slot5 holder and each with an Animation,
		// fill FenshuList in that order.
		for (int i = 0; i < 6; i++)
		{
			UISprite digit = Sprite(Obj("Slot" + i, digits.transform).transform, "Digit");
			digit.gameObject.AddComponent<Animation>();
			end.FenshuList.Add(digit);
		}
		end.fenshu1 = Label(root.transform, "Time", "", null, 0, 0.3f);
		end.fenshu2 = Label(root.transform, "Basic", "", null, 0, 0.2f);
		end.fenshu3 = Label(root.transform, "Hp", "", null, 0, 0.1f);
		end.fenshu4 = Label(root.transform, "Baotou", "", null, 0, 0f);
		end.fenshu5 = Label(root.transform, "Lianji", "", null, 0, -0.1f);
		UISprite okBg = Sprite(root.transform, "OkBG", 0, -0.3f);
		// The OK background and text start grey, the same value Colours gives to ColorLock. Their
		// colour components are handed to the end screen as OkBnBGColor and OkBnTextColor.
		okBg.color = new Color(0.4f, 0.4f, 0.4f, 1f);
		end.OkBnBGColor = Colours(okBg.gameObject);
		UILabel okText = Label(okBg.transform, "OkText", "", "UiEndOk");
		okText.color = new Color(0.4f, 0.4f, 0.4f, 1f);
		end.OkBnTextColor = Colours(okText.gameObject);
		return go;
	}

	// 暂停菜单：主页、镜片、音量、操作、语言
	static GameObject UI_Pause()
	{
		GameObject go = Obj("UI_Pause");
		MnUIProperty ui = Panel(go, MnUIProperty.UIOpenType.Fore, MnUIProperty.UIControlType.LookBn);
		var pause = go.AddComponent<MnUI_Pause>();
		// MnUI_Start sits on the same object as MnUI_Pause, so the close event below can call
		// PlayGame on it.
		var start = go.AddComponent<MnUI_Start>();
		MnControlProperty con = PanelControl(go, ui);
		Call(con.BackDownEvent, pause, "OnBack");
		Call(con.MenuUpEvent, pause, "CloseUI");
		GameObject root = Obj("Root", go.transform);

		GameObject mask = Obj("Mask", root.transform);
		pause.BGMask = mask.AddComponent<MnUI_Mask>();
		UISprite maskSprite = Sprite(mask.transform, "MaskRoot", 0, 0, false);
		pause.BGMask.UiMaskRootTran = maskSprite.gameObject;
		pause.BGMask.ColorMask = maskSprite;

		// Only Main starts active. The order in UiMainObjList gives Main index 0, then Viewer 1,
		// Volume 2, Control 3 and Lang 4, which are the arguments the Main buttons pass to
		// OpenLocalUi.
		GameObject main = Page(root, "Main", true), viewer = Page(root, "Viewer", false), volume = Page(root, "Volume", false),
			control = Page(root, "Control", false), lang = Page(root, "Lang", false);
		pause.UiMainObjList = new List<GameObject> { main, viewer, volume, control, lang };

		MnUIButtonProperty bnContinue = Button(ui, main.transform, "BnContinue", Slot(0, 0), "", "UiPauseContinue", pause, "CloseUI");
		MnUIButtonProperty bnViewer = Button(ui, main.transform, "BnViewer", Slot(1, 0), "", "UiPauseViewer", pause, "OpenLocalUi", 1, true);
		MnUIButtonProperty bnVolume = Button(ui, main.transform, "BnVolume", Slot(2, 0), "", "UiPauseVolume", pause, "OpenLocalUi", 2, true);
		MnUIButtonProperty bnControl = Button(ui, main.transform, "BnControl", Slot(3, 0), "", "UiPauseControl", pause, "OpenLocalUi", 3, true);
		MnUIButtonProperty bnLang = Button(ui, main.transform, "BnLang", Slot(4, 0), "", "UiPauseLang", pause, "OpenLocalUi", 4, true);
		// Leave and Quit share Slot(5,0) and both call OutScene. The two DynamicUIList entries
		// each show one of them and hide the other, so only one is meant to be visible at a time.
		MnUIButtonProperty bnLeave = Button(ui, main.transform, "BnLeave", Slot(5, 0), "", "UiPauseLeave", pause, "OutScene");
		MnUIButtonProperty bnQuit = Button(ui, main.transform, "BnQuit", Slot(5, 0), "", "UiPauseQuit", pause, "OutScene");
		LinkColumn(bnContinue, bnViewer, bnVolume, bnControl, bnLang, bnLeave);
		// LinkColumn ends at Leave, so only this upward link is set by hand for Quit.
		bnQuit.LinkU = bnLang;
		bnContinue.State = MnUIButtonProperty.ButtonState.Sele;
		ui.SelectButton = bnContinue;
		ui.DynamicUIList = new List<MnUIProperty.DynamicUIProperty>
		{
			new MnUIProperty.DynamicUIProperty { ShowObjs = new List<GameObject> { bnLeave.gameObject }, HideObjs = new List<GameObject> { bnQuit.gameObject } },
			new MnUIProperty.DynamicUIProperty { ShowObjs = new List<GameObject> { bnQuit.gameObject }, HideObjs = new List<GameObject> { bnLeave.gameObject } },
		};

		var viewers = new MnUIButtonProperty[5];
		for (int i = 0; i < 5; i++)
		{
			// Button i passes i to SetMoJingType and takes its text from
			// Mojing.glassesNameList[i], so that list needs at least five entries.
			viewers[i] = Button(ui, viewer.transform, "BnViewer" + i, Slot(i, 0), Mojing.glassesNameList[i], null, pause, "SetMoJingType", i, true);
		}
		LinkColumn(viewers);

		// Each volume row returns its bar sprite: row 0 is character voice, row 1 background music
		// and row 2 game effects.
		pause.SoundLineC = VolumeRow(ui, volume, pause, 0, "Voice", "UiSoundCharacter", "AddSoundCharacter");
		pause.SoundLineB = VolumeRow(ui, volume, pause, 1, "Music", "UiSoundBG", "AddSoundBG");
		pause.SoundLineG = VolumeRow(ui, volume, pause, 2, "Effects", "UiSoundGame", "AddSoundGame");

		MnUIButtonProperty mj = Button(ui, control.transform, "BnMJ", Slot(0, 0), "", "UiControlMJ", pause, "SetControlType", 0, true);
		MnUIButtonProperty cs = Button(ui, control.transform, "BnCS", Slot(1, 0), "", "UiControlCS", pause, "SetControlType", 1, true);
		LinkColumn(mj, cs);
		MnUIButtonProperty zh = Button(ui, lang.transform, "BnChinese", Slot(0, 0), "中文", null, pause, "SeleLang", 0, true);
		MnUIButtonProperty en = Button(ui, lang.transform, "BnEnglish", Slot(1, 0), "English", null, pause, "SeleLang", 1, true);
		LinkColumn(zh, en);

		// 选择标记的位置：1-4 镜片 0-3，5-6 操作，7-8 语言，9 镜片 4
		GameObject marker = Obj("Marker", root.transform);
		var sele = marker.AddComponent<MnUI_SelectionPos>();
		// Index 0 holds null, a position with no marked button.
		sele.Points = new List<Transform>
		{
			null, viewers[0].transform, viewers[1].transform, viewers[2].transform, viewers[3].transform,
			mj.transform, cs.transform, zh.transform, en.transform, viewers[4].transform,
		};
		ui.SelePosNode = sele;

		var link = go.AddComponent<GameManagerLink>();
		// Persistent calls run in the order they were added. Opening the menu starts MnUI_Start,
		// sets the game state to Pause and sets game time to 0. Closing it calls PlayGame and then
		// sets game time back to 1.
		Call(ui.OpenEventOne, pause, "OpenUiStart");
		Call(ui.OpenEventOne, link, "SetGameState", MnGameManager.MnGameState.Pause);
		Call(ui.OpenEventOne, link, "SetGameTime", 0f);
		Call(ui.CloseEventOne, start, "PlayGame");
		Call(ui.CloseEventOne, link, "SetGameTime", 1f);
		return go;
	}

	/// <summary>
	/// A page holds its own MnUILocalProperty with an Animation and a 0.3 s close time. It is
	/// deactivated only after those components are in place.
	/// </summary>
	static GameObject Page(GameObject root, string name, bool active)
	{
		GameObject page = Obj(name, root.transform);
		var local = page.AddComponent<MnUILocalProperty>();
		local.UiAni = page.AddComponent<Animation>();
		local.CloseTime = 0.3f;
		page.SetActive(active);
		return page;
	}

	/// <summary>
	/// In row r, the name label sits at column -2 (x ≈ -1.155), minus at column -1 (x ≈ -0.536),
	/// the bar at column 0 and plus at column 1 (x ≈ 0.536). Minus passes -10 and plus passes 10 to
	/// the same method.
	/// </summary>
	static UISprite VolumeRow(MnUIProperty ui, GameObject page, MnUI_Pause pause, int row, string name, string langId, string method)
	{
		Label(page.transform, name, "", langId, Slot(row, -2).x, Slot(row, 0).y);
		MnUIButtonProperty minus = Button(ui, page.transform, name + "Down", Slot(row, -1), "-", null, pause, method, -10, true);
		UISprite bar = Sprite(page.transform, name + "Bar", Slot(row, 0).x, Slot(row, 0).y);
		MnUIButtonProperty plus = Button(ui, page.transform, name + "Up", Slot(row, 1), "+", null, pause, method, 10, true);
		LinkRow(minus, plus);
		return bar;
	}

	// 调试工具
	static GameObject UI_GMTool()
	{
		GameObject go = Obj("UI_GMTool");
		MnUIProperty ui = Panel(go, MnUIProperty.UIOpenType.Fore, MnUIProperty.UIControlType.LookBn);
		var gm = go.AddComponent<MNUI_GMTool>();
		MnControlProperty con = PanelControl(go, ui);
		Call(con.BackDownEvent, ui, "CloseUI");
		GameObject root = Obj("Root", go.transform);
		// The buttons form a grid of rows 0 to 3 and columns -2 to 2. Some pass bool, int or
		// string arguments, while SetAmmoToMax and ReNoviceData take none.
		var bns = new List<MnUIButtonProperty>
		{
			Button(ui, root.transform, "BnHideUI", Slot(0, -2), "UI off", null, gm, "ShowUI", false, true),
			Button(ui, root.transform, "BnShowUI", Slot(0, -1), "UI on", null, gm, "ShowUI", true, true),
			Button(ui, root.transform, "BnHideMonster", Slot(0, 0), "Monsters off", null, gm, "ShowMonster", false, true),
			Button(ui, root.transform, "BnShowMonster", Slot(0, 1), "Monsters on", null, gm, "ShowMonster", true, true),
			Button(ui, root.transform, "BnClose", Slot(0, 2), "Close", null, ui, "CloseUI"),
			Button(ui, root.transform, "BnLightOff", Slot(1, -2), "Light off", null, gm, "OpenLight", false, true),
			Button(ui, root.transform, "BnLightOn", Slot(1, -1), "Light on", null, gm, "OpenLight", true, true),
			Button(ui, root.transform, "BnSiteOff", Slot(1, 0), "Site off", null, gm, "ShowSite", false, true),
			Button(ui, root.transform, "BnSiteOn", Slot(1, 1), "Site on", null, gm, "ShowSite", true, true),
			Button(ui, root.transform, "BnHp", Slot(1, 2), "HP 999", null, gm, "SetHp", 999, true),
			Button(ui, root.transform, "BnEnterS01_01", Slot(2, -2), "S01_01", null, gm, "EnterMap", "S01_01", true),
			Button(ui, root.transform, "BnEnterS02_01", Slot(2, -1), "S02_01", null, gm, "EnterMap", "S02_01", true),
			Button(ui, root.transform, "BnAmmo", Slot(2, 0), "Ammo max", null, gm, "SetAmmoToMax"),
			Button(ui, root.transform, "BnW20", Slot(2, 1), "W20", null, gm, "SetWeapon", "W20", true),
			Button(ui, root.transform, "BnW30", Slot(2, 2), "W30", null, gm, "SetWeapon", "W30", true),
			Button(ui, root.transform, "BnOpenMaps", Slot(3, -1), "Maps to S01_09", null, gm, "SetOpenMapTo", "S01_09", true),
			Button(ui, root.transform, "BnReset", Slot(3, 1), "Reset data", null, gm, "ReNoviceData"),
		};
		// Index 2 is Monsters off at Slot(0,0), the centre of the grid, so it starts selected.
		bns[2].State = MnUIButtonProperty.ButtonState.Sele;
		ui.SelectButton = bns[2];
		return go;
	}

	// 地图板界面：章节页和地图页
	static GameObject UI_Maps()
	{
		GameObject go = Obj("UI_Maps");
		// Unlike the other LookBn panels here, the map board opens as a Scene panel.
		MnUIProperty ui = Panel(go, MnUIProperty.UIOpenType.Scene, MnUIProperty.UIControlType.LookBn);
		var maps = go.AddComponent<MnUI_Maps>();
		MnControlProperty con = PanelControl(go, ui);
		Call(con.BackDownEvent, maps, "BackMaps");
		Call(ui.OpenEventOne, maps, "OpenUIEvent");
		GameObject root = Obj("Root", go.transform);
		GameObject page0 = Page(root, "Chapters", true), page1 = Page(root, "Chapter1", false), page2 = Page(root, "Chapter2", false);
		// The page order gives Chapters index 0, Chapter1 index 1 and Chapter2 index 2, matching
		// the 1 and 2 that the chapter buttons pass to OpenMaps.
		maps.MapsLacalNodeList = new List<MnUILocalProperty>
		{
			page0.GetComponent<MnUILocalProperty>(), page1.GetComponent<MnUILocalProperty>(), page2.GetComponent<MnUILocalProperty>(),
		};
		maps.IsChapterBnNodeList = new List<MnUIButtonProperty>
		{
			Button(ui, page0.transform, "BnChapter1", new Vector3(-0.4f, 0, 0), "", "UiChapter1", maps, "OpenMaps", 1, true),
			Button(ui, page0.transform, "BnChapter2", new Vector3(0.4f, 0, 0), "", "UiChapter2", maps, "OpenMaps", 2, true),
		};
		LinkRow(maps.IsChapterBnNodeList.ToArray());
		maps.IsMapBnNodeList = new List<MnUI_Maps.MapBnNode>();
		for (int i = 1; i <= 9; i++)
		{
			// A single digit is appended, giving S01_01 to S01_09, which works only because i
			// stops at 9.
			string id = "S01_0" + i;
			// This lays the maps out 3 by 3 from left to right and top to bottom. i=1 goes to
			// (-0.6, 0.4), i=5 to (0, 0) and i=9 to (0.6, -0.4).
			var pos = new Vector3(((i - 1) % 3 - 1) * 0.6f, (1 - (i - 1) / 3) * 0.4f, 0);
			maps.IsMapBnNodeList.Add(new MnUI_Maps.MapBnNode { MapID = id, BnNode = Button(ui, page1.transform, "Bn" + id, pos, "", "Map" + id, maps, "MapEnterReady", id, true) });
		}
		// The one S02 map goes on the Chapter2 page and is added to the same list after the nine
		// S01 maps.
		maps.IsMapBnNodeList.Add(new MnUI_Maps.MapBnNode { MapID = "S02_01", BnNode = Button(ui, page2.transform, "BnS02_01", Vector3.zero, "", "MapS02_01", maps, "MapEnterReady", "S02_01", true) });
		// This marker gets no Points list here, unlike the pause and map-enter markers.
		maps.IsMapTran = Obj("Marker", root.transform).AddComponent<MnUI_SelectionPos>();
		return go;
	}

	// 进入地图界面：名字、起始任务、难度、开始
	static GameObject UI_MapEnter()
	{
		GameObject go = Obj("UI_MapEnter");
		MnUIProperty ui = Panel(go, MnUIProperty.UIOpenType.Fore, MnUIProperty.UIControlType.LookBn);
		var enter = go.AddComponent<MnUI_MapEnter>();
		go.AddComponent<Animation>();
		MnControlProperty con = PanelControl(go, ui);
		Call(con.BackDownEvent, enter, "OnBack");
		GameObject root = Obj("Root", go.transform);
		enter.UiMapName = Label(root.transform, "MapName", "", null, 0, 0.5f);
		enter.UiTaskName = Label(root.transform, "TaskName", "", null, 0, 0.35f);
		// Easy, Normal and Hard pass 0, 1 and 2 to SeleDifficulty, matching their indices in this
		// list and in the marker's Points below.
		enter.DifficultySelectBnList = new List<MnUIButtonProperty>
		{
			Button(ui, root.transform, "BnEasy", Slot(0, -1), "", "UiDifficulty0", enter, "SeleDifficulty", 0, true),
			Button(ui, root.transform, "BnNormal", Slot(0, 0), "", "UiDifficulty1", enter, "SeleDifficulty", 1, true),
			Button(ui, root.transform, "BnHard", Slot(0, 1), "", "UiDifficulty2", enter, "SeleDifficulty", 2, true),
		};
		LinkRow(enter.DifficultySelectBnList.ToArray());
		enter.BnStartGame = Button(ui, root.transform, "BnStart", Slot(1, 0), "", "UiMapEnterStart", enter, "EnterMap");
		// Only Normal links down to Start and Start links back up to Normal, so pressing down from
		// Easy or Hard has no target.
		enter.DifficultySelectBnList[1].LinkD = enter.BnStartGame;
		enter.BnStartGame.LinkU = enter.DifficultySelectBnList[1];
		GameObject marker = Obj("Marker", root.transform);
		enter.IsSelePos = marker.AddComponent<MnUI_SelectionPos>();
		enter.IsSelePos.Points = new List<Transform>();
		foreach (MnUIButtonProperty bn in enter.DifficultySelectBnList) enter.IsSelePos.Points.Add(bn.transform);
		return go;
	}

	// 武器：子弹、信息界面挂点、开火特效
	static GameObject Weapon(string name)
	{
		GameObject go = Obj(name);
		var weapon = go.AddComponent<MnWeaponProperty>();
		weapon.WeaponAnimator = go.AddComponent<Animator>();
		// The ammo and fire-effect holders sit 0.3 m ahead of and 0.05 m above the weapon's
		// origin.
		weapon.AmmoRootTran = Obj("AmmoRoot", go.transform, 0, 0.05f, 0.3f).transform;
		weapon.InfoRootTran = Obj("InfoRoot", go.transform, -0.05f, 0, 0).transform;
		GameObject ammo = Obj("Ammo", weapon.AmmoRootTran);
		weapon.AmmoNode = ammo.AddComponent<MnAmmoProperty>();
		// The ammo's Line child sits 8 units ahead along the ammo's local z. The ammo and Wfx
		// objects start inactive.
		weapon.AmmoNode.LineTran = Obj("Line", ammo.transform, 0, 0, 8).transform;
		ammo.SetActive(false);
		GameObject wfx = Obj("Wfx", weapon.AmmoRootTran);
		weapon.Wfx = wfx.AddComponent<ParticleSystem>();
		wfx.SetActive(false);
		return go;
	}

	// 怪物：进入触发区的碰撞，身体和头部受击碰撞，血条挂点，声音
	static GameObject Zombie01()
	{
		GameObject go = Obj("Zombie01");
		// The root box spans 0 to 1.8 m in height but sits on the Ignore Raycast layer, outside
		// Build.RaycastMask. The eye's ray therefore hits only the Body and Head boxes on the
		// attack layer.
		Box(go, new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), LayerIgnoreRaycast, "Monster");
		var monster = go.AddComponent<MnMonsterProperty>();
		go.AddComponent<NavMeshAgent>();
		monster.MonsterAnimator = go.AddComponent<Animator>();
		monster.AutoAttackPoint = Obj("AttackPoint", go.transform, 0, 1.2f, 0).transform;
		// The health-bar anchor is at 2.1 m, above the top of the head box.
		monster.UiRootTran = Obj("UiRoot", go.transform, 0, 2.1f, 0).transform;
		monster.SoundNode = Obj("Sound", go.transform).AddComponent<AudioSource>();
		GameObject body = Obj("Body", go.transform);
		// Body spans 0 to 1.55 m and Head spans 1.45 to 1.95 m, so the two overlap for 0.1 m.
		Box(body, new Vector3(0, 0.775f, 0), new Vector3(0.6f, 1.55f, 0.6f), LayerAttack, "AttackColl");
		// Part 1 stands for the body and part 2 for the head; each number is passed to
		// MonsterPattackInUser.
		HitEvents(body.AddComponent<MnAttackCollProperty>(), monster, 1);
		GameObject head = Obj("Head", go.transform);
		Box(head, new Vector3(0, 1.7f, 0), new Vector3(0.4f, 0.5f, 0.4f), LayerAttack, "AttackColl");
		HitEvents(head.AddComponent<MnAttackCollProperty>(), monster, 2);
		monster.HeadObj = head;
		return go;
	}

	/// <summary>
	/// Each hit box gets three calls: being hit forwards its part number, and gaze entering or
	/// leaving shows or hides the monster's UI.
	/// </summary>
	static void HitEvents(MnAttackCollProperty coll, MnMonsterProperty monster, int part)
	{
		Call(coll.AttackEvent, monster, "MonsterPattackInUser", part);
		Call(coll.LookEnterEvent, monster, "ShowMonsterUI");
		Call(coll.LookOutEvent, monster, "HideMonsterUI");
	}

	// 道具：看向时提示，确定拾取
	static GameObject Prop(string name, string textId)
	{
		GameObject go = Obj(name);
		var prop = go.AddComponent<MnPropProperty>();
		prop.PropAni = go.AddComponent<Animation>();
		// MnUIOpenHintText gets the hint id for this prop, such as HintHp for PropHp.
		go.AddComponent<MnUIOpenHintText>().TextID = textId;
		GameObject coll = Obj("Coll", go.transform);
		// The pick-up box spans 0.25 to 0.75 m in height on the attack layer, so the eye's
		// RaycastMask reaches it.
		Box(coll, new Vector3(0, 0.5f, 0), new Vector3(0.5f, 0.5f, 0.5f), LayerAttack, "Prop");
		var button = coll.AddComponent<MnAttackCollProperty>();
		button.IsButton = true;
		button.IsCharacter = false;
		Call(button.LookEnterEvent, prop, "LookEnterProp");
		// The same AttackEvent that damages a monster picks the prop up here, because the collider
		// is marked as a button and not a character.
		Call(button.AttackEvent, prop, "OnProp");
		Call(button.LookOutEvent, prop, "LookOutProp");
		prop.AttackColl = button;
		return go;
	}

	// 无尽场地的一块：场地属性和它的怪物生成点
	static GameObject Site0000()
	{
		GameObject go = Obj("Site0000");
		var site = go.AddComponent<MnSiteProperty>();
		site.MonsterPoint = Obj("Points", go.transform).transform;
		// The single spawn point sits at local (5, 0, 5) under Points. GameHost.Start gives
		// MnPointCreateMonsterProperty an execution order of -100.
		var point = Obj("Point", site.MonsterPoint, 5, 0, 5).AddComponent<MnPointCreateMonsterProperty>();
		point.ID = "M01";
		point.StartState = MnMonsterProperty.MonsterState.Idel;
		point.CreateCount = 1;
		// One monster is created, with renewal values of 1 for time and 4 for distance.
		point.RenewTime = 1f;
		point.RenewDistance = 4f;
		point.IsBehind = false;
		return go;
	}

	static GameObject Effect(string name, bool particles)
	{
		GameObject go = Obj(name);
		// Only PAttackEffect and Spark get a ParticleSystem. BaoTou and BaoShi stay empty objects.
		if (particles) go.AddComponent<ParticleSystem>();
		return go;
	}
}

/// <summary>
/// The pause menu's events call the scene's MnGameManager (SetGameState, SetGameTime), but a
/// prefab cannot point at an object in a scene; this host-side link stands for that reference and
/// forwards each call to the live manager.
/// </summary>
public class GameManagerLink : MonoBehaviour
{
	/// <summary>
	/// Both forwards read MnGameManager.GameNode at call time, so a scene with a live game manager
	/// must be loaded when the pause menu opens or closes.
	/// </summary>
	public void SetGameState(MnGameManager.MnGameState fState) => MnGameManager.GameNode.SetGameState(fState);

	public void SetGameTime(float fV) => MnGameManager.GameNode.SetGameTime(fV);
}
