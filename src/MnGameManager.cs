using UnityEngine;
using System.Collections;


public class MnGameManager : MonoBehaviour
{
    /// <summary>
    /// Static handle to the current manager, assigned in Awake so other components can reach it; if
    /// several instances wake, the last one to run Awake is kept.
    /// </summary>
    public static MnGameManager GameNode;
	/// <summary>
	/// State is written by SetGameState and BackScene, while OldState trails it so UpdateGameState
	/// can tell a newly entered state from one that is continuing.
	/// </summary>
	public MnGameManager.MnGameState State;
	private MnGameManager.MnGameState OldState;

	[HideInInspector]
	public float GameTime = 0f;

	[HideInInspector]
	public float loadingPercent = 0f;
    /// <summary>
    /// Reset to 0 in Start.
    /// </summary>
    public int PAttackCount = 0;
	public int Difficulty;			       //游戏难易级别设置
	public int Score = 0;				   //暂时设置为本局游戏刷怪的数量
    public int ScoreBasic = 0;             //击杀怪物得分
    public int ScoreHp = 0;                //血量得分
    public int ScoreBaotou = 0;            //不受伤分
    public int ScoreLianji = 0;            //连击分
	/// <summary>
	/// Accumulates unscaled time in Update and is compared against 0.1 seconds to gate TmpUpdate.
	/// </summary>
	private float TmpTick = 0f;

	/// <summary>
	/// Copied from the user state in SetTaskStart and sent with the result when the level is
	/// cleared or lost.
	/// </summary>
	public string TmpMapID = "";

	public enum MnGameState
	{
		None = 0,
		Ready = 1,
		Play = 2,
		Pause = 3,
		Clearance = 4,
		Over = 5,
	}

	void Awake()
	{
		GameNode = this;

		// 设置屏幕休眠不可用
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 0;
		// Awake registers the singleton, keeps the screen awake and resets the headset tracker
		// before any Start runs.
		MojingSDK.Unity_ResetTracker();
	}

	//场景切换后设置游戏场景
	void EndSetCamera()
	{
        //开启视角跟随
		MnUserControl.UserConNode.LockCamera(false);
		
		// 数据加载完成，渐隐Loding界面
		if ( MnUI_Loading.LoadNode != null )
		{
			MnUI_Loading.LoadNode.EndLoadScene();
		}
	}

	//游戏初始化
	void InitializationGame()
	{
		//默认游戏开始
		SetGameState( MnGameState.None );
		// OldState is set equal to State so the next UpdateGameState sees no change and runs
		// IsStateNone, not IntoStateNone.
		OldState = MnGameState.None;

		if ( MnUIManager.UiNode != null )
		{
			MnUIManager.UiNode.LoadUIDictionary();
		}
		//从游戏数据管理中心中调出  任务数据管理中心  对任务事件进一步描述
		if ( MnTaskManager.UserTaskNode != null )
		{
			MnTaskManager.UserTaskNode.LoadTaskEventDictionary();
		}
		if ( MnNoviceManager.NoviceNode != null )
		{
			MnNoviceManager.NoviceNode.LoadNoviceEventDictionary();
		}
		if ( MnSceneProperty.SceneNode != null )
		{
			MnSceneProperty.SceneNode.Initialization();
		}

        // Scores are cleared before ResetGame resets the scene and the player's state.
        Score = 0;
        ScoreBasic = 0;
        ScoreHp = 0;
        ScoreBaotou = 0;
        ScoreLianji = 0;
		ResetGame();

		// Records the player's current yaw so input angles are measured from where the player
		// faces at setup.
		MnInputManager.MnInputNode.SetStartAnagle( MnUserControl.UserConNode.transform.eulerAngles.y);
	}

	void StartUserState()
	{
		// User settings are applied only once the data manager and its user state exist; otherwise
		// nothing changes.
		if( MnGameData.DataNode != null && MnGameData.DataNode.UserState != null )
		{
			MnUI_LangProperty.SetAllLang( (MnUIManager.MnLangType)MnGameData.DataNode.UserState.LangType );
			MnInputManager.MnInputNode.ContorlType = (MnInputManager.MnContorlType)MnGameData.DataNode.UserState.ControlType ;
			MnSoundManage.SoundManageNode.SetSoundVolumeB ( MnGameData.DataNode.UserState.SoundBG );
			ChangeGlass( MnGameData.DataNode.UserState.MoJingType );
		}
	}

