/*
 * Shows stacked subtitles that fade in, stay for a time based on their length, fade out, and slide
 * upward. A fixed pool of MnTitleNode labels is reused in rotation. AddNewTitle moves the oldest
 * node to the end, makes the new first node fade out, places the reused node below the previous
 * newest one, and starts it. Each Update scrolls every node up at 100 units/s while DownHeight is
 * negative, then advances each node's state.
 */
using UnityEngine;
using System.Collections.Generic;


public class MnUI_ScreenTitle : MonoBehaviour {

    [System.Serializable]
    public class MnTitleNode
    {
        public UILabel TitleNode;
        float TextA;
        float TitleTime;
        float TitleTick;

        public float PosY;

        public enum TitleState {None,Start, Play, End}
        TitleState State;

        public void StartTitle(string fS)
        {
            TitleTick = 0;
            // The Play phase lasts 1 s plus 0.2 s per character; for example, 10 characters give 3
            // s. Fading in and fading out take about 1 s each.
            TitleTime = 1.0f + fS.Length * 0.2f;
            TextA = 0.0f;

      
            State = TitleState.Start;
            TitleNode.text = fS;
            TitleNode.gameObject.SetActive(true);
        }

        public void EndTitle()
        {
            State = TitleState.End;
        }

        void SetColorA()
        {
            Color newC = TitleNode.color;
            newC.a = TextA;
            TitleNode.color = newC;
        }



        public void TitleUpdate()
        {

            // Start fades in, Play counts down the shown time, End fades out and deactivates the
            // label, and None does nothing but keep the position.
            switch (State)
            {
                case TitleState.Start:
                    if (TextA < 1.0f)
                    {
                        TextA += Time.deltaTime;
                    }
                    else
                    {
                        State = TitleState.Play;
                        TextA = 1.0f;
                    }

                    SetColorA();

                    break;
                case TitleState.Play:
                    if(TitleTime > 0.0f && TitleTick < TitleTime)
                    {
                        TitleTick += Time.deltaTime;
                        if(TitleTick >= TitleTime)
                        {
                            State = TitleState.End;
                        }
                    }


                    break;
                case TitleState.End:

                    if (TextA > 0.0f)
                    {
                        TextA -= Time.deltaTime;
                    }
                    else
                    {
                        State = TitleState.None;
                        TextA = 0.0f;
                        TitleNode.gameObject.SetActive(false);
                    }

                    SetColorA();

                    break;
            }

            TitleNode.transform.localPosition = new Vector3(0, PosY, 0);


        }
    }

    public List<MnTitleNode> TitleNodeList;
    float DownHeight;


    public void AddNewTitle(string fS)
    {
        // Rotates the pool so the oldest node is reused as the newest, which needs at least two
        // nodes.
        MnTitleNode AddNode = TitleNodeList[0];
        TitleNodeList.Add(AddNode);
        TitleNodeList.RemoveAt(0);

        // The node that is now first, the oldest still listed, starts fading out as the new title
        // arrives.
        TitleNodeList[0].EndTitle();

        string[] StrS = fS.Split('\n');
        // Each line takes 16 units plus a 4-unit gap. Example: with the previous title at 0, two
        // lines place the new one at -36.
        DownHeight = TitleNodeList[TitleNodeList.Count-2].PosY- StrS.Length * 16-4;


        AddNode = TitleNodeList[TitleNodeList.Count-1];
        AddNode.PosY = DownHeight;
        AddNode.StartTitle(fS);
       

    }

    void TitleUpdate ()
    {

        // Scrolling stops once DownHeight reaches 0. Example: at -20 it takes about 0.2 s, lifting
        // every node by 20.
        if (DownHeight < 0.0f)
        {
            float DownS = Time.deltaTime * 100;
            DownHeight += DownS;
            foreach (var NowNode in TitleNodeList)
            {
                NowNode.PosY += DownS;
            }
          }
  
        foreach(var NowNode in TitleNodeList)
        {
            NowNode.TitleUpdate();
        }
    }
    // Use this for initialization
    void Start () {
	
	}
	

	void Update () {

        TitleUpdate();


    }
}
