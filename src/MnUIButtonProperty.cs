/*
 * Drives one menu button's look and events. SetBnState moves the button between the None, Enter,
 * Sele, On and Lock states, sets the matching colour on each linked MnUIColorProperty, plays
 * linked animations and records on the owning MnUIProperty which button is selected. Lock is
 * sticky until UnlockBn clears it. DownBn and UpBn fire their events only while the owning UI is
 * the manager's current one.
 */
using UnityEngine;

using System.Collections.Generic;

public class MnUIButtonProperty : MonoBehaviour {

	public Animation LinkAniNode;
	public List<MnUIColorProperty> LinkColorNode = new List<MnUIColorProperty>();

	public UnityEngine.Events.UnityEvent BnDown;
	public UnityEngine.Events.UnityEvent BnUp;



	public ButtonState State;
	public ButtonShowState ShowState;

	public MnUIProperty IsUiNode;

	public MnUIButtonProperty LinkU;
	public MnUIButtonProperty LinkD;
	public MnUIButtonProperty LinkL;
	public MnUIButtonProperty LinkR;
	public bool DownSele;


	int TextureSizeX;

	public enum ButtonShowState{
		None,New,Lock
	}
	public enum ButtonState {
		None,Enter,Sele,On,Lock
	}

	public void UnlockBn(){
		State = ButtonState.None;
		SetBnState(State);
	}

	public void SetBnShowState(ButtonShowState fShowState){
		switch(fShowState){
		case ButtonShowState.None:
			break;
		case ButtonShowState.New:
			break;
		}
		ShowState = fShowState;
	}

	// 设置按钮状态
	public void SetBnState(ButtonState fState){

		// UnlockBn must set State to None before calling here, because this test reads the stored
		// State, not fState.
		if(State != ButtonState.Lock){
		switch(fState){
		case ButtonState.None:
			if(ShowState == ButtonShowState.None){
				SetLinkColor(ButtonState.None);
			}
			else if(ShowState == ButtonShowState.New){
				SetLinkColor(ButtonState.Sele);
			}

			// The selection is cleared only while it still points at this button, so another
			// button's selection is kept.
			if(IsUiNode != null && IsUiNode.SelectButton == this){
				IsUiNode.SelectButton = null;
			}

			if(LinkAniNode != null){
				LinkAniNode.Play("MnButtonOut");
			}

			break;
		case ButtonState.Enter:
			SetLinkColor(fState);
			if(LinkAniNode != null){
				LinkAniNode.Play("MnButtonEnter");
			}
			break;
		case ButtonState.Sele:
			SetLinkColor(fState);

			if(IsUiNode != null){
				IsUiNode.SelectButton = this;
			}
			break;
		case ButtonState.On:
			SetLinkColor(fState);
			break;

		case ButtonState.Lock:
			SetLinkColor(fState);
			break;
		}
		State = fState;
	}
	else{
			State = ButtonState.Lock;
			SetLinkColor(State);
		}
}

	void SetLinkColor(){
		SetLinkColor(State);
	}

	// 设置联动色彩状态
	void SetLinkColor(ButtonState fState){
		if(LinkColorNode.Count > 0){
			foreach(MnUIColorProperty ColorNode in LinkColorNode){
				if(ColorNode != null){
					// The cast maps by numeric value; it lines up because ColorState declares
					// None, Enter, Sele, On and Lock in the same order as ButtonState.
					ColorNode.SetBnState((MnUIColorProperty.ColorState)fState);
				}
			}
		}
	}

	// 按下按钮
	public void DownBn(){
		if(IsUiNode == MnUIManager.UiNode.IsUiNode){
			
			if(IsUiNode != null && DownSele){
				IsUiNode.SelectButton = this;
			}
			
			BnDown.Invoke();
		}
	}

	// 弹起按钮
	public void UpBn(){
		
		if(IsUiNode == MnUIManager.UiNode.IsUiNode){
			BnUp.Invoke();
		}
	
	}

	// Use this for initialization

	void Start () {
		SetBnState(State);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