	//使用Unity3D自身脚本生命结构 调用游戏数据管理中心的文件信息
	void Start()
	{
		// A null data manager means the game did not come through the loading flow: data is
		// created only in the "Load" scene, and any other scene is redirected to load "Load".
		if ( MnGameData.DataNode == null )
		{
			Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY","MoJing_SSLS");

			// 说明未从Loading界面进入，先进入loading界面
			if ( Application.loadedLevelName == "Load" )
			{
				// 调出游戏中的数据管理中心
				MnGameData.DataNode = new MnGameData();
				
				MnGameData.DataNode.LoadData();
				// 通知 连接从服务器上加载玩家数据
				MnNetManage.NetNode.ClientStartGame();
			}
			else
			{
                //GameManager 在 Load 场景中 启动
				MnUI_Loading.LoadNode.StartLoadScene("Load");
			}

			// In the redirect branch DataNode is still null here, so StartUserState does nothing.
			StartUserState();
		}
		else
		{
			StartUserState();

			MnNetManage.NetNode.ClientStartGame();
		}
        PAttackCount = 0;
	}

	/// <summary>
	/// StartCoroutine runs each coroutine up to its first yield, so StartLoadData,
	/// StartSetCharacterState, SetTaskStart and PlayGame all run inside this call, in that order.
	/// </summary>
	public void StartGame()
	{
        //游戏初始化
		InitializationGame();

        //角色属性设置
		StartCoroutine( StartLoadData() );
	}

	//游戏数据加载动作输出
	IEnumerator StartLoadData()
	{
		StartCoroutine( StartSetCharacterState() );
		// Each loading step sets the value to 5 rather than adding to it.
		loadingPercent = 5f;
		yield return 0;
	}

	IEnumerator StartSetCharacterState()
	{
		//角色属性设置完成
		MnInputManager.OutLog( "用户属性设置完成" );

		//设置游戏界面渲染的相机
		if( MnUIManager.UiNode != null )
		{
			MnUIManager.UiNode.SetCameraFOV();
		}
		
		StartCoroutine( SetTaskStart() );
		loadingPercent = 5f;
		yield return 0;
	}

	//获取游戏数据
	IEnumerator SetTaskStart()
	{
		//游戏初始进度获取完成
		MnInputManager.OutLog("游戏初始进度获取完成");
        //获取游戏难易程度
        Difficulty = MnGameData.DataNode.UserState.InDifficulty;
        //获取Map地图名字
        TmpMapID = MnGameData.DataNode.UserState.InMapID ;
        
		EndSetCamera();
		GameTime = 0f;
		// Ready and then Play are set in the same frame, so by the next Update UpdateGameState
		// sees only Play, and IntoStateReady does not run on this path.
		SetGameState( MnGameState.Ready );
		PlayGame();
		loadingPercent = 5f;
		yield return 0;
	}

	//游戏时间更改
	public void SetGameTime( float fV )
	{
		// Scales game time and sound speed together; GameTime is unaffected because it is summed
		// from unscaled time.
		Time.timeScale = fV;
		MnSoundManage.SoundManageNode.SetSoundSpeed( fV );
	}

	//开始游戏
	public void PlayGame()
	{
		MnSceneProperty.SceneNode.StartEvent.Invoke();
		//游戏开始之后解冻摄像镜头
		MnUserControl.UserConNode.LockCamera(false);
		
		if ( MnNoviceManager.NoviceNode != null )
		{
			MnNoviceManager.NoviceNode.StartNovice("");
		}

        //游戏开始前战时界面拉取
        MnUIManager.UiNode.OpenUI("UI_Fight", MnUserControl.UserConNode.UIRootTran);

        // 角色砍杀
        MnUserControl.UserConNode.EquipWeapon();

		MnInputManager.OutLog( "游戏开始" );
		// Play is set last, so IntoStatePlay runs on the next Update after all the setup above.
		SetGameState( MnGameState.Play );
	}

	//游戏过关状态
	public void ClearanceGame()
	{
		// Only the state changes here; the upload and monster removal happen in IntoStateClearance
		// on the next Update.
		SetGameState( MnGameState.Clearance );
	}

	//游戏结束状态
	public void OverGame()
	{
        //游戏结束状态
		SetGameState( MnGameState.Over );
	}

	//切换场景的方法 需要场景的名字
	public void EnterScene( string fMapID )
	{
		MnInputManager.OutLog("当前地图ID=" + fMapID);
		// The id is stored before it is checked, so an empty or unknown id is still saved to the
		// user state.
		MnGameData.DataNode.UserState.InMapID = fMapID;
		// An empty id quits the application, while an unknown id only logs and stays in the
		// current scene.
		if ( fMapID != "" )
		{
			MnInputManager.OutLog( "进入场景ID" + fMapID);
			if (MnGameData.DataNode.MapDictionary.ContainsKey(fMapID))
			{
                //当场景名不为空执行下面的代码
				MnMapNode m_MapNode = MnGameData.DataNode.MapDictionary[fMapID];
				string m_SceneName = m_MapNode.SceneID;
				MnUI_Loading.LoadNode.StartLoadScene(m_SceneName);
			}
			else
			{
				UnityEngine.Debug.Log("数据中没有此场景");
			}
		}
		else
		{
			UnityEngine.Debug.Log("场景信息赋值失败");
			OutGame();
		}
	}

