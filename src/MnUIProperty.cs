/*
 * Controls one opened UI panel and its life cycle with the global UI manager. It can switch
 * between preset groups of objects to show and hide. It moves a selection across linked buttons
 * and sends press and release to either the entry button or the selected button. Closing removes
 * the panel from the manager's open list and gives user control to the topmost remaining panel
 * that has a MnControlProperty; the timed hide then ends in Update, which deactivates the object.
 * While a User-type panel is shown, Update keeps its root at the eye raycast origin, turns it
 * after the viewer once the angle grows too large, and pulls its first child in front of walls.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MnUIProperty : MonoBehaviour
{
    public enum UIOpenType
    {//界面自己的开关类型(出场类型)
        User,
        Scene,
        Eye,
        Fore        //在眼前打开
    }
    public UIOpenType OpenType;
    public int ShowLayer;  //显示层级 (可以将相同层级的UI保持显示 某个UI显示条件就是层级为他的高于当前点的触发的主界面超过一定触发时间就会显示至前台)
    public MnUI_SelectionPos SelePosNode;       //UI当前选择位置

    public enum UIControlType
    {
        KeyBn,
        LookBn,
    }
    public UIControlType ControlType;           //控制器的类别 默认按键  可交换注视点击
    /// <summary>
    /// First child of this transform, cached in Start. Update moves it along local z and turns it,
    /// so the panel needs at least one child.
    /// </summary>
    private Transform UiLocalTran;
    public int DynamicUIStateN;                 //存储无结构性的UIstate动态输出UI
    [System.Serializable]
    public class DynamicUIProperty                       //动态UI状态类
    {
        public List<GameObject> ShowObjs;       //为这个状态存储显示列表
        public List<GameObject> HideObjs;       //为这个状态存储隐藏列表
    }
    public List<DynamicUIProperty> DynamicUIList;   //存储无结构性的UIstate动态输出UI 列表
    /// <summary>
    /// 改变动态状态 需要改变的动态状态 
    /// </summary>
    /// <param name="fN"></param>
    public void SetDynamicUIStateN(int fN)
    {
        // Only an index inside the list applies a state. Any other value, such as -1 or Count,
        // just resets the index to 0 and touches no object. Show objects are enabled before hide
        // objects are disabled, so an object in both lists ends up hidden; null entries are
        // skipped.
        if (fN >= 0 && fN < DynamicUIList.Count)
        {
            DynamicUIStateN = fN;
            foreach (var nObj in DynamicUIList[fN].ShowObjs)   //为这个状态存储显示列表
            {
                if (nObj != null)
                {
                    nObj.SetActive(true);
                }
            }
            foreach (var nObj in DynamicUIList[fN].HideObjs)   //为这个状态存储隐藏列表
            {
                if (nObj != null)
                {
                    nObj.SetActive(false);
                }
            }
        }
        else
        {
            DynamicUIStateN = 0;
        }
    }

    public MnUIButtonProperty EnterButton;          //界面上按钮控制按钮列表
    public MnUIButtonProperty SelectButton;
    /// <summary>
    /// Moves the selection one step left along the button's link; with no current selection or no
    /// left neighbour nothing changes. The old button is cleared to None before the new one is
    /// marked Sele, and SeleR, SeleU and SeleD repeat the same pattern.
    /// </summary>
    public void SeleL()
    {
        if (SelectButton != null && SelectButton.LinkL != null)
        {
            MnUIButtonProperty temp = SelectButton.LinkL;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.None);
            SelectButton = temp;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.Sele);
        }
    }
    public void SeleR()
    {
        if (SelectButton != null && SelectButton.LinkR != null)
        {
            MnUIButtonProperty temp = SelectButton.LinkR;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.None);
            SelectButton = temp;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.Sele);
        }
    }
    public void SeleU()
    {
        if (SelectButton != null && SelectButton.LinkU != null)
        {
            MnUIButtonProperty temp = SelectButton.LinkU;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.None);
            SelectButton = temp;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.Sele);
        }
    }
    public void SeleD()
    {
        if (SelectButton != null && SelectButton.LinkD != null)
        {
            MnUIButtonProperty temp = SelectButton.LinkD;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.None);
            SelectButton = temp;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.Sele);
        }
    }

    /// <summary>
    /// Press handler. In LookBn mode a press counts only when there is an EnterButton. An unlocked
    /// EnterButton takes over the selection and is shown On before DownBn; a locked one leaves the
    /// current SelectButton to receive the press.
    /// </summary>
    public void DownSeleBn()
    {
        if (ControlType == UIControlType.LookBn && EnterButton == null)
        {
            return;
        }
        if (EnterButton != null && EnterButton.State != MnUIButtonProperty.ButtonState.Lock)
        {
            SelectButton = EnterButton;
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.On);
        }
        if (SelectButton != null)
        {
            SelectButton.DownBn();
        }
    }
    /// <summary>
    /// Release handler that mirrors DownSeleBn, except that the button state is left for UpBn to
    /// set.
    /// </summary>
    public void UpSeleBn()
    {
        if (ControlType == UIControlType.LookBn && EnterButton == null)
        {
            return;
        }
        if (EnterButton != null && EnterButton.State != MnUIButtonProperty.ButtonState.Lock)
        {
            SelectButton = EnterButton;
        }
        if (SelectButton != null)
        {
            SelectButton.UpBn();
        }
    }
    [System.NonSerialized]
    private float HideUITick;
    public float HideUITime=0.5f;              //UI在打开和关闭时的过渡时间
    [System.NonSerialized]
    private bool IsHideUI;                  //打开的过渡状态
    public UnityEngine.Events.UnityEvent OpenEventOne;
    public UnityEngine.Events.UnityEvent CloseEventOne;
    /// <summary>
    /// Starts the timed hide only. The object stays active until IsCloseUIUpdate sees HideUITime
    /// pass and calls EndHideUi.
    /// </summary>
    public void HideUi()                                //关闭
    {
        CloseEventOne.Invoke();
        HideUITick = 0;
        IsHideUI = true;
    }
    [System.NonSerialized]
    public bool IsShowUi;                       //当前是否作为显示状态 
    /// <summary>
    /// Clearing IsHideUI here cancels a hide that is still running, so reopening during the fade
    /// keeps the panel active.
    /// </summary>
    public void ShowUi()                        //显示
    {
        IsShowUi = true;
        gameObject.SetActive(true);
        OpenEventOne.Invoke();
        IsHideUI = false;
        HideUITick = 0;
    }
    public void OpenUI()                        //全局打开基于自己的UI资源
    {
        ShowUi();
        OpenEventOne.Invoke();

    }
    /// <summary>
    /// The given duration replaces HideUITime, so it also applies to later calls of the
    /// parameterless CloseUI.
    /// </summary>
    public void CloseUI(float fT)                                   //全局关闭基于自己的UI资源
    {
        HideUITime = fT;
        HideUi();
        //////////////重新设定控制器号
        MnUserControl.UserConNode.SetUserControlNode();

        // Once this panel leaves the open list, the list's last entry becomes the manager's
        // current panel and is where the downward search for the panel that gets control begins.
        if (MnUIManager.UiNode.OpenUiList.Contains(this))
        {
            MnUIManager.UiNode.OpenUiList.Remove(this);
        }

        {
            if (MnUIManager.UiNode.OpenUiList.Count > 0)
            {
                int tIndex = MnUIManager.UiNode.OpenUiList.Count - 1;
                MnUIManager.UiNode.IsUiNode = MnUIManager.UiNode.OpenUiList[tIndex];
                bool IsOver = false;
                // The loop stops on the entry that matched, so tIndex ends on it; -1 or a destroyed
                // entry falls back to the default control.
                while (tIndex >= 0 && !IsOver)
                {
                    if (MnUIManager.UiNode.OpenUiList[tIndex]==null||MnUIManager.UiNode.OpenUiList[tIndex].GetComponent<MnControlProperty>() != null)
                    {
                        IsOver = true;  //代表接触销毁进程了
                    }
                    else
                    {
                        tIndex = tIndex - 1;
                    }
                }
                // Example: with the list [A(control), B, C], the search starts at C, steps to B
                // and stops at A, and A's MnControlProperty gets user control. If no entry has
                // one, tIndex ends at -1 and the default control is set.
                if (tIndex >= 0 && MnUIManager.UiNode.OpenUiList[tIndex] != null)
                {
                    MnUserControl.UserConNode.SetUserControlNode(MnUIManager.UiNode.OpenUiList[tIndex].GetComponent<MnControlProperty>());
                }
                else
                {
                    MnUserControl.UserConNode.SetUserControlNode();
                }
            }
            else {
                // No panel is left open, so the manager has no current panel and the user gets the
                // default control.
                MnUIManager.UiNode.IsUiNode = null;
                MnUserControl.UserConNode.SetUserControlNode();
            }
        }
        MnUIManager.UiNode.OpenUiList.Remove(this);
        MnUIManager.UiNode.TmpHideUi();
        CloseEventOne.Invoke();
    }

    private void IsCloseUIUpdate()                  //判断UI是否被关闭 关闭的处理一般写入给关闭的事件处理
    {
        // Runs every frame from Update while a hide is pending. It uses unscaled time, so the
        // close still completes when the time scale is zero or slowed.
        if (IsHideUI)
        {
            HideUITick += Time.unscaledDeltaTime;
            // If a frame adds no time, the tick stays at zero and the hide ends at once. Otherwise
            // the object stays up until more than HideUITime seconds have passed, for example 0.5
            // s with the default.
            if (HideUITick > 0)
            {
                if (HideUITick > HideUITime)
                {
                    EndHideUi();
                }
            }
            else
            {
                EndHideUi();
            }
        }
    }
    public void CloseUI()               //关闭
    {
        CloseUI(HideUITime);
    }
    /// <summary>
    /// Last step of a close: the panel is marked not shown and deactivated, which also stops this
    /// component's Update until ShowUi activates it again.
    /// </summary>
    public void EndHideUi()             //结束关闭
    {
        IsHideUI = false;
        HideUITick = 0;
        IsShowUi = false;
        gameObject.SetActive(false);
    }
    
    private void Start()
    {
        UiLocalTran = transform.GetChild(0);
        if(SelectButton!=null)
        {
            // The starting selection is highlighted once here; later changes go through the Sele
            // methods.
            SelectButton.SetBnState(MnUIButtonProperty.ButtonState.Sele);
        }
    }

    private void Update()
    {
        IsCloseUIUpdate();
        // Only User panels follow the viewer, and only while shown; this method does not move
        // Scene, Eye or Fore panels.
        if (OpenType == UIOpenType.User)
        {
            if (IsShowUi == true)
            {
                float tDisMax = UiToEyeDisMax;
                // The root sits at the eye raycast origin, so the panel circles the viewer and
                // only its yaw and the child's distance decide where it appears.
                transform.position = MnEyeRaycast.EyeRaycastNode.transform.position;
                float tCameraToUIAngle = Vector3.Angle(MnUserControl.UserConNode.transform.forward, transform.forward);
                // Sign of the catch-up turn. When the panel's forward points to the user's right
                // (positive local x), the yaw step is negative, so the panel turns back toward the
                // user's forward.
                int IsR = 1;
                if (MnUserControl.UserConNode.transform.InverseTransformDirection(transform.forward).x > 0)
                {
                    IsR = -1;
                }
                // Only the angle beyond AutoRotateToAngle is closed, at 4 times per second. At 30
                // degrees apart, with the default 20 and a 0.02 s frame, the panel turns 10*0.02*4
                // = 0.8 degrees this frame, so it eases in and stops once it is within the
                // threshold.
                if (tCameraToUIAngle > AutoRotateToAngle)
                {
                    InEulerAngles = new Vector3(0, (tCameraToUIAngle - AutoRotateToAngle) * Time.unscaledDeltaTime * 4 * IsR, 0);
                }
                else {
                    InEulerAngles = new Vector3(0, 0, 0);
                }

                Vector3 TartgetDir = transform.forward;
                // With a positive maximum distance, the child is aimed along its own offset from
                // the root and a wall check can shorten that distance. At zero or below, the child
                // keeps the root's forward and the check is skipped.
                if (tDisMax > 0)
                {
                    float tNor = 0.2f;
                    Vector3 UiBiaoQianPos = UiLocalTran.position - transform.position;
                    RaycastHit hit;
                    // Casts a ray along the panel's facing, reaching 0.2 past the maximum
                    // distance, against the eye raycast's wall layers.
                    if (Physics.Raycast(transform.position, transform.forward, out hit, tDisMax + tNor, MnEyeRaycast.EyeRaycastNode.WallMask))
                    {
                        if (hit.collider != null)
                        {
                            // Example: a maximum of 2 and a wall hit at 1.5 give tX = 2.2 - 1.5 =
                            // 0.7, so the child is drawn in to 1.3. Its aim vector is shifted by a
                            // term scaled by tX, by the angle between the wall normal and the
                            // offset, and by 0.005.
                            float tX = tDisMax + tNor - hit.distance;
                            if (tX > 0)
                            {
                                tDisMax = hit.distance - tNor;
                                float tAngle = Vector3.Angle(hit.normal, UiBiaoQianPos);
                                UiBiaoQianPos = UiBiaoQianPos - (hit.normal + UiBiaoQianPos) * tX * tAngle * 0.005f;
                            }
                        }
                    }
                    TartgetDir = UiBiaoQianPos;
                }
                // The child's offset is rebuilt each frame on local z only, so next frame's
                // UiBiaoQianPos is measured from this placement.
                UiLocalTran.localPosition = new Vector3(0, 0, tDisMax);
                UiLocalTran.forward = TartgetDir;
                // The catch-up yaw is applied last, after the child has been placed for this
                // frame.
                transform.eulerAngles += InEulerAngles;
            }
        }
    }
    /// <summary>
    /// Degrees of free yaw allowed between viewer and panel before Update starts turning the panel.
    /// </summary>
    public float AutoRotateToAngle = 20;            //与角色产生角度是自动UI旋转赶上玩家
    /// <summary>
    /// Per-frame yaw step computed in Update; it is zero while within AutoRotateToAngle.
    /// </summary>
    private Vector3 InEulerAngles = Vector3.zero;
    public float UiToEyeDisMax = 2;                 //眼屏距离 适用于由于UI远近调整UI大小而我不由于资源少还是如何想控制一切都在local完成 在最近的时候随着距离让UI控制
}
