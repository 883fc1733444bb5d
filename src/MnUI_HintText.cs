/*
 * Shows a hint callout: a point follows LinkTran, a line grows from it to the text box, and the
 * box and text animate in and out. SetText starts the Start phase, which runs line, width, height
 * and alpha one after another and then enters Play. EndText, or losing LinkTran, starts the End
 * phase, which undoes these steps in reverse order, deactivates the object and may ask
 * LockOpenNode to open a hint again. IsAniUpdate advances the progress values each frame, and
 * SetTextUpdate then applies them to the widgets.
 */
using UnityEngine;
using System.Collections.Generic;

public class MnUI_HintText : MonoBehaviour {
    public Transform LinkTran;
    public UILabel UIText;
    public UISprite UITextBG;
    public List<string> TextList = new List<string>();
    public Transform PointTran;
    public LineRenderer LineNode;
    public Transform TextRoot;
    /// <summary>
    /// Current phase of the callout; None means hidden or idle.
    /// </summary>
    AniState State;
    public MnUIOpenHintText LockOpenNode;  // auluclose时  重新打开的控制先而非关闭后再打开   置空的话 代表无任何控制
	// Use this for initialization
	void Start () {
        
	}
    /// <summary>
    /// Line progress from 0 to 1, running from the point toward the box; TextSizeP is the 0 to 1
    /// scale of TextRoot.
    /// </summary>
    float LinePosP;
    float TextSizeP;

    float TextA;
    /// <summary>
    /// Target box size in characters and lines, set by GetTextSize and zeroed by EndText; TextSizeX
    /// and TextSizeY animate toward it.
    /// </summary>
    float TargetTextSizeX = 1;
    float TargetTextSizeY = 1;
    float TextSizeX;
    float TextSizeY;
    public void SetText(string fText)       //设置文字
    {
        // An empty string is ignored and leaves the callout as it is; any other text restarts the
        // whole Start phase from zero.
        if (fText != string.Empty)
        {
            LinePosP = 0;
            TextSizeP = 0;
            TextA = 0;
            TextSizeX = 0;
            TextSizeY = 0;
            GetTextSize(fText);
            gameObject.SetActive(true);
            State = AniState.Start;
            UIText.text = fText;
        }
    }
    //--------------动画参数：文字线段杀掉 尺度销毁 alpha
    public void EndText()                  //结束文字
    {
        TargetTextSizeX=0;
        TargetTextSizeY=0;
        State = AniState.End;
    }

    private void IsAniUpdate()             //动画Update方式使用
    {
        if (State == AniState.Start)
        {
            // At 4 per second the line takes 0.25 s. Only then does the width grow at 32
            // characters per second, then the height at 16 lines per second, then alpha over 0.25
            // s. The scale grows alongside them once the line is complete.
            float tTime = 4;
            if (LinePosP < 1)
            {
                LinePosP += Time.deltaTime * tTime;
            }
            else
            {
                LinePosP = 1;
                if (TextSizeX < TargetTextSizeX)
                {
                    TextSizeX += Time.deltaTime * tTime * 8;
                }
                else
                {
                    TextSizeX = TargetTextSizeX;
                    if (TextSizeY < TargetTextSizeY)
                    {
                        TextSizeY += Time.deltaTime * tTime * 4;
                    }
                    else
                    {
                        TextSizeY = TargetTextSizeY;
                        if (TextA < 1)
                        {
                            TextA += Time.deltaTime * tTime;
                        }
                        else
                        {
                            TextA = 1;

                            State = AniState.Play;
                        }
                    }
                }
                if (TextSizeP < 1)
                {
                    TextSizeP += Time.deltaTime * tTime;
                }
                else
                {
                    TextSizeP = 1;
                }
            }
            SetColorA();
            SetLinePoint();
        }
        if (State == AniState.Play)
        {
            SetLinePoint();
        }
        if (State == AniState.End)
        {
            // Runs in reverse order: alpha, height, width, then line, each at the same rate as in
            // the Start phase. The size targets here are the zeros set by EndText.
            float tTime = 4;
            if (TextA > 0)
            {
                TextA -= Time.deltaTime * tTime;
            }
            else
            {
                TextA = 0;
                if (TextSizeY > TargetTextSizeY)
                {
                    TextSizeY -= Time.deltaTime * tTime * 4;
                }
                else
                {
                    TextSizeY = TargetTextSizeY;
                    if (TextSizeX > TargetTextSizeX)
                    {
                        TextSizeX -= Time.deltaTime * tTime * 8;
                    }
                    else
                    {
                        TextSizeX = TargetTextSizeX;
                        if (LinePosP > 0)
                        {
                            LinePosP -= Time.deltaTime * tTime;
                        }
                        else
                        {
                            // When fully closed, the link is dropped and the object is deactivated
                            // before LockOpenNode.OpenHintText runs.
                            LinePosP = 0;
                            State = AniState.None;
                            LinkTran = null;
                            gameObject.SetActive(false);
                            if (LockOpenNode != null)
                            {
                                LockOpenNode.OpenHintText();
                            }
                        }
                    }
                }
                if (TextSizeP > 0)
                {
                    TextSizeP -= Time.deltaTime * tTime;
                }
                else
                {
                    TextSizeP = 0;
                }
            }
            SetColorA();
            SetLinePoint();
        }
    }
    private void SetColorA()               //alpha赋值
    {
        Color tColor = UIText.color;
        tColor.a = TextA;
        UIText.color = tColor;
    }