	public void BackScene()
	{
		// Setting State directly to None makes the next Update run IntoStateNone, which locks the
		// camera; a second call while the state is None does nothing.
		if( State != MnGameState.None )
		{
            State = MnGameState.None;
			MnUIManager.UiNode.CloseUI("UI_Pause");

			if( MnGameData.DataNode.UserState.InMapID == "" )
			{
				GameNode.OutGame();
			}
			else if( MnGameData.DataNode.MapDictionary.ContainsKey( MnGameData.DataNode.UserState.InMapID ) )
			{
				// The map's BackSceneID is passed to EnterScene as a map id, so it must be a key
				// in MapDictionary to load anything.
				string m_BackSceneName = MnGameData.DataNode.MapDictionary[ MnGameData.DataNode.UserState.InMapID ].BackSceneID;
				EnterScene( m_BackSceneName );
			}
		}
	}

	public void AddHp( int fN )
	{
		MnInputManager.OutLog( "喝血" );
		// For example, Hp 80 with fN 30 gives 110, which is clamped to 100; the result goes only
		// to SetUIHp, and there is no lower bound.
		int m_Hp = MnGameData.DataNode.UserState.UserCharacter.Hp + fN;
		if( m_Hp > 100)
		{
			m_Hp = 100;
		}

		MnUserControl.UserConNode.SetUIHp( m_Hp );
	}

	//退出当前游戏
	public void OutGame()
	{
		//退出游戏
		Application.Quit();
		UnityEngine.Debug.Log("退出当前游戏");
	}


	/// <summary>
	/// Each IntoState method runs once when its state is first seen, and the matching IsState
	/// method runs every frame after that.
	/// </summary>
	private void IntoStateNone()
	{
		MnUserControl.UserConNode.LockCamera(true);
	}

	private void IsStateNone()
	{
	}

	private void IntoStateReady()
	{
		MnUserControl.UserConNode.LockCamera(true);
	}

	private void IsStateReady()
	{

	}

	private void IntoStatePlay()
	{
	}

	private void IsStatePlay()
	{
		if ( MnTaskManager.UserTaskNode != null )
		{
			MnTaskManager.UserTaskNode.TaskManage();
		}
		
		
		// Unscaled time keeps GameTime counting at real speed whatever SetGameTime sets as the
		// time scale.
		GameTime = GameTime + Time.unscaledDeltaTime;
	}

	private void IntoStatePause()
	{
		MnUserControl.UserConNode.LockCamera(true);
	}

	private void IsStatePause()
	{
	}

	private void IntoStateClearance()
	{
	    MnInputManager.OutLog("DJS-----------------过关");
		MnUserControl.UserConNode.LockCamera( true );
        // A clearance reports the current Score, whereas IntoStateOver reports 0 for the same map
        // and difficulty.
        MnNetManage.NetNode.ClientClearanceGame(TmpMapID, Difficulty, Score);
        MnSceneProperty.SceneNode.RemoveAllMonster();
	}

	private void IsStateClearance()
	{

	}

	private void IntoStateOver()
	{
        int tempScore = 0;
        MnNetManage.NetNode.ClientClearanceGame(TmpMapID, Difficulty, tempScore);
		MnUserControl.UserConNode.MnColorMaskNode.StartSetColorMask( 1, 2 );

		MnUserControl.UserConNode.LockCamera( true );
		MnInputManager.OutLog( "DJS-----------------玩家死亡3" );
	}

	private void IsStateOver()
	{
	}

	//在update函数中检查游戏状态  根据不同的游戏状态调用相应的游戏状态事件
	private void UpdateGameState()
	{
		// An unchanged state gets its per-frame handler, and a changed one gets its entry handler.
		if( OldState == State )
		{
			switch( State )
			{
				case MnGameState.None:
				IsStateNone();
				break;
				case MnGameState.Ready:
				IsStateReady();
				break;
				case MnGameState.Play:
				IsStatePlay();
				break;
				case MnGameState.Pause:
				IsStatePause();
				break;
				case MnGameState.Clearance:
				IsStateClearance();
				break;
				case MnGameState.Over:
				IsStateOver();
				break;
			}
		}
		else
		{
			// OldState is updated before the entry handler runs, so the entry runs only once; a
			// state set inside the handler is picked up on the next frame.
			OldState = State;
			switch( State )
			{
			case MnGameState.None:
				IntoStateNone();
				break;
			case MnGameState.Ready:
				IntoStateReady();
				break;
			case MnGameState.Play:
				IntoStatePlay();
				break;
			case MnGameState.Pause:
				IntoStatePause();
				break;
			case MnGameState.Clearance:
				IntoStateClearance();
				break;
			case MnGameState.Over:
				IntoStateOver();
				break;
			}
		}
	}

