using UnityEngine;

public class MnUIOpenHintText : MonoBehaviour {

	public bool IsLock;
	public string TextID;

	public void OpenHintText(){
		
		// Opens the shared hint page; calling it again for the same transform does nothing.
		MnUIProperty UI_Hit = MnUIManager.UiNode.OpenUI("UI_HintText");
		
		if(UI_Hit != null){
			
			MnUI_HintText Node_Hint = UI_Hit.GetComponent<MnUI_HintText>();
			if(Node_Hint != null){
				
				if(Node_Hint.LinkTran != gameObject.transform){
					Node_Hint.LinkTran = gameObject.transform;
				
					if(IsLock){
						Node_Hint.LockOpenNode = this;
					}	
					
					Node_Hint.SetText(MnUIManager.UiNode.GetLang(TextID));
				
					float T_DY = MnEyeRaycast.EyeRaycastNode.transform.position.y-gameObject.transform.position.y;
					
	
					
					// The text height follows the camera pitch, and the tilt is 15 degrees per
					// unit of height between the eye and this object.
					Node_Hint.TextRoot.localPosition = new Vector3(-40,MnEyeRaycast.EyeRaycastNode.transform.forward.y*300f,0);
					Node_Hint.TextRoot.localEulerAngles = new Vector3(T_DY*15f,-15,0);

				}
			}
		}
	}
	
	// 关闭文本提示
	public void CloseHintText(){
		
		
		
		// Uses GetUI to get the shared hint page, so closing a hint does not open the page.
		MnUIProperty UI_Hit = MnUIManager.UiNode.GetUI("UI_HintText");
		
		if(UI_Hit != null){
			
			MnUI_HintText Node_Hint = UI_Hit.GetComponent<MnUI_HintText>();
			if(Node_Hint != null){
				
				if(Node_Hint.LockOpenNode == this){
					Node_Hint.LockOpenNode = null;
				}
				
				Node_Hint.EndText();
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