    /// <summary>
    /// 私设动画Update方式使用
    /// </summary>
    private void SetLinePoint() 
    {
        Vector3 tAPos = PointTran.position;
        // The line ends 60 units along the box's local x axis. LinePosP sets how far toward that
        // end it is drawn; 0.5 stops halfway.
        Vector3 tBPos = UITextBG.transform.TransformPoint (new Vector3 (60, 0,0));
        Vector3 tCPos = tAPos + (tBPos - tAPos) * LinePosP;
        LineNode.SetVertexCount(2);
        LineNode.SetPosition(0, tAPos);
        LineNode.SetPosition(1, tCPos);
    }
    public enum AniState
    {
        None=0,
        Start=1,
        Play=2,
        End=3
    }
    public void GetTextSize(string fText)  //参数化文本框文字中不可存储\n
    {
        // Width is the longest line in characters and height is the line count, so "ab" and "cde"
        // split by a newline give 3 by 2.
        string[] tText = fText.Split('\n');
        int tNumX=0;
        for (int i = 0; i < tText.Length; i++)
        {
            if (tText[i].Length > tNumX)
            {
                tNumX = tText[i].Length;
            }
        }
        int tNumY = tText.Length;
        TargetTextSizeX = tNumX;
        TargetTextSizeY = tNumY;
    }
    private void SetTextUpdate()
    {
        // While linked, the point tracks the target each frame and both the point and the line are
        // shown.
        if (LinkTran != null)
        {
            PointTran.position = LinkTran.position;
            if (PointTran.gameObject.activeSelf==false)
            {
                PointTran.gameObject.SetActive(true);
            }
            if (LineNode.gameObject.activeSelf == false)
            {
                LineNode.gameObject.SetActive(true);
            }
        }
        else
        {
            if (PointTran.gameObject.activeSelf == true)
            {
                PointTran.gameObject.SetActive(false);
            }
            // Losing the link hides the point and the line. The End phase starts only on the frame
            // the line is switched off, so EndText runs once.
            if (LineNode.gameObject.activeSelf == true)
            {
                LineNode.gameObject.SetActive(false);
                EndText();
            }
        }
        if (State != AniState.None)
        {
            if (State == AniState.Play)
            {
                // In Play, each size eases toward its target, closing 8 times the frame time of
                // the remaining gap each frame.
                if (TextSizeX != TargetTextSizeX)
                {
                    TextSizeX += (TargetTextSizeX - TextSizeX) * Time.deltaTime * 8;
                }
                if (TextSizeY != TargetTextSizeY)
                {
                    TextSizeY += (TargetTextSizeY - TextSizeY) * Time.deltaTime * 8;
                }
            }
            // Pixel sizes are 28 per character and 24 per line, plus padding. 10 characters by 2
            // lines give a background of 312 by 80 and a label of 328 by 96, and TextRoot is
            // scaled to half of TextSizeP.
            UITextBG.SetDimensions((int)(TextSizeX * 28f + 32), (int)(24f * TextSizeY + 32));
            UIText.SetDimensions((int)(TextSizeX * 28f + 48), (int)(24f * TextSizeY + 48));
            TextRoot.localScale = new Vector3(TextSizeP, TextSizeP, 1) * 0.5f;
        }
        else
        {
			if (State == AniState.Play)
            {
				SetLinePoint();
			}
		}
    }
	// Update is called once per frame
	void Update () {
        // Progress is advanced before it is applied, so the widgets show this frame's values.
        IsAniUpdate();
        SetTextUpdate();
	}
}
