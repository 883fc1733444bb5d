/*
 * Colours a UISprite, or if there is none a UILabel, with one of five inspector colours chosen by
 * the state passed in, for example by MnUIButtonProperty. With neither component present, only
 * State changes.
 */
using UnityEngine;


public class MnUIColorProperty : MonoBehaviour {

	/// <summary>
	/// There is one inspector colour per ColorState value, and SetBnState applies exactly one of
	/// them.
	/// </summary>
	public Color ColorNone;
	public Color ColorEnter;
	public Color ColorSele;
	public Color ColorOn;
	public Color ColorLock;
	
	public ColorState State;
	
	public enum ColorState{
		None,Enter,Sele,On,Lock
	}


	// 设置状态
	public void SetBnState(ColorState fState){
		// The sprite takes priority; a label is coloured only when there is no sprite. State is
		// updated either way.
		UISprite T_ItemTexture = GetComponent<UISprite>();
		if(T_ItemTexture != null){
		switch(fState){
		case ColorState.None:
			T_ItemTexture.color = ColorNone; 
			break;
		case ColorState.Enter:
			T_ItemTexture.color = ColorEnter; 
			break;
		case ColorState.Sele:
			T_ItemTexture.color = ColorSele; 
			break;
		case ColorState.On:
			T_ItemTexture.color = ColorOn; 
			break;
		case ColorState.Lock:
			T_ItemTexture.color = ColorLock; 
			break;
		}
			State = fState;
			return;
		}


		UILabel T_ItemLabel = GetComponent<UILabel>();
		if(T_ItemLabel != null){
			switch(fState){
			case ColorState.None:
				T_ItemLabel.color = ColorNone; 
				break;
			case ColorState.Enter:
				T_ItemLabel.color = ColorEnter; 
				break;
			case ColorState.Sele:
				T_ItemLabel.color = ColorSele; 
				break;
			case ColorState.On:
				T_ItemLabel.color = ColorOn; 
				break;
			case ColorState.Lock:
				T_ItemLabel.color = ColorLock; 
				break;
			}
		}


		// Reached for a label or when neither component is present; State is recorded in both
		// cases.
		State = fState;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	

}
