/*
 * Creates UI panels from prefabs on demand, caches them by name and places each one at a given
 * parent, in front of the eye raycaster, or under the user's UI root. Look-driven panels are kept
 * in a list sorted by ShowLayer, and only the last one is shown and given control. UiSeleManager
 * highlights the gazed button and feeds it to that top panel. The class also resolves localized
 * strings and sizes the weapon and loading bar from the field of view. Awake sets the static
 * instance, and LoadUIDictionary must run before any panel is opened or closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode()]
public class MnUIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the last instance to wake is the one every static caller reaches;
	/// ExecuteInEditMode makes this happen in the editor as well.
	/// </summary>
	public static MnUIManager UiNode;

	public Dictionary<string, MnUIProperty> UIDictionary;
	/// <summary>
	/// The panel shown last by TmpHideUi; UiSeleManager ignores buttons whose IsUiNode differs from
	/// it.
	/// </summary>
	public MnUIProperty IsUiNode;
	//目标按钮
	MnUIButtonProperty OldTargetButton;
	//当前打开的UI列表
	public List<MnUIProperty> OpenUiList = new List<MnUIProperty>();
	/// <summary>
	/// Stays 1 until SetCameraFOV runs.
	/// </summary>
	public float SceneInCameraSize = 1f;

	//语言类型
	public MnLangType LangType = MnLangType.English;

	public enum MnLangType
	{
		Chinese,	//中文
		English,	//英文
	}

	void Awake()
	{
		UiNode = this;
	}


	//设置视野
	public void SetCameraFOV()
	{
		// In the editor the SDK value is replaced by the main camera's FOV, or by 60 when there is
		// no main camera.
		float tFOV = MojingSDK.Unity_GetGlassesFOV();
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			//编辑器
			if (Camera.main == null)
			{
				//编辑器获取
				tFOV = 60f;
				//获取对应平台的视野默认值
				Debug.Log("获取镜头纵向角度失败，返回默认值" + tFOV);
			}
			else
			{
				//可获取
				tFOV = Camera.main.fieldOfView;
			}
		}

		//设置镜头大小
		SceneInCameraSize = Mathf.Tan((tFOV * 0.5f) * Mathf.PI / 180f) * 1.5f;

		//枪的位置设置：线性关系
		Vector3 f1 = new Vector3(0.06f, -0.06f, 0.0f);
		Vector3 f2 = new Vector3(0.1f, -0.14f, -0.13f);
		// Linear interpolation between f1 at 46 degrees and f2 at 98 degrees, with no clamping
		// outside that range. For example, 72 degrees gives (0.08, -0.10, -0.065).
		MnUserControl.UserConNode.UserCharacterNode.WeaponRootTran.localPosition = f1 + (f2 - f1) * (tFOV - 46f) / (98f - 46f);

		//读条
		float tScale = SceneInCameraSize * 1.7f;
		// With a 60 degree FOV, SceneInCameraSize is tan(30°) × 1.5 ≈ 0.866, so the loading bar is
		// scaled to about 1.47.
		MnUI_Loading.LoadNode.transform.localScale = new Vector3(tScale, tScale, 1f);
	}

	//获取多语言
	public string GetLang(string fS)
	{
		if (LangType == MnLangType.Chinese) return GetChinese(fS);
		else if (LangType == MnLangType.English) return GetEnglish(fS);
		return "Error";
	}

	//获取中文
	public string GetChinese(string fS)
	{
		// Gives "Error" when the data node is missing or the key is unknown. The Chinese text is
		// read from TypeName.
		if (MnGameData.DataNode != null && MnGameData.DataNode.LangDictionary.ContainsKey(fS))
		{
			string tLang = MnGameData.DataNode.LangDictionary[fS].TypeName;

			//拆分换行
			string[] tLangArray = tLang.Split(new string[] {@"\n"}, StringSplitOptions.RemoveEmptyEntries);
			string tFinal = string.Empty;
			for (int tLangI = 0; tLangI < tLangArray.Length; tLangI++)
			{
				tFinal += tLangArray[tLangI];
				if (tLangI < tLangArray.Length - 1) tFinal += "\n";
			}

			return tFinal;
		}

		return "Error";
	}

	//获取英文
	public string GetEnglish(string fS)
	{
		if (MnGameData.DataNode != null && MnGameData.DataNode.LangDictionary.ContainsKey(fS))
		{
			string tLang = MnGameData.DataNode.LangDictionary[fS].English;

			//拆分换行
			string[] tLangArray = tLang.Split(new string[] {@"\n"}, StringSplitOptions.RemoveEmptyEntries);
			string tFinal = string.Empty;
			for (int tLangI = 0; tLangI < tLangArray.Length; tLangI++)
			{
				tFinal += tLangArray[tLangI];
				if (tLangI < tLangArray.Length - 1) tFinal += "\n";
			}

			return tFinal;
		}

		return "Error";
	}

	//加载UI字典
	public void LoadUIDictionary()
	{
		//初始生成字典
		UIDictionary = new Dictionary<string, MnUIProperty>();
	}

	//新建一个UI
	public MnUIProperty NewUI(string sTexture)
	{
		if (MnGameData.DataNode != null && MnGameData.DataNode.PrefabUiDictionary != null && MnGameData.DataNode.PrefabUiDictionary.ContainsKey(sTexture))
		{
			GameObject dPrefab = MnGameData.DataNode.PrefabUiDictionary[sTexture];
			if (dPrefab != null)
			{
				//生成该物体
				GameObject tUI = GameObject.Instantiate(dPrefab) as GameObject;
				// The clone starts inactive; opening the panel later is what shows it.
				tUI.gameObject.SetActive(false);
				MnUIProperty tUIproperty = tUI.GetComponent<MnUIProperty>();
				if (tUIproperty != null)
				{
					return tUIproperty;
				}
			}
		}

		//没得到
		Debug.Log("DJS---UI_创建失败---" + sTexture);
		return null;
	}


	//创建UI
	private MnUIProperty CreateUI(string sTexture)
	{
		if (UIDictionary != null)
		{
			// A failed creation is not cached, so the next call tries again.
			if (!UIDictionary.ContainsKey(sTexture))
			{
				//新生成
				MnUIProperty dProperty = NewUI(sTexture);
				if (dProperty != null)
				{
					UIDictionary.Add(sTexture, dProperty);
					return dProperty;
				}
			}
			else
			{
				//已经有了
				MnUIProperty dU = UIDictionary[sTexture];
				//不存在替换
				if (dU == null)
				{
					// A cached entry can compare equal to null once its object is destroyed. It is
					// rebuilt here, and the result may itself be null.
					UIDictionary[sTexture] = NewUI(sTexture);
				}
				//反给内容
				return UIDictionary[sTexture];
			}
		}

		Debug.Log("DJS---UI_创建失败---" + sTexture);
		return null;
	}

	//传入名字找它
	public MnUIProperty GetUI(string sTexture)
	{
		if (UIDictionary != null && UIDictionary.ContainsKey(sTexture))
		{
			MnUIProperty dProperty = UIDictionary[sTexture];
			if (dProperty != null)
			{
				//找到了
				return dProperty;
			}
			else
			{
				//没找到，创建它
				return CreateUI(sTexture);
			}
		}
		else
		{
			//没找到
			return CreateUI(sTexture);
		}
	}

	//在它前面方打开Ui
	public void OpenUiInName(string sTexture)
	{
		OpenUI(sTexture);
	}

	//打开它
	public MnUIProperty OpenUI(string sTexture)
	{
		MnUIProperty dUi = OpenUI(sTexture, null);
		return dUi;
	}

	/// <summary>
	/// Casts four 2-unit rays from the eye position, in directions turned by the user's transform.
	/// It returns 1 if a ray with x = +1 hits first, -1 if one with x = -1 hits, and 0 if none
	/// hits.
	/// </summary>
	int GetOpenUiIsColl()
	{
		RaycastHit hit;
		Vector3 tFor = MnEyeRaycast.EyeRaycastNode.transform.position;
		List<Vector3> cVector = new List<Vector3>()
		{
			new Vector3(1f, 1f, 2f),
			new Vector3(1f, -1f, 2f),
			new Vector3(-1f, 1f, 2f),
			new Vector3(-1f, -1f, 2f)
		};
		for (int tCI = 0; tCI < cVector.Count; tCI++)
		{
			if (Physics.Raycast(tFor, MnUserControl.UserConNode.transform.TransformDirection(cVector[tCI]), out hit, 2f) && hit.collider != null)
			{
				if (tCI < 2) return 1;
				else return -1;
			}
		}
		return 0;
	}

	//设置当前UiList状态
	public void TmpHideUi()
	{
		if (OpenUiList.Count > 0)
		{
			//隐藏前面
			for (int tUI = 0; tUI < OpenUiList.Count - 1; tUI++)
			{
				OpenUiList[tUI].HideUi();
			}
			//显示最后一个
			MnUIProperty tFinalProperty = OpenUiList[OpenUiList.Count - 1];
			tFinalProperty.OpenUI();
			IsUiNode = tFinalProperty;
			//激活对应操作
			MnControlProperty sControl = tFinalProperty.GetComponent<MnControlProperty>();

			if (sControl != null)
			{
				switch (tFinalProperty.ControlType)
				{
					// KeyBn panels lock the camera before control passes to the panel; LookBn
					// panels leave it free.
					case MnUIProperty.UIControlType.KeyBn:
						MnUserControl.UserConNode.LockCamera(true);
						break;
					case MnUIProperty.UIControlType.LookBn:
						break;
					default:
						break;
				}
				MnUserControl.UserConNode.SetUserControlNode(sControl);
			}
		}
	}


	//打开它
	public MnUIProperty OpenUI(string sTexture, Transform fRoot)
	{
		//查找
		MnUIProperty dProperty = GetUI(sTexture);

		if (dProperty != null)
		{
			if (fRoot != null)
			{
				//如果有传入值
				dProperty.transform.SetParent(fRoot);
				dProperty.transform.localPosition = Vector3.zero;
				dProperty.transform.localRotation = Quaternion.identity;
			}
			else
			{
				if (MnEyeRaycast.EyeRaycastNode != null)
				{
					// Fore panels are placed at the eye position with only its yaw, and their
					// first child is set 2 units forward. This needs at least one child.
					if (dProperty.OpenType == MnUIProperty.UIOpenType.Fore)
					{
						dProperty.transform.position = MnEyeRaycast.EyeRaycastNode.transform.position;
						dProperty.transform.eulerAngles = new Vector3(0, MnEyeRaycast.EyeRaycastNode.transform.eulerAngles.y, 0);

						Transform tCameraRoot = dProperty.transform.GetChild(0);
						if (tCameraRoot != null)
						{
							tCameraRoot.localPosition = new Vector3(0, 0f, 2f);
							tCameraRoot.eulerAngles = new Vector3(0, MnEyeRaycast.EyeRaycastNode.transform.eulerAngles.y, 0);
						}
					}
					else if (dProperty.OpenType == MnUIProperty.UIOpenType.Eye)
					{
						dProperty.transform.SetParent(MnUserControl.UserConNode.UIRootTran);
						dProperty.transform.localPosition = Vector3.zero;
						dProperty.transform.localRotation = Quaternion.identity;
					}
				}
			}

			// Only LookBn panels join OpenUiList; other types are shown directly and fire
			// OpenEventOne each time they open.
			if (dProperty.ControlType == MnUIProperty.UIControlType.LookBn)
			{
				//不在列表里
				if (OpenUiList.Contains(dProperty) == false)
				{
					List<MnUIProperty> tOpenList = new List<MnUIProperty>();
					bool tIsIn = false;
					for (int tUI = 0; tUI < OpenUiList.Count; tUI++)
					{
						//层级越大越在前面，比较当前的层级
						if (tIsIn == false && dProperty.ShowLayer < OpenUiList[tUI].ShowLayer)
						{
							tOpenList.Add(dProperty);
							tIsIn = true;
						}

						tOpenList.Add(OpenUiList[tUI]);
					}
					//如果循环结束了插在最后
					if (tIsIn == false) tOpenList.Add(dProperty);
					OpenUiList = tOpenList;
				}
				//临时开启最后一个
				TmpHideUi();
			}
			else
			{
				dProperty.ShowUi();
				dProperty.OpenEventOne.Invoke();
			}
		}
		return dProperty;
	}

	//关闭所有UI
	public void CloseUIAll()
	{
		// CloseUI only reads the dictionary, so looping over its keys here is allowed. Both
		// methods need LoadUIDictionary to have run.
		foreach ( string sKey in UIDictionary.Keys )
		{
			CloseUI( sKey );
		}
	}

	//关闭它
	public void CloseUI(string sTexture)
	{
		if (UIDictionary.ContainsKey(sTexture) && UIDictionary[sTexture] != null)
		{
			UIDictionary[sTexture].CloseUI();
		}
	}

	//增加一个标题
	public void AddOutTitleID(string fID)
	{
		AddOutTitle(GetLang(fID));
	}

	//增加一个提示
	public void AddOutTitle(string fText)
	{
		// Opening the title panel each time makes sure it exists and follows the normal placement
		// before text is added.
		MnUIProperty tTitlePro = OpenUI("UI_ScreenTitle");
		if (tTitlePro != null)
		{
			MnUI_ScreenTitle tTitle = tTitlePro.GetComponent<MnUI_ScreenTitle>();
			if(tTitle != null)
			{
				tTitle.AddNewTitle(fText);
			}
		}
	}

	//UI管理
	public void UiSeleManager()
	{
		// Does nothing unless the eye raycast currently hits the UI mask, so the highlight and
		// EnterButton keep their last values while the gaze is elsewhere.
		if ( MnEyeRaycast.EyeRaycastNode != null && MnEyeRaycast.EyeRaycastNode.IsMaskType == MnEyeRaycast.MaskType.Ui)
		{
			MnUIButtonProperty tBn = null;
			if ( MnEyeRaycast.EyeRaycastNode.TargetHit.collider != null )
			{
				tBn = MnEyeRaycast.EyeRaycastNode.TargetHit.collider.GetComponent<MnUIButtonProperty>();
			}else{
				tBn = null;
			}


			// State changes happen only when the gazed button changes; otherwise only EnterButton
			// is refreshed below.
			if ( tBn != OldTargetButton )
			{
				//不属于当前UI，无法操作
				if (tBn == null || tBn.IsUiNode != IsUiNode)
				{
					tBn = null;
					if (OldTargetButton != null && OldTargetButton.State == MnUIButtonProperty.ButtonState.Enter)
					{
						OldTargetButton.SetBnState(MnUIButtonProperty.ButtonState.None);
					}
					OldTargetButton = null;
					// The gazed button is cleared too, so a press cannot reach the button left.
					if (IsUiNode != null)
					{
						IsUiNode.EnterButton = null;
					}
					return;
				}
				// The old button's highlight is cleared only if it is still in Enter, so a button
				// in another state keeps it.
				if (OldTargetButton != null && OldTargetButton.State == MnUIButtonProperty.ButtonState.Enter)
				{
					OldTargetButton.SetBnState(MnUIButtonProperty.ButtonState.None);
				}

				if (tBn != null && tBn.State == MnUIButtonProperty.ButtonState.None)
				{
					tBn.SetBnState(MnUIButtonProperty.ButtonState.Enter);
				}

				OldTargetButton = tBn;
			}

			if( IsUiNode != null)
			{
				// Runs every frame the UI mask is hit, keeping the top panel's EnterButton equal
				// to the current valid target.
				IsUiNode.EnterButton = tBn;
			}
		}
	}
}
