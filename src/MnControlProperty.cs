/*
 * Routes seven buttons (Ok, Back, Menu, U, D, L, R) to pairs of inspector-assigned press and
 * release events. Each Bn method takes 1 for press and 0 for release and ignores any other value.
 * SetUserControl registers this component with MnUserControl.UserConNode, and RemoveUserControl
 * calls that manager's parameterless SetUserControlNode.
 */
using UnityEngine;
using UnityEngine.Events;

public class MnControlProperty : MonoBehaviour {

    /// <summary> 确认(对应手柄A,键盘Return)键按下和抬起事件 </summary>
    public UnityEvent OkDownEvent; //确定键事件
    public UnityEvent OkUpEvent;

    public UnityEvent BackDownEvent; //返回键事件
    public UnityEvent BackUpEvent;

    public UnityEvent MenuDownEvent; //菜单键事件
    public UnityEvent MenuUpEvent;

    public UnityEvent UDownEvent; //设备为方向盘时U键事件
    public UnityEvent UUpEvent;

    public UnityEvent DDownEvent; //设备为方向盘时D键事件
    public UnityEvent DUpEvent;

    public UnityEvent LDownEvent; //设备为方向盘时L键事件
    public UnityEvent LUpEvent;

    public UnityEvent RDownEvent; //设备为方向盘时R键事件
    public UnityEvent RUpEvent;

    public bool ActivateOk = true; //是否允许确定键事件（在设备为手柄状态下为A键，为鼠标键盘时为键盘上的Return键）；
    public bool ActivateBack = true; //是否允许返回键事件（在设备为手柄状态下为B键，为鼠标键盘时为键盘上的Backspace键）；
    public bool ActivateMenu = true; //是否允许菜单键事件（在设备为手柄状态下为Start键，为鼠标键盘时为键盘上的Escape键）；
    public bool ActivateU = true; //是否允许U键事件（在设备为手柄状态下为上键）；
    public bool ActivateD = true; //是否允许D键事件（在设备为手柄状态下为下键）；
    public bool ActivateL = true; //是否允许L键事件（在设备为手柄状态下为左键）；
    public bool ActivateR = true; //是否允许R键事件（在设备为手柄状态下为右键）；

    /// <summary>
    /// Passes this component to the shared user-control manager.
    /// </summary>
    public void SetUserControl()
    {
        MnUserControl.UserConNode.SetUserControlNode(this);
    }
    /// <summary>
    /// Calls the parameterless overload rather than passing this component, so the call does not
    /// depend on which component is currently registered.
    /// </summary>
    public void RemoveUserControl()
    {
        MnUserControl.UserConNode.SetUserControlNode();
    }
    /// <summary>
    /// 1 fires OkDownEvent and 0 fires OkUpEvent; the other Bn methods map their events the same
    /// way.
    /// </summary>
    public void BnOk(int fN)
    {
        switch(fN)
        {
            case (1):
                OkDownEvent.Invoke();
                break;
            case (0):
                OkUpEvent.Invoke();
                break;
        }
    }
    public void BnBack(int fN)
    {
        switch (fN)
        {
            case (1):
                BackDownEvent.Invoke();
                break;
            case (0):
                BackUpEvent.Invoke();
                break;
        }
    }
    public void BnMenu(int fN)
    {
        switch (fN)
        {
            case (1):
                MenuDownEvent.Invoke();
                break;
            case (0):
                MenuUpEvent.Invoke();
                break;
        }
    }
    public void BnU(int fN)
    {
        switch (fN)
        {
            case (1):
                UDownEvent.Invoke();
                break;
            case (0):
                UUpEvent.Invoke();
                break;
        }
    }
    public void BnD(int fN)
    {
        switch (fN)
        {
            case (1):
                DDownEvent.Invoke();
                break;
            case (0):
                DUpEvent.Invoke();
                break;
        }
    }    
    public void BnL(int fN)
    {
        switch (fN)
        {
            case (1):
                LDownEvent.Invoke();
                break;
            case (0):
                LUpEvent.Invoke();
                break;
        }
    }
    public void BnR(int fN)
    {
        switch (fN)
        {
            case (1):
                RDownEvent.Invoke();
                break;
            case (0):
                RUpEvent.Invoke();
                break;
        }
    }
}
