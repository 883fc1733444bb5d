/*
 * Opens and closes a window. Opening activates it, plays UiLocalOpen and fades the MnUI_Mask to
 * alpha 1 over CloseTime. Closing plays UiLocalClose and fades to 0, and once CloseTime of
 * unscaled time has passed it invokes IntoCloseEvent and deactivates the object.
 */
using UnityEngine;


public class MnUILocalProperty : MonoBehaviour {

	public Animation UiAni;
	bool IsCloseUI;
	public float CloseTime = 1f;
	float IsCloseUITick;
	public UnityEngine.Events.UnityEvent IntoCloseEvent;
	MnUI_Mask UiMaskNode;

	public void SetUiAlpha(float fV,float fT){
		if(UiMaskNode == null){
			// Fetched lazily because OpenLocalUi can run before Start, for example on an object
			// that has just been activated.
			UiMaskNode = GetComponent<MnUI_Mask>();
		}
		if(UiMaskNode != null){
			UiMaskNode.StartSetColorMask(fV,fT);
		}
	}


	// 关闭窗口
	public void CloseLocalUI(){
		
		// Without UiAni, or on an inactive object, no close timer starts, so only the alpha fades.
		if(UiAni != null && gameObject.activeSelf){
			UiAni.Play("UiLocalClose");
			IsCloseUITick = 0;
			IsCloseUI = true;
		}
		SetUiAlpha(0,CloseTime);
	}

	// 打开窗口界面
	public void OpenLocalUi(){
		gameObject.SetActive(true);
		
		if(UiAni != null){
			UiAni.Play("UiLocalOpen");
		}
		
		IsCloseUITick = 0;
		IsCloseUI = false;

		SetUiAlpha(1,CloseTime);
	}

	// 结束
	void IsCloseUIUpdate(){
		if(IsCloseUI){
			IsCloseUITick += Time.unscaledDeltaTime;
			
			if(IsCloseUITick > CloseTime){
				IsCloseUI = false;
				
				IntoCloseEvent.Invoke();
				
				gameObject.SetActive(false);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		IsCloseUI = false;
		IsCloseUITick = 0;
		UiMaskNode = GetComponent<MnUI_Mask>();
	}
	
	// Update is called once per frame
	void Update () {
		IsCloseUIUpdate();
	}
}
