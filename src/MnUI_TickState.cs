using UnityEngine;

/// <summary>
/// 计时进度条：显示 MnTickProperty 的进度，0 到 1
/// </summary>
public class MnUI_TickState : MonoBehaviour
{
    public UISprite TickLine;   //进度条

    public void SetValue(float fV)
    {
        TickLine.fillAmount = fV;
    }
}