	//设置游戏场景状态
	public void SetGameState( MnGameState fState )
	{
		State = fState;
	}

	//重置游戏 将场景和玩家属性状态初始化
	public void ResetGame()
	{
        // 重置当前场景的关键数据
		MnSceneProperty.SceneNode.ResetScene();
        //重置玩家的关键性状态 分数属性 药品数量属性 等等
		MnUserControl.UserConNode.ResetUserState();
	}


	//查询按钮是否被 射线点击 主要用于暂停菜单的按钮功能
	private void TmpUpdate()
	{
		if ( MnUIManager.UiNode != null )
		{
			MnUIManager.UiNode.UiSeleManager();
		}

		//将在 UI界面 相应的UI数字血量进行更新
		if ( MnUserControl.UserConNode != null )
		{
			MnUserControl.UserConNode.TmpUpdate();
		}
	}

	void Update()
	{
		// TmpTick is only ever increased, so after the first 0.1 seconds of unscaled time
		// TmpUpdate runs on every frame.
		TmpTick = TmpTick + Time.unscaledDeltaTime;
		if ( TmpTick > 0.1f )
		{
			TmpUpdate();
		}
		UpdateGameState();
	}


	//设置镜片 并改变相机角度
	private void SetIsChangeGlass( int glassN )
	{
		// The field of view of the three eye cameras is changed only on Android and only for
		// indices 0 to 3, but SetCameraFOV is called in every case.
		switch ( glassN )
		{
		case 0:
			if ( Application.platform == RuntimePlatform.Android )
			{
				MnEyeRaycast.EyeRaycastNode.CameraMNode.fieldOfView=46;
				MnEyeRaycast.EyeRaycastNode.CameraLNode.fieldOfView=46;
				MnEyeRaycast.EyeRaycastNode.CameraRNode.fieldOfView=46;
			}
			break;
		case 1:
			if ( Application.platform == RuntimePlatform.Android )
			{
				MnEyeRaycast.EyeRaycastNode.CameraMNode.fieldOfView=98;
				MnEyeRaycast.EyeRaycastNode.CameraLNode.fieldOfView=98;
				MnEyeRaycast.EyeRaycastNode.CameraRNode.fieldOfView=98;
			}
			break;
		case 2:
			if ( Application.platform == RuntimePlatform.Android )
			{
				MnEyeRaycast.EyeRaycastNode.CameraMNode.fieldOfView=88;
				MnEyeRaycast.EyeRaycastNode.CameraLNode.fieldOfView=88;
				MnEyeRaycast.EyeRaycastNode.CameraRNode.fieldOfView=88;
			}
			break;
		case 3:
			if ( Application.platform == RuntimePlatform.Android )
			{
				MnEyeRaycast.EyeRaycastNode.CameraMNode.fieldOfView=96;
				MnEyeRaycast.EyeRaycastNode.CameraLNode.fieldOfView=96;
				MnEyeRaycast.EyeRaycastNode.CameraRNode.fieldOfView=96;
			}
			break;
		}
		MnUIManager.UiNode.SetCameraFOV();
	}

	//根据镜片名称获得镜片Key
	private string GetGlassKeyByName(string glassName)
	{
		// Name and key lists are searched as parallel lists, where the index of the matching name
		// selects the key; an empty string is returned when no name matches.
		for (int i=0;i<Mojing.glassesNameList.Count;i++)
		{
			if ( Mojing.glassesNameList[i] == glassName )
			{
				return Mojing.glassesKeyList[i];
			}
		}
		return "";

	}

	//设置切换不同的镜片
	public void ChangeGlass( int glassN )
	{
		//切换镜片
		if (Application.platform != RuntimePlatform.Android )
		{
			// Off Android, glassN indexes the name list directly and must be within its range; the
			// SDK key is written only when it differs from the current one.
			string tmpGlassName = Mojing.glassesNameList[ glassN ];
			MnInputManager.OutLog( "glassName:----" +tmpGlassName );
			string m_KeyName = GetGlassKeyByName( tmpGlassName );
			if ( MojingSDK.cur_GlassKey != m_KeyName )
			{
				MojingSDK.cur_GlassKey = m_KeyName;
				Mojing.SDK.GlassesKey = MojingSDK.cur_GlassKey;
			}
		}

		//改变相机角度
		SetIsChangeGlass( glassN );

        
        // The resulting field of view is logged only when a main camera exists.
        if (Camera.main != null)
            MnInputManager.OutLog("----- 相机开角改为:" + Camera.main.fieldOfView);
        
	}
}
