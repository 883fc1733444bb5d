/*
 * Runs the loading screen between scenes. StartLoadScene fades the cover in for half a second,
 * then loads the named scene asynchronously while the bar and percentage follow the progress.
 * EndLoadScene, called from Start in each scene, fills the bar and fades the cover out for one
 * second before hiding it. LoadNode points to the most recently awakened instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MnUI_Loading : MonoBehaviour
{
    public static MnUI_Loading LoadNode;
    string SceneName;
    AsyncOperation async
       ;
    void Awake()
    {
        LoadNode = this;
        UiLoadingRootTran.gameObject.SetActive(true);
    }
    public MnTextureControl LoadBGNode;
    public UILabel UiLoadNum;
    public UISprite UiLoadLine;
    public UnityEngine.Animation UiAni;
    public void StartLoadScene(string fSceneName)//动画加载 并且开始动画
    {
        SceneName = fSceneName;
        // The open animation and the bar reset run only when the scene property does not report
        // IsLoad.
        if (MnSceneProperty.SceneNode.IsLoad == false)
        {
            LoadLineValue = 0;
            if (UiAni != null)
            {
                UiAni.Play("UiLoadOpen");
            }
        }
        StartTick = 0;
        IsStartLoad = true;
        // A fade-out still running from the scene start is cancelled, so it cannot hide the cover.
        IsEndLoad = false;
        UiLoadingRootTran.gameObject.SetActive(true);
    }
    public Transform UiLoadingRootTran;
    public void EndLoadScene()
    {
        LoadLineValue = 1;
        if (UiLoadingRootTran.gameObject.activeSelf == false)
        {
            UiLoadingRootTran.gameObject.SetActive(true);
         }
        UiLoadLine.fillAmount = LoadLineValue;
        UiLoadNum.text = (int)(LoadLineValue * 100f) + "%";
        if (MnSceneProperty.SceneNode.IsLoad == false)
        {
            if (UiAni != null)
            {
                UiAni.Play("UiLoadClose");
            }
            EndTick = 0;
            IsEndLoad = true;
        }
       
    }
    IEnumerator loadScene(string fSceneName)
    {
       
        yield return new WaitForEndOfFrame();//等待更新方法结束
        // Each frame until the load is done, the bar fill and percentage mirror its progress; 0.45
        // shows 45%.
        async = Application.LoadLevelAsync(fSceneName);
        while (!async.isDone)
        {
            LoadLineValue = async.progress;

            UiLoadLine.fillAmount = LoadLineValue;
            UiLoadNum.text = (int)(LoadLineValue*100f) + "%";
            yield return new WaitForEndOfFrame();
        }
        yield return async;
        //加载完毕
    }

    // Use this for initialization
    void Start()
    {
        LoadLineValue = 1;
        EndLoadScene();
        StartTick = 0;
        EndTick = 0;
    }

    float StartTick;
    bool IsStartLoad;
    float EndTick;
    bool IsEndLoad;
    // Update is called once per frame
    void Update()
    {
        if (IsEndLoad)
        {
            EndTick += Time.unscaledDeltaTime;
            // The cover is faded with a negative step each frame and switched off after more than
            // one unscaled second.
            LoadBGNode.AddAlpha(-1);
            if (EndTick > 1)
            {
                IsEndLoad = false;
                EndTick = 0;
                UiLoadingRootTran.gameObject.SetActive(false);
            }
        }
        if (IsStartLoad)
        {
            StartTick += Time.unscaledDeltaTime;
            LoadBGNode.AddAlpha(2);
            // The load starts once, after half a second of fade-in; a null or empty scene name
            // only fades the cover in.
            if (StartTick > 0.5f)
            {
                IsStartLoad = false;
                StartTick = 0;
                if (SceneName != null && SceneName != string.Empty)
                {

                    StartCoroutine(loadScene(SceneName));
                }
            }
        }
    }
    float LoadLineValue;
}
