/*
 * Drives the end-of-game result screen. GetEndState adds the HP bonus to the score, fills the
 * breakdown labels and starts a roll-up. In the roll-up, a row of digit sprites counts from zero
 * to the final score, centred and laid out again as the digit count grows. Update runs the roll-up
 * and a delay on the OK button only while the MnUIProperty on the same object reports the panel as
 * shown, and it resets the delay when the panel is not shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class MnUI_End : MonoBehaviour {
    public List<UISprite> FenshuList;
    public UILabel fenshu1;//时间
    public UILabel fenshu2;//基本分
    public UILabel fenshu3;//HP分
    public UILabel fenshu4;//爆头分
    public UILabel fenshu5;//连击分
    float fStartScore;
    int OldStartScore;

    public void GetEndState(int fHistory,bool IsClearance)
    {
        // The HP bonus is five points per remaining hit point, so 40 HP adds 200. It is added to
        // the score before the roll-up starts, so the animation ends on a total that includes it.
        MnGameManager.GameNode.ScoreHp = MnGameData.DataNode.UserState.UserCharacter.Hp * 5;//玩家hp获得的分数
        MnUserControl.UserConNode.AddScore(MnGameManager.GameNode.ScoreHp);
        MnNetManage.NetNode.ClientKillMonster(); //剩余怪全杀死

        gameObject.SetActive(true);
        StartShowEndScore();

        // Time is shown as minutes and seconds of the whole-second game time, formatted by
        // TimeString.
        fenshu1.text = MnUIManager.UiNode.GetLang("UiEndTime") + "：" + TimeString((int)MnGameManager.GameNode.GameTime);
        fenshu2.text = MnUIManager.UiNode.GetLang("UiEndScoreBasic") + "：" + MnGameManager.GameNode.ScoreBasic.ToString();
        fenshu3.text = MnUIManager.UiNode.GetLang("UiEndScoreHp") + "：" + MnGameManager.GameNode.ScoreHp.ToString();
        fenshu4.text = MnUIManager.UiNode.GetLang("UiEndScoreBaotou") + "：" + MnGameManager.GameNode.ScoreBaotou.ToString();
        fenshu5.text = MnUIManager.UiNode.GetLang("UiEndScoreLianji") + "：" + MnGameManager.GameNode.ScoreLianji.ToString();
    }

    /// <summary>
    /// 开始滚分动画 
    /// </summary>
    private void StartShowEndScore()
    {
        fStartScore = 0;
        IsShowEndScore = true;
    }
    /// <summary>
    /// 结束动画
    /// </summary>
    private void EndShowEndScore()
    {
        fStartScore = 0;
        IsShowEndScore = false;
    }
    /// <summary>
    /// 滚分动画 魔改UI
    /// </summary>
    private void EndScoreAnimation()
    {
        if (IsShowEndScore)
        {
            // The counter grows by the final score times the frame time, so it reaches the total
            // in about one second whatever the score; for 500 at 0.02 s per frame it adds 10 each
            // frame. Sprites are rebuilt only when the integer part changes.
            if (fStartScore < MnGameManager.GameNode.Score)
            {
                fStartScore += Time.deltaTime * MnGameManager.GameNode.Score;
                if (OldStartScore != (int)fStartScore)
                {
                    OldStartScore = (int)fStartScore;
                    SetEndScore(OldStartScore);
                }
            }
            else
            {
                SetEndScore(MnGameManager.GameNode.Score);
                EndShowEndScore();
                string nScore = MnGameManager.GameNode.Score.ToString();
                // At the end, the slots to the left of the number stay hidden and each shown digit
                // plays its enter animation.
                int HideNum = FenshuList.Count - nScore.Length;
                for (int i = 0; i < FenshuList.Count; i++)
                {
                    if (i < HideNum)
                    {
                        FenshuList[i].gameObject.SetActive(false);
                    }
                    else
                    {
                       FenshuList[i].GetComponent<Animation>().Play("MnButtonEnter");
                    }
                }
            }
        }
    }
    /// <summary>
    /// 设置分数 魔改
    /// </summary>
    /// <param name="fOutScore">传入分数</param>
    private void SetEndScore(int fOutScore)
    {
        string nScore = fOutScore.ToString();
        // Digits are right-aligned in FenshuList, so the first Count - length sprites are hidden.
        // Digit j's parent is placed at j*40 - length*20 + 20, which centres the number on zero;
        // three digits sit at -40, 0 and 40.
        int HideNum = FenshuList.Count - nScore.Length;
        for (int i = 0; i < FenshuList.Count; i++)
        {
            if (i < HideNum)
            {
                FenshuList[i].gameObject.SetActive(false);
            }
            else
            {
                // A digit slot that turns on plays the out animation once, as the number gains a
                // place.
                if (!FenshuList[i].gameObject.activeSelf)
                {
                    FenshuList[i].gameObject.SetActive(true);
                    FenshuList[i].GetComponent<Animation>().Play("MnButtonOut");
                }
               FenshuList[i].transform.parent.localPosition = new Vector3((i - HideNum) * 40 -nScore.Length*20+20, 0, 0);
               // The sprite name ends in the digit character, which picks that digit's image.
               FenshuList[i].spriteName = "UI_XinDangJiangShi_ShuZi_00" + nScore[i - HideNum];
            }
        }
    }
    private bool IsShowEndScore;

    public MnUIColorProperty OkBnBGColor;   //界面上背景按钮颜色组件
    public MnUIColorProperty OkBnTextColor;   //界面上背景按钮颜色组件
    private bool BnOkOn;
    private float BnTick;
    public void UpBnOn()                    //点击返回
    {
        // The return press does nothing until the panel has been shown for more than two seconds.
        // After that, control is reset and BackScene is called.
        if (BnOkOn) { 
        MnUserControl.UserConNode.SetUserControlNode();
        MnGameManager.GameNode.BackScene();
        }
    }

        /// <summary>
        /// Converts whole seconds to mm:ss with zero padding, so 125 gives 02:05. Negative input
        /// gives 00:00, and minutes above 99 print with three digits.
        /// </summary>
        private string TimeString(int fN)                //时间转令牌字符
        {
            if (fN >= 0)
            {
                int tNum1 = fN / 60;
                int tNum2 = fN - tNum1 * 60;
                string tNum1S = tNum1.ToString();
                if (tNum1 < 10)
                {
                    tNum1S = "0" + tNum1.ToString();
                }
                string tNum2S = tNum2.ToString();
                if (tNum2 < 10)
                {
                    tNum2S = "0" + tNum2.ToString();
                }
                return tNum1S + ":" + tNum2S;
            }
            else
            {
                return "00:00";
            }
        }
    MnUIProperty IsUiNode;
	void Start () {
        IsUiNode = GetComponent<MnUIProperty>();
	}
	
	// Update is called once per frame
	void Update () {
        if (IsUiNode != null && IsUiNode.IsShowUi)
        {
            BnTick += Time.unscaledDeltaTime;
            // After two seconds on screen, the OK button colours are set to None and presses are
            // accepted; both are reset whenever the panel is hidden.
            if (BnTick > 2)
            {
                BnOkOn = true;
                OkBnBGColor.SetBnState(MnUIColorProperty.ColorState.None);
                OkBnTextColor.SetBnState(MnUIColorProperty.ColorState.None);
            }
            EndScoreAnimation();
        }
        else
        {
            BnTick = 0;//*按钮ui重进空白事件*
            BnOkOn = false;
        }
	}   //*菜单重新打开刷新*
}
