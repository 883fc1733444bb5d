/*
 * Turns device input into view angles, a movement vector and button down/up events, which it
 * forwards to MnUserControl.UserConNode. Each frame Update picks a source by platform: the headset
 * pose and a gamepad on Android, or the mouse and keyboard on the Windows player. Direction and
 * rotate presses from every source go into the shared OnDirKeyList, and OnButtonAction reads that
 * list and the pitch to build MoveDirection, the turn value and the look-up/look-down flags. Ok,
 * Back and Menu keep a held flag in mnkeystate so each press sends one down event. ContorlType
 * decides whether sideways input turns the view (MJ) or strafes (CS).
 */
using UnityEngine;
using System.Collections.Generic;

public class MnInputManager : MonoBehaviour
{
	/// <summary>
	/// Global instance, set in Awake; OutLog and other classes reach this component through it.
	/// </summary>
	public static MnInputManager MnInputNode;

	public bool IsGM;					// true为调试模式，false为正常模式
	
	public MnContorlType ContorlType;	// 操控方式

	[SerializeField]
	public MnKeyState mnkeystate;
	private float RotateValue;			// 旋转值
	private float RotateL;				// 左旋转
	private float RotateR;				// 右旋转

	public Vector3 NeckPos = new Vector3(0,1.5f,0);			// 角色颈部位置
	public Vector3 NeckAngale = new Vector3(0,0,0);			// 角色颈相对面部旋转角度
	public bool MoveOn = true;								// 移动开启
	public bool NeckOn = true;								// 转动开启
	public Vector2 MoveDirection = Vector2.zero;			// 水平面的移动值
	public Vector3 LookEulerAngles = Vector3.zero;			// 观察角度

	private Vector2 KeyMoveDirection = Vector2.zero;		// 键盘直接移动
	private Vector2 JoypadMoveDirection = Vector2.zero;		// 轮盘移动
	private float MoveL;					// 左移动
	private float MoveR;					// 右移动
	private float MoveU;					// 上移动
	private float MoveD;					// 下移动
	
	private bool IsJoypad;		// 当前是否再使用轮盘
	
	public float minimumY = -60f;			// 最限制角度下限
	public float maximumY = 60f;			// 最限制角度上限
	public float sensitivity = 15f;			// 移动速度
	private float PlayerAddAngle;			// 鼠标角度偏移值
	private float rotationY;				// 鼠标的y轴偏移值
	
	/// <summary>
	/// Ordered list of held direction and rotate keys, shared by keyboard and stick; it can hold
	/// the same key twice because AddOnDir always appends.
	/// </summary>
	private List<MnKeyType> OnDirKeyList = new List<MnKeyType>();
	
	public string OutText = string.Empty;
	public List<string> OutTexts = new List<string>();
	private float TmpTick;
	private int TmpN;
	private int IsFps;
	
	// 按键枚举
	public enum MnKeyType{
		Left,		// 朝左
		Right,		// 朝右
		Up,			// 朝上
		Down,		// 朝下
		RotateL,	// 左旋转
		RotateR,	// 右旋转
		
		Ok,			// 确定
		Back,		// 返回
		Menu,		// 菜单
		DirUp,		// 上看
		DirDown,	// 下看
	}
	
	// 控制方式枚举
	public enum MnContorlType{
		MJ,			// 魔镜模式
		CS,			// 头控制方向模式，类似CS游戏
	}
	
	public class MnKeyState{
		public bool Ok;			// 确定
		public bool Back;		// 返回
		public bool Menu;		// 菜单
		public bool DirUp;		// 上看
		public bool DirDown;	// 下看
	}
	
	void Awake()
	{
		// IsGM is forced off here, so any value set in the inspector is replaced at startup.
		MnInputNode = this;
		IsGM = false;
	}
	
