using UnityEngine;
using System.Collections.Generic;

//***************************************************************
// 预游戏对象管理器
// Main Function: 保存游戏中预设的所有对象与音效Clip，方便查找与创建
//***************************************************************

public class MnPrefabManage : MonoBehaviour {
	
	public static MnPrefabManage PrefabNode;		// 实例
	
	public List<GameObject> MonsterList;		// 怪物对象列表
	public List<GameObject> UiList;				// UI对象列表
	public List<GameObject> WeaponList;			// 武器对象列表，包括枪械和近战武器
	public List<GameObject> PropList;			// 道具对象列表
	public List<GameObject> EffectList;			// 特效对象列表
	public List<WeaponSound> WeaponSoundList;	// 武器对应音效表
	public List<MonsterSound> MonsterSoundList;	// 怪物对应音效表
	public List<AudioClip> BGSoundList;			// 背景音乐音效
	public List<AudioClip> FGSoundList;			// 前景音效
	
	void Awake()
	{
		PrefabNode = this;
	}
	
	// 武器音效类
	[System.Serializable]
	public class WeaponSound{
		/// <summary>
		/// Matched against the weapon's ID by callers.
		/// </summary>
		public string ID;					// 武器ID
		public AudioClip Attack;			// 普通射击音效
		public AudioClip NoAmmo;			// 空仓音效
		public AudioClip ReloadFin;			// 换弹完成音效
		public AudioClip ReloadStart;		// 开始装弹时摇杆声音
	}
	// 怪物音效类
	[System.Serializable]
	public class MonsterSound{
		/// <summary>
		/// Matched against the monster's ID by callers.
		/// </summary>
		public string ID;					// 怪物ID
		public AudioClip Sleep;				// 睡眠音效
		public AudioClip Idel;				// 待机音效
		public AudioClip Move;				// 移动音效
		public AudioClip Attack;			// 攻击音效
		public AudioClip PAttack;			// 被物理攻击音效
		public AudioClip Die;				// 死亡音效
	}
}
