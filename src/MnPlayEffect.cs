/*
 * Spawns a named effect prefab from the shared effect dictionary at this object's position and
 * rotation, and can also play a scene sound. It tracks the spawned instance so that it can be
 * removed or swapped later. ChangeEffect removes the current instance, stores the new name and
 * plays again, in that order.
 */
using UnityEngine;

public class MnPlayEffect : MonoBehaviour {

    [HideInInspector]
    public GameObject InEffectObj;

    public float DeleteTick = 2;
    public string EffectName = string.Empty;
	public string SoundName = string.Empty;

    public void StartPlayEffect()
    {
        // The sound only plays inside this guard, so an empty EffectName or an effect that is
        // still tracked also suppresses the sound.
        if (EffectName != string.Empty && InEffectObj == null)
        {
            if (MnGameData.DataNode.PrefabEffectDictionary.ContainsKey(EffectName))
            {
                GameObject fGo = MnGameData.DataNode.PrefabEffectDictionary[EffectName];
                if (fGo != null)
                {
                    GameObject fEffGo = Instantiate(fGo, transform.position, transform.rotation) as GameObject;
                    // When DeleteTick is zero or less, the instance lives until RemoveEffect is
                    // called. After a timed destroy, InEffectObj compares equal to null, so the
                    // next play is allowed.
                    if (DeleteTick > 0)
                    {
                        Destroy(fEffGo, DeleteTick);
                    }
                    InEffectObj = fEffGo;
                }
            }

            if(SoundName != string.Empty)
			{
				MnSoundManage.SoundManageNode.CreateSceneSound (SoundName, transform, DeleteTick);
			}			
        }
    }

    public void RemoveEffect()
    {
        if (InEffectObj != null)
        {
            Destroy(InEffectObj);
            InEffectObj = null;
        }
    }

    public void ChangeEffect(string fS)
    {
        RemoveEffect();
        EffectName = fS;
        StartPlayEffect();
    }
}