	// 手柄动作控制
	private void MnJoypadAction()
	{
		// Axis values lie in -1..1; anything within ±0.5 on both axes counts as the stick at rest.
		float h = Input.GetAxis ("HorizontalCommon");
		float v = Input.GetAxis ("VerticalCommon");
		if(v<-0.5f||v>0.5f||h<-0.5f||h>0.5f)
		{
			// The analog values are kept and later added to the key-derived movement, so the stick
			// gives both digital presses and a proportional push.
			JoypadMoveDirection = new Vector2(h,v);
			// Each direction is pressed only once while the stick stays past 0.5. For example
			// h=-0.7, v=0.6 presses Left and Up, and a later h=0.8 presses Right, which releases
			// Left first.
			if (!OnDirKeyList.Contains(MnKeyType.Left)&&JoypadMoveDirection.x<-0.5f) {
				DownKeyLeft();
			}
			if (!OnDirKeyList.Contains(MnKeyType.Right)&&JoypadMoveDirection.x>0.5f) {
				DownKeyRight();
			}
			if (!OnDirKeyList.Contains(MnKeyType.Down)&&JoypadMoveDirection.y<-0.5f) {
				DownKeyDown();
			}
			if (!OnDirKeyList.Contains(MnKeyType.Up)&&JoypadMoveDirection.y>0.5f) {
				DownKeyUp();
			}
			IsJoypad = true;
		}
		else{
			JoypadMoveDirection = Vector2.zero;
			// IsJoypad makes the release happen once, on the frame the stick returns to rest. It
			// clears every held direction and rotate key, including keys held on the keyboard.
			if(IsJoypad)
			{
				UpKeyDirection();
				IsJoypad = false;
			}
		}
		if (Input.GetButtonDown("KeyU"))
		{
			DownKeyUp();
		}
		if (Input.GetButtonUp("KeyU"))
		{
			UpKeyUp();
		}
		if (Input.GetButtonDown("KeyD"))
		{
			DownKeyDown();
		}
		if (Input.GetButtonUp("KeyD"))
		{
			UpKeyDown();
		}
		if (Input.GetButtonDown("KeyL"))
		{
			DownKeyLeft();
		}
		if (Input.GetButtonUp("KeyL"))
		{
			UpKeyLeft();
		}
		if (Input.GetButtonDown("KeyR"))
		{
			DownKeyRight();
		}
		if (Input.GetButtonUp("KeyR"))
		{
			UpKeyRight();
		}
		if (Input.GetButtonDown("MenuJoystick"))
		{
			DownKeyMenu();
		}
		if (Input.GetButtonUp("MenuJoystick"))
		{
			UpKeyMenu();
		}
		if (Input.GetButtonDown("ConfirmJoystick"))
		{
			DownKeyOk();
		}
		if (Input.GetButtonUp("ConfirmJoystick"))
		{
			UpKeyOk();
		}
		if (Input.GetButtonDown("BackJoystick"))
		{
			DownKeyBack();
		}
		if (Input.GetButtonUp("BackJoystick"))
		{
			UpKeyBack();
		}
	}
	
