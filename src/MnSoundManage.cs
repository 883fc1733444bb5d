/*
 * Plays and tracks every sound in the scene: one background music source plus short-lived
 * AudioSource objects for scene sounds, foreground sounds, random ambient clips and character
 * voices. Volumes come from user settings stored as 0–100 integers and scaled by 0.01, and the
 * shared pitch SoundSpeed is applied to each new source. Spawned objects are kept in a voice list
 * (SceneSoundListC) and a game-sound list (SceneSoundListG), so the volume and speed setters can
 * push new values to sounds that are still playing; destroyed entries are pruned as these lists
 * are walked. Awake publishes the instance, and Start builds the clip-name dictionary, so name
 * lookups find nothing before Start runs. Update fires a random ambient clip every RandomTime.x to
 * RandomTime.y seconds.
 */
using UnityEngine;
using System.Collections.Generic;


public class MnSoundManage : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and used by other scripts to reach the manager; a later Awake overwrites
	/// it.
	/// </summary>
	public static MnSoundManage SoundManageNode;

	public AudioSource BGMNode;
	public AudioClip Run;

	/// <summary>
	/// Pool for the timed ambient sounds; Update picks an entry by random index.
	/// </summary>
	public List<AudioClip> BGRandomSoundList;


	//场景音效字典
	public List<AudioClip> SceneSoundList=new List<AudioClip>();
	/// <summary>
	/// Keyed by AudioClip.name and filled from SceneSoundList in Start; if two clips share a name,
	/// the first one wins.
	/// </summary>
	Dictionary<string,AudioClip> SceneSoundDictionary=new Dictionary<string, AudioClip>();

	/// <summary>
	/// Voice objects still alive; only PlayCharacterSound adds to it.
	/// </summary>
	List<GameObject> SceneSoundListC=new List<GameObject>();

	[HideInInspector]
	public List<GameObject> SceneSoundListG=new List<GameObject>();

	[HideInInspector]
	public float SoundSpeed=1f;

	/// <summary>
	/// Interval range in seconds; a component at zero or below turns the ambient timer off in
	/// Update.
	/// </summary>
	public Vector2 RandomTime=new Vector2(10,20);
	/// <summary>
	/// Current interval length; Tick counts up towards it.
	/// </summary>
	float TickMax=10;
	float Tick;

	void Awake()
	{
		SoundManageNode=this;

	}






	/// <summary>
	/// fN is a percentage, so 50 gives volume 0.5. Indices of destroyed objects, or objects without
	/// an AudioSource, are collected in ascending order and removed from the last one down. For
	/// example, with four entries where 1 and 3 are dead, index 3 is removed before 1, so index 1
	/// still points at the right item.
	/// </summary>
	public void SetSoundVolumeC(int fN)
	{
		MnGameData.DataNode.UserState.SoundCharacter=fN;
		List<int> TmpList=new List<int>();
		for(int i=0;i<SceneSoundListC.Count;i++)
		{
			if(SceneSoundListC[i]!=null&&SceneSoundListC[i].GetComponent<AudioSource>()!=null)
			{
				SceneSoundListC[i].GetComponent<AudioSource>().volume=0.01f*fN;
			}
			else
			{
				TmpList.Add(i);
			}
		}
		if(TmpList.Count>0)
		{
			for(int i=TmpList.Count-1;i>=0;i--)
			{
				SceneSoundListC.RemoveAt(TmpList[i]);
			}
		}
	}

	/// <summary>
	/// The setting is stored even when BGMNode is unset.
	/// </summary>
	public void SetSoundVolumeB(int fN)
	{
		MnGameData.DataNode.UserState.SoundBG=fN;
		if(BGMNode!=null)
		{
			BGMNode.volume=0.01f*fN;
		}
	}

	/// <summary>
	/// Besides the tracked game sounds, this also sets the SoundNode volume of each monster listed
	/// in the current scene.
	/// </summary>
	public void SetSoundVolumeG(int fN)
	{
		MnGameData.DataNode.UserState.SoundGame=fN;

		List<int> TmpList=new List<int>();
		for(int i=0;i<SceneSoundListG.Count;i++)
		{
			if(SceneSoundListG[i]!=null&&SceneSoundListG[i].GetComponent<AudioSource>()!=null)
			{
				SceneSoundListG[i].GetComponent<AudioSource>().volume=0.01f*fN;
			}
			else
			{
				TmpList.Add(i);
			}
		}
		if(TmpList.Count>0)
		{
			for(int i=TmpList.Count-1;i>=0;i--)
			{
				SceneSoundListG.RemoveAt(TmpList[i]);
			}
		}

		if(MnSceneProperty.SceneNode!=null&&MnSceneProperty.SceneNode.InSceneMonsterList.Count>0)
		{
			foreach(MnMonsterProperty tmpPro in MnSceneProperty.SceneNode.InSceneMonsterList)
			{
				if(tmpPro!=null)
				{tmpPro.SoundNode.volume=0.01f*fN;}
			}
		}

	}

	/// <summary>
	/// The pitch goes to voices, music, game sounds and scene monsters, but it is not saved in user
	/// state. TmpList is cleared and reused for the second list.
	/// </summary>
	public void SetSoundSpeed(float fV)
	{
		SoundSpeed=fV;

		List<int> TmpList=new List<int>();
		for(int i=0;i<SceneSoundListC.Count;i++)
		{
			if(SceneSoundListC[i]!=null&&SceneSoundListC[i].GetComponent<AudioSource>()!=null)
			{
				SceneSoundListC[i].GetComponent<AudioSource>().pitch=fV;
			}
			else
			{
				TmpList.Add(i);
			}
		}
		if(TmpList.Count>0)
		{
			for(int i=TmpList.Count-1;i>=0;i--)
			{
				SceneSoundListC.RemoveAt(TmpList[i]);
			}
		}

		if(BGMNode!=null)
		{
			BGMNode.pitch=fV;
		}

		TmpList.Clear();
		for(int i=0;i<SceneSoundListG.Count;i++)
		{
			if(SceneSoundListG[i]!=null&&SceneSoundListG[i].GetComponent<AudioSource>()!=null)
			{
				SceneSoundListG[i].GetComponent<AudioSource>().pitch=fV;
			}
			else
			{
				TmpList.Add(i);
			}
		}
		if(TmpList.Count>0)
		{
			for(int i=TmpList.Count-1;i>=0;i--)
			{
				SceneSoundListG.RemoveAt(TmpList[i]);
			}
		}

		if(MnSceneProperty.SceneNode!=null&&MnSceneProperty.SceneNode.InSceneMonsterList.Count>0)
		{
			foreach(MnMonsterProperty tmpPro in MnSceneProperty.SceneNode.InSceneMonsterList)
			{
				if(tmpPro!=null)
				{tmpPro.SoundNode.pitch=fV;}
			}
		}
	}

	/// <summary>
	/// An unknown name or a null clip plays nothing. CreateSound already registers the object, so
	/// the Contains check stops it from being added twice.
	/// </summary>
	public void CreateSceneSound(string fAudioName,Transform fTran,float fTime)
	{
		for (int i = SceneSoundListG.Count - 1; i >= 0; i--) {
				if(SceneSoundListG[i]==null)
				{
					SceneSoundListG.RemoveAt(i);
				}
		}

		if(SceneSoundDictionary.ContainsKey(fAudioName))
		{
			AudioClip tmpAudio=SceneSoundDictionary[fAudioName];
			if(tmpAudio!=null)
			{
				GameObject tmpObj=	CreateSound(tmpAudio,fTran,fTime);
				if(tmpObj!=null&&!SceneSoundListG.Contains(tmpObj))
				{SceneSoundListG.Add(tmpObj);}
			}
		}
	}

	/// <summary>
	/// The object is parented to fTran at its local origin, so the sound moves with that transform.
	/// </summary>
	public GameObject CreateSound(AudioClip fAudio,Transform fTran,float fTime)
	{
		GameObject tmpSoundObj=new GameObject();
		tmpSoundObj.transform.SetParent(fTran);
		tmpSoundObj.transform.localPosition=Vector3.zero;
		AudioSource tmpSource=tmpSoundObj.AddComponent<AudioSource>();
		tmpSource.clip=fAudio;
		tmpSource.pitch=SoundSpeed;
		tmpSource.volume=MnGameData.DataNode.UserState.SoundGame*0.01f;
		for (int i = SceneSoundListG.Count - 1; i >= 0; i--) {
			if(SceneSoundListG[i]==null)
			{
				SceneSoundListG.RemoveAt(i);
			}
		}
		if(tmpSoundObj!=null&&!SceneSoundListG.Contains(tmpSoundObj))
		{SceneSoundListG.Add(tmpSoundObj);}

		// A looping source is never destroyed here; it stays until the returned object is
		// destroyed.
		if(fTime==0)//循环播放
		{
			tmpSource.loop=true;
		}
		else
		{
			Destroy(tmpSoundObj,fTime);
		}
		tmpSource.Play();
		return tmpSoundObj;
	}


	public void PlayFGSound(string fID)
	{
		if(MnGameData.DataNode.FGSoundDictionary.ContainsKey(fID))
		{
			GameObject tmpSoundObj=new GameObject();
			AudioSource tmpSource=tmpSoundObj.AddComponent<AudioSource>();
			tmpSource.volume=MnGameData.DataNode.UserState.SoundGame*0.01f;
			tmpSource.clip=MnGameData.DataNode.FGSoundDictionary[fID];
			tmpSource.pitch=SoundSpeed;
			tmpSource.Play();
			for (int i = SceneSoundListG.Count - 1; i >= 0; i--) {
				if(SceneSoundListG[i]==null)
				{
					SceneSoundListG.RemoveAt(i);
				}
			}
			if(tmpSoundObj!=null&&!SceneSoundListG.Contains(tmpSoundObj))
			{SceneSoundListG.Add(tmpSoundObj);}

			Destroy(tmpSoundObj,tmpSource.clip.length);
		}
	}


	/// <summary>
	/// An index outside the list plays nothing. With an empty list, Update passes 0 and the Count
	/// check fails.
	/// </summary>
	void PlayBGRandomSound(int fN)
	{
		if(BGRandomSoundList.Count>fN)
		{
			GameObject tmpSoundObj=new GameObject();
			AudioSource tmpSource=tmpSoundObj.AddComponent<AudioSource>();
			tmpSource.volume=MnGameData.DataNode.UserState.SoundGame*0.01f;
			tmpSource.clip=BGRandomSoundList[fN];
			tmpSource.pitch=SoundSpeed;
			tmpSource.Play();
			for (int i = SceneSoundListG.Count - 1; i >= 0; i--) {
				if(SceneSoundListG[i]==null)
				{
					SceneSoundListG.RemoveAt(i);
				}
			}
			if(tmpSoundObj!=null&&!SceneSoundListG.Contains(tmpSoundObj))
			{
				SceneSoundListG.Add(tmpSoundObj);
			}

			Destroy(tmpSoundObj,tmpSource.clip.length);
		}
	}


	/// <summary>
	/// BGMNode must be assigned. Its pitch is left unchanged here and keeps the last SoundSpeed.
	/// </summary>
	public void PlayBGSound(string fID)
	{
		if(MnGameData.DataNode.BGSoundDictionary.ContainsKey(fID))
		{
			BGMNode.volume=MnGameData.DataNode.UserState.SoundBG*0.01f;
			BGMNode.clip=MnGameData.DataNode.BGSoundDictionary[fID];
			BGMNode.Play();
		}
	}


	/// <summary>
	/// Earlier voice lines are muted and stopped, so a later voice volume change cannot bring them
	/// back; they are removed by their timed destroy.
	/// </summary>
	void StopIsCharacterSound()
	{
		foreach(GameObject tmpObj in SceneSoundListC)
		{
			if(tmpObj!=null&&tmpObj.GetComponent<AudioSource>()!=null)
			{tmpObj.GetComponent<AudioSource>().volume=0;
			tmpObj.GetComponent<AudioSource>().Stop();}
		}

	}

	/// <summary>
	/// Only one voice plays at a time: earlier voices are silenced first. Voice clips are looked up
	/// in the same name dictionary as scene sounds, and the object goes to SceneSoundListC so that
	/// SetSoundVolumeC can reach it.
	/// </summary>
	public void PlayCharacterSound(string fID)
	{
		if(SceneSoundDictionary.ContainsKey(fID))
		{
			StopIsCharacterSound();

			GameObject tmpSoundObj=new GameObject();
			AudioSource tmpSource=tmpSoundObj.AddComponent<AudioSource>();
			tmpSource.volume=MnGameData.DataNode.UserState.SoundCharacter*0.01f;
			tmpSource.clip=SceneSoundDictionary[fID];
			tmpSource.pitch=SoundSpeed;
			tmpSource.Play();
			for (int i = SceneSoundListG.Count - 1; i >= 0; i--) {
				if(SceneSoundListG[i]==null)
				{
					SceneSoundListG.RemoveAt(i);
				}
			}
			if(tmpSoundObj!=null&&!SceneSoundListC.Contains(tmpSoundObj))
			{SceneSoundListC.Add(tmpSoundObj);}

			Destroy(tmpSoundObj,tmpSource.clip.length);
		}
	}





	// Use this for initialization
	void Start () 
	{
		// The lists are replaced here, so any source registered before Start is no longer tracked.
		TickMax=Random.Range(RandomTime.x,RandomTime.y);
		SceneSoundListC=new List<GameObject>();
		SceneSoundListG=new List<GameObject>();
		SceneSoundDictionary=new Dictionary<string, AudioClip>();

		foreach(AudioClip tmpClip in SceneSoundList)
		{
			if(tmpClip!=null&&!SceneSoundDictionary.ContainsKey(tmpClip.name))
			{
				SceneSoundDictionary.Add(tmpClip.name,tmpClip);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(RandomTime.x>0&&RandomTime.y>0)
		{
			// Unscaled time keeps the ambient timer running while Time.timeScale is zero.
			Tick+=Time.unscaledDeltaTime;
			if(Tick>TickMax)
			{
				Tick=0;
				// A new interval is drawn after each firing. With a range of (10,20), a firing at
				// 13.7 s is followed by the next one 10 to 20 s later.
				TickMax=UnityEngine.Random.Range(RandomTime.x,RandomTime.y);
				PlayBGRandomSound(UnityEngine.Random.Range (0, BGRandomSoundList.Count));
			}
		}
	}

	
	/// <summary>
	//音效类型
	/// </summary>
	public enum WeaponSoundType
	{
		Attack=0,
		NoAmmo=1,
		ReloadStart=2,
		ReloadFin=3,
	}

	public enum MonsterSoundType
	{
		Sleep=0,
		Idel=1,
		Move=2,
		Attack=3,
		PAttack=4,
		Die=5,
	}
}