	// PC端协助操作按键逻辑
	private void MnPcAction()
	{
		if (Input.GetKeyDown(KeyCode.W)||Input.GetKeyDown(KeyCode.UpArrow))
		{
			DownKeyUp();
		}
		if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			DownKeyDown();
		}
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			DownKeyLeft();
		}
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			DownKeyRight();
		}
		// Arrow keys both move and rotate.
		if (Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			DownKeyRotateLeft();
		}
		if (Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			DownKeyRotateRight();
		}
		
		if (Input.GetKeyUp(KeyCode.Q) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			UpKeyRotateLeft();
		}
		if (Input.GetKeyUp(KeyCode.E) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			UpKeyRotateRight();
		}
		if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow))
		{
			UpKeyUp();
		}
		if (Input.GetKeyUp(KeyCode.S) || Input.GetKeyUp(KeyCode.DownArrow))
		{
			UpKeyDown();
		}
		if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			UpKeyLeft();
		}
		if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			UpKeyRight();
		}

		if (Input.GetKeyDown(KeyCode.K) || Input.GetMouseButtonDown(0))
		{
			DownKeyOk();
		}
		if (Input.GetKeyDown(KeyCode.J) || Input.GetMouseButtonDown(1))
		{
			DownKeyBack();
		}
		if (Input.GetKeyDown(KeyCode.L) || Input.GetMouseButtonDown(2))
		{
			DownKeyMenu();
		}

		if (Input.GetKeyUp(KeyCode.K) || Input.GetMouseButtonUp(0))
		{
			UpKeyOk();
		}
		if (Input.GetKeyUp(KeyCode.J) || Input.GetMouseButtonUp(1))
		{
			UpKeyBack();
		}
		if (Input.GetKeyUp(KeyCode.L) || Input.GetMouseButtonUp(2))
		{
			UpKeyMenu();
		}
		if(IsGM)
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				print("ESC");
				MnUIManager.UiNode.OpenUiInName("UI_GMTool");
			}
		}
	}

	/// <summary>
	/// Stores a yaw offset so the current head yaw maps to fAngles. For example, a head yaw of 30
	/// and fAngles of 90 give an offset of 60, so MnSdkLook reports 30+60=90. Without a head pose
	/// nothing changes.
	/// </summary>
	public void SetStartAnagle(float fAngles)
	{
		if(Mojing.SDK.headPose!=null){
			Quaternion fQuaternion = Mojing.SDK.headPose.Orientation;
			PlayerAddAngle = fAngles - fQuaternion.eulerAngles.y;
		}
	}

	// 计算魔镜模式角度
	private void MnSdkLook()
	{
		if(NeckOn){
			if(Mojing.SDK.headPose!=null){
				Quaternion fQuaternion = Mojing.SDK.headPose.Orientation;
				// Quaternion.eulerAngles gives each component in 0..360, so pitch arrives in that
				// range and OnButtonAction converts it.
				LookEulerAngles = new Vector3(fQuaternion.eulerAngles.x, fQuaternion.eulerAngles.y + PlayerAddAngle, fQuaternion.eulerAngles.z);
			}
		}
	}
	
	private void MnMouseLook()
	{
		if(NeckOn)
		{
			// rotationY is clamped to minimumY..maximumY and then negated, so moving the mouse up
			// gives a negative (upward) pitch.
			rotationY += Input.GetAxis("Mouse Y") * sensitivity;	// 鼠标y轴方向的偏移
			rotationY = Mathf.Clamp (rotationY, minimumY, maximumY);
			// Mouse yaw goes into the same offset that the rotate keys change in OnButtonAction,
			// so both turn the view.
			PlayerAddAngle += Input.GetAxis("Mouse X") * sensitivity;	// 鼠标x轴方向的偏移
			LookEulerAngles = new Vector3(-rotationY, PlayerAddAngle, 0);
		}
	}

	// 设置按键事件。参数：键盘按键，事件状态（0为抬起，1为按下）
	private void SetBnEvent(MnKeyType fKyeType,int fN){
		// Only Ok, Back, Menu and the four move directions are forwarded. RotateL, RotateR, DirUp
		// and DirDown have no case and send nothing, and an fN other than 0 or 1 is ignored.
		switch(fKyeType)
		{
		case MnKeyType.Ok:
			if(fN==1){
				MnUserControl.UserConNode.BnOkDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnOkUp();
			}
			break;
		case MnKeyType.Back:
			if(fN==1){
				MnUserControl.UserConNode.BnBackDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnBackUp();
			}
			break;
		case MnKeyType.Menu:
			if(fN==1){
				MnUserControl.UserConNode.BnMenuDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnMenuUp();
			}
			break;
		case MnKeyType.Up:
			if(fN==1){
				MnUserControl.UserConNode.BnUpDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnUpUp();
			}
			break;
		case MnKeyType.Down:
			if(fN==1){
				MnUserControl.UserConNode.BnDownDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnDownUp();
			}
			break;
		case MnKeyType.Left:
			if(fN==1){
				MnUserControl.UserConNode.BnLeftDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnLeftUp();
			}
			break;
		case MnKeyType.Right:
			if(fN==1){
				MnUserControl.UserConNode.BnRightDown();
			}else if(fN==0){
				MnUserControl.UserConNode.BnRightUp();
			}
			break;
		}
	}
	
	// 添加到方向键按下队列
	private void AddOnDir(MnKeyType fKey){
		// The oldest entry is dropped once three are held, before adding the new one.
		if (OnDirKeyList.Count > 2) {
			OnDirKeyList.RemoveAt(0);
		}
		// The down event is sent only when the key is not already listed, so a repeated press adds
		// an entry but sends no second event.
		if (!OnDirKeyList.Contains(fKey)) {
			SetBnEvent(fKey, 1);
		}
		OnDirKeyList.Add (fKey);
	}
	
	// 按下左方向键
	public void DownKeyLeft(){
		// Pressing a direction first releases its opposite, so Left and Right, or Up and Down, are
		// never both held through these methods.
		UpKeyRight();
		AddOnDir(MnKeyType.Left);
	}
	// 按下右方向键
	public void DownKeyRight(){
		UpKeyLeft ();
		AddOnDir(MnKeyType.Right);
	}
	// 按下上方向键
	public void DownKeyUp(){
		UpKeyDown();
		AddOnDir(MnKeyType.Up);
	}
	// 按下下方向键
	public void DownKeyDown(){
		UpKeyUp ();
		AddOnDir(MnKeyType.Down);
	}
	// 按下左旋转
	public void DownKeyRotateLeft(){
		AddOnDir(MnKeyType.RotateL);
	}
	// 按下右旋转
	public void DownKeyRotateRight(){
		AddOnDir(MnKeyType.RotateR);
	}
	// 按下确认建
	public void DownKeyOk(){
		// The held flag stops repeated down events until the matching up call. mnkeystate is
		// created in Start, so these methods and OnButtonAction need Start to have run.
		if(!mnkeystate.Ok){
			SetBnEvent(MnKeyType.Ok,1);
			mnkeystate.Ok = true;
		}
	}
	// 按下返回键
	public void DownKeyBack(){
		if(!mnkeystate.Back){
			SetBnEvent(MnKeyType.Back,1);
			mnkeystate.Back = true;
		}
	}
	// 按下菜单键
	public void DownKeyMenu(){
		if(!mnkeystate.Menu){
			SetBnEvent(MnKeyType.Menu,1);
			mnkeystate.Menu = true;
		}
	}
	// 按下上视角方向
	private void DownKeyDirUp(){
		SetBnEvent(MnKeyType.DirUp,1);
		mnkeystate.DirUp = true;
	}
	// 按下下视角方向
	private void DownKeyDirDown(){
		SetBnEvent(MnKeyType.DirDown,1);
		mnkeystate.DirDown = true;
	}

	// 删除方向键按下队列
	private void DelOnDir(MnKeyType fKey){
		// The release event fires once, when a held key is taken out.
		if (OnDirKeyList.Contains (fKey)) {
			OnDirKeyList.Remove (fKey);
			SetBnEvent(fKey, 0);
		}
		// List.Remove takes out only the first match, so this second check clears a second copy
		// that AddOnDir may have appended.
		if (OnDirKeyList.Contains(fKey)) {
			OnDirKeyList.Remove (fKey);
		}
	}
	// 弹起左方向键
	public void UpKeyLeft(){
		DelOnDir (MnKeyType.Left);
	}
	// 弹起右方向键
	public void UpKeyRight(){
		DelOnDir (MnKeyType.Right);
	}
	public void UpKeyRotateLeft(){
		DelOnDir(MnKeyType.RotateL);
	}
	public void UpKeyRotateRight(){
		DelOnDir(MnKeyType.RotateR);
	}
	// 弹起上方向键
	public void UpKeyUp(){
		DelOnDir (MnKeyType.Up);
	}
	// 弹起下方向键
	public void UpKeyDown(){
		DelOnDir (MnKeyType.Down);
	}
	// 弹起确认建
	public void UpKeyOk(){
		// The up event is sent even when the key was not marked held.
		mnkeystate.Ok = false;
		SetBnEvent(MnKeyType.Ok,0);
	}
	// 弹起返回建
	public void UpKeyBack(){
		mnkeystate.Back = false;
		SetBnEvent(MnKeyType.Back,0);
	}
	// 弹起菜单键
	public void UpKeyMenu(){
		mnkeystate.Menu = false;
		SetBnEvent(MnKeyType.Menu,0);
	}
	// 弹起上视角方向
	private void UpKeyDirUp(){
		mnkeystate.DirUp = false;
		SetBnEvent(MnKeyType.DirUp,0);
	}
	// 弹起下视角方向
	private void UpKeyDirDown(){
		mnkeystate.DirDown = false;
		SetBnEvent(MnKeyType.DirDown,0);
	}
	// 弹起所有方向
	public void UpKeyDirection(){
		// Each held key is released first, so its release event is sent.
		foreach (MnKeyType tKey in OnDirKeyList.ToArray()) {
			DelOnDir (tKey);
		}
		// The DirUp and DirDown flags and the cached move and rotate values are cleared without
		// sending events. MoveDirection is rebuilt on the next OnButtonAction.
		OnDirKeyList = new List<MnKeyType>();
		mnkeystate.DirDown = false;
		mnkeystate.DirUp = false;
		RotateL = 0;
		RotateR = 0;
		MoveL = 0;
		MoveR = 0;
		MoveU = 0;
		MoveD = 0;
		KeyMoveDirection = Vector2.zero;
	}
	
	// 监听按键是否按下
	void OnButtonAction(){
		// The previous flags are kept so that events below fire only when a flag changes.
		bool IsDirDown = mnkeystate.DirDown;
		bool IsDirUp = mnkeystate.DirUp;
		// Pitch is taken to -180..180, as the mouse gives it, from a headset's 0..360. With limits
		// of ±60, DirUp holds for pitch from -120 up to -30, and DirDown for 30 < pitch <= 120.
		float tPitch = LookEulerAngles.x > 180f ? LookEulerAngles.x - 360f : LookEulerAngles.x;
		if(tPitch<minimumY*0.5f&&tPitch>=minimumY*2f){
			mnkeystate.DirUp = true;
		}else{
			mnkeystate.DirUp = false;
		}
		if(tPitch>maximumY*0.5f&&tPitch<=maximumY*2f){
			mnkeystate.DirDown = true;
		}else{
			mnkeystate.DirDown = false;
		}
		if(IsDirDown!=mnkeystate.DirDown){
			if(mnkeystate.DirDown){
				DownKeyDirDown();
			}else{
				UpKeyDirDown();
			}
		}
		if(IsDirUp!=mnkeystate.DirUp){
			if(mnkeystate.DirUp){
				DownKeyDirUp();
			}else{
				UpKeyDirUp();
			}
		}
		if(MoveOn){
			if(OnDirKeyList.Contains(MnKeyType.Up)){
				MoveU = 1f;
			}else{
				MoveU = 0;
			}
			if(OnDirKeyList.Contains(MnKeyType.Down)){
				MoveD = 1f;
			}else{
				MoveD = 0;
			}
			if(OnDirKeyList.Contains(MnKeyType.Left)){
				MoveL = 1f;
			}else{
				MoveL = 0;
			}
			if(OnDirKeyList.Contains(MnKeyType.Right)){
				MoveR = 1f;
			}else{
				MoveR = 0;
			}
			// Each axis is -1, 0 or 1. For example Up plus Left held gives (-1,1).
			KeyMoveDirection = new Vector2(MoveR-MoveL,MoveU-MoveD);
		}else{
			KeyMoveDirection = Vector2.zero;
		}
		if(NeckOn){
			if(OnDirKeyList.Contains(MnKeyType.RotateL)){
				RotateL = 1f;
			}else{
				RotateL = 0;
			}
			if(OnDirKeyList.Contains(MnKeyType.RotateR)){
				RotateR = 1f;
			}else{
				RotateR = 0;
			}
			RotateValue = RotateR-RotateL;
		}else{
			RotateValue = 0;
		}
		if(MoveOn){
			// The two sources are added without clamping. For example key Right (1,0) plus a stick
			// at (0.8,0.2) gives (1.8,0.2).
			MoveDirection = KeyMoveDirection + JoypadMoveDirection;
		}else{
			MoveDirection = Vector3.zero;
		}
		switch(ContorlType){
		case MnContorlType.MJ:
			if(NeckOn){
				// In MJ mode, sideways input past 0.3, from keys or stick, turns the view at 90
				// degrees per second of unscaled time (1.8 degrees in a 0.02 s frame). The wrap
				// keeps the offset within -180..180.
				if(RotateValue<-0.3f||MoveDirection.x<-0.3f){
					PlayerAddAngle -= Time.unscaledDeltaTime * 90f;
					if(PlayerAddAngle<-180){
						PlayerAddAngle += 360;
					}
				}
				if(RotateValue>0.3f||MoveDirection.x>0.3f){
					PlayerAddAngle += Time.unscaledDeltaTime * 90f;
					if(PlayerAddAngle>180){
						PlayerAddAngle -= 360;
					}
				}
			}
			// After turning, only forward and back movement is kept in this mode.
			MoveDirection = new Vector2(0,MoveDirection.y);
			break;
		case MnContorlType.CS:
			// In CS mode only the rotate keys turn the view. Sideways movement stays in
			// MoveDirection as strafing.
			if(RotateValue<-0.3f){
				PlayerAddAngle -= Time.unscaledDeltaTime * 90f;
				if(PlayerAddAngle<-180){
					PlayerAddAngle += 360;
				}
			}
			if(RotateValue>0.3f){
				PlayerAddAngle += Time.unscaledDeltaTime * 90f;
				if(PlayerAddAngle>180){
					PlayerAddAngle -= 360;
				}
			}
			break;
		}
	}

	// 当前使用的操控方式
	void UpdateContorAction()
	{
		// The iPhone player and any other platform, including the editor, read no device input.
		// OnButtonAction still runs, so state from the public DownKey and UpKey methods still
		// takes effect.
		switch(Application.platform)
		{
		case RuntimePlatform.Android:
			MnSdkLook();
			MnJoypadAction();
			break;
		case RuntimePlatform.IPhonePlayer:
			break;
		case RuntimePlatform.WindowsPlayer:
			MnMouseLook();
			MnPcAction();
			break;
		}
		OnButtonAction();
	}
	
	public static void OutLog(string fText)
	{
		if(MnInputNode.IsGM){
			bool IsLucencyText = false;
			if(IsLucencyText)
			{
				MnInputNode.OutTexts.Add(fText);
				if(MnInputNode.OutTexts.Count>16){
					MnInputNode.OutTexts.RemoveAt(0);
				}
				MnInputNode.OutText = string.Empty;
				for(int i=0;i<MnInputNode.OutTexts.Count;i++)
				{
					MnInputNode.OutText = MnInputNode.OutText + MnInputNode.OutTexts[i]+"\n";
				}
				MnUIManager.UiNode.AddOutTitle(fText);
			}
		}else{
			return;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		mnkeystate = new MnKeyState();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 检测当前使用的控制方式
		UpdateContorAction();
		// Counts frames over about one second of unscaled time. The threshold 1-dt/2 lets a frame
		// ending within half a frame of the mark close the count. At dt≈0.0167 the 59th frame
		// reaches 0.983, below 0.9917, and the 60th reaches 1.0, so IsFps becomes 60.
		if(IsGM){
			TmpTick += Time.unscaledDeltaTime;
			TmpN++;
			if(TmpTick>=1-Time.unscaledDeltaTime/2){
				IsFps = TmpN;
				TmpTick = 0;
				TmpN = 0;
				// The count is shown with an "f" suffix only when the raycaster instance and its
				// debug text both exist.
				if(MnEyeRaycast.EyeRaycastNode!=null&&MnEyeRaycast.EyeRaycastNode.DebugText!=null)
				{
					MnEyeRaycast.EyeRaycastNode.DebugText.text = IsFps.ToString()+"f";
				}
			}
		}
	}
	void OnDestroy(){
		
	}
}
