/*
 * Runs one weapon's idle, fire and reload cycle from Update, using unscaled time throughout.
 * Update counts down the shot cooldown, lets Accuracy recover toward 1 and dispatches on State. In
 * the Attack state, IsAttack fires one shot per cooldown, spending a round and casting AttackCount
 * rays through CreateAmmo. In the Reload state, IsReload counts down ReloadTime and then moves
 * rounds from the reserve into the magazine. Ammo counts live in the shared NodeState, and every
 * change is pushed to the user UI. IsAttack and IsReload return State to Idel themselves; entering
 * Attack or Reload is left to whatever sets State.
 */
using UnityEngine;

public class MnWeaponProperty : MonoBehaviour {

	public MnWeaponNode NodeState;
	public WeaponState State;



	public Transform AmmoRootTran;
	public Transform InfoRootTran;
	public MnAmmoProperty AmmoNode;
	public MnCharacterProperty IsCharacterNode;
	public Animator WeaponAnimator;
	public ParticleSystem Wfx;
	float AttackCD;
	bool IsAmmoEffect;
	float AttackTick;
	float TargetAttackCD;
	public float ReloadTick;
	public Vector3 UIInfoTranPos = new Vector3(-0.12f,0.32f,0.1F);
	bool IsSoundReloadFin;
	float DeltaTime;
	
	public float Accuracy = 1f;
	public Vector3 OutPoint = Vector3.zero;

	// 武器状态
	public enum WeaponState {
		Idel,
		Attack,
		Reload
	}

	void Start () {
		// The first shot waits one second after the weapon starts.
		AttackCD = 1f;

		NodeState.AmmoOnceCount = NodeState.AmmoOnceCountMax;			// 弹夹剩余的弹药数
		NodeState.AmmoAllCount = NodeState.AmmoAllCountMax;			// 背包剩余的弹药数

		MnUserControl.UserConNode.SetUIAmmo();
		
		// TargetAttackCD is seconds per shot: AttackSpeed 5 gives 0.2 s, and a speed of zero or
		// less falls back to 60 s.
		if (NodeState.AttackSpeed > 0) {
			TargetAttackCD = 1f/NodeState.AttackSpeed;
		}
		else{
			TargetAttackCD = 60f;
		}
	}
	
	// 武器空闲时
	void IsIdel(){
		HideAmmoEffect();
		
	}
	
	// 显示开火特效
	void ShowAmmoEffect(){
		// The effect object is activated once and afterwards only replayed; IsAmmoEffect keeps
		// HideAmmoEffect from calling Stop on every idle frame.
		if(!IsAmmoEffect){
			IsAmmoEffect = true;
			Wfx.gameObject.SetActive(true);
		}
		Wfx.Play();
	}
	
	// 隐藏开火特效
	void HideAmmoEffect(){
		if(IsAmmoEffect){
			IsAmmoEffect = false;
			Wfx.Stop();
		}
	}
	
	// 生成子弹
	void CreateAmmo(Ray fRay, int fThrough){
		RaycastHit T_hit;
		// Hits up to 100 units on the eye raycast mask; the result is only used when this ray's
		// hit is closer than 20 units.
		Physics.Raycast(fRay.origin,fRay.direction,out T_hit, 100,MnEyeRaycast.EyeRaycastNode.RaycastMask);
		
		
		
		Transform T_Target = null;
		
		// When nothing is hit, the RaycastHit stays at its default, with distance 0 and no
		// transform, so T_Target stays null and the bullet points along the muzzle.
		if(T_hit.distance < 20f){
			T_Target = T_hit.transform;
		}

		if(T_Target != null){
			AmmoNode.transform.forward = T_hit.point - AmmoRootTran.position;

			AmmoNode.ShowAmmo();

			// The impact point is moved 0.02 along the surface normal, and the rotation faces into
			// the surface.
			Vector3 nTargetPos = T_hit.point + T_hit.normal*0.02f;
			Quaternion nTargetRot = Quaternion.LookRotation(-T_hit.normal);



			
			switch(T_Target.tag){
			case "WallColl":
				// 撞击墙
				
				
				GameObject T_Gobj = new GameObject();
				// A temporary GameObject is used only as a transform that turns a square of
				// half-size 0.05 into four world-space corners for AmmoEffectNode. It is destroyed
				// right after.
				if(T_Gobj != null){
					float T_SS = 0.05f;
					
					T_Gobj.transform.position = nTargetPos;
					T_Gobj.transform.rotation = nTargetRot;

					Vector3[] MV3_Pos = new Vector3[4];
					MV3_Pos[0] = T_Gobj.transform.TransformPoint(new Vector3(T_SS,T_SS,0));
					MV3_Pos[1] = T_Gobj.transform.TransformPoint(new Vector3(T_SS,-T_SS,0));
					MV3_Pos[2] = T_Gobj.transform.TransformPoint(new Vector3(-T_SS,-T_SS,0));
					MV3_Pos[3] = T_Gobj.transform.TransformPoint(new Vector3(-T_SS,T_SS,0));
					Destroy(T_Gobj);
					
					MnSceneProperty.SceneNode.AmmoEffectNode.AddPoint(MV3_Pos);
					
				}


				break;
			case "AttackColl":
				// 撞击 攻击点
				MnAttackCollProperty MAttackNode = T_Target.GetComponent<MnAttackCollProperty>();
				
				if(MAttackNode != null){
					MAttackNode.AttackEvent.Invoke();
					
					if(MAttackNode.IsCharacter){
						if(MnSceneProperty.SceneNode != null){
							ParticleSystem MPFire = MnSceneProperty.SceneNode.EffectMonsterPattack;
							// The scene keeps one hit-effect reference. If it is empty, a new
							// effect is made from the PAttackEffect prefab, and each played effect
							// is destroyed one second later.
							if(MPFire == null){
								GameObject T_GFind = MnGameData.DataNode.PrefabEffectDictionary["PAttackEffect"];
								if(T_GFind != null){
									GameObject GObj_Create = GameObject.Instantiate(T_GFind) as GameObject;
									if(GObj_Create != null){
										MPFire = GObj_Create.GetComponent<ParticleSystem>();
									}
								}
							}
							
							if(MPFire != null){
								MPFire.transform.position = nTargetPos;
								MPFire.transform.rotation = nTargetRot;
								
								MnSceneProperty.SceneNode.EffectMonsterPattack = MPFire;
								
								MPFire.Play();
								
								Destroy(MPFire.gameObject,1);
							}
						}
					}
					
					
				}
				
				//创建穿透子弹
				if(fThrough > 0){
					// Penetration recurses from 0.3 past the hit point with one fewer
					// pass-through, so a ray passes through at most ThroughCount attack colliders.
					// Walls and other tags stop it.
					CreateAmmo(new Ray(T_hit.point+fRay.direction*0.3f,fRay.direction),fThrough-1);
				}
				
				break;
			}
		
		}
		else{	
			AmmoNode.transform.forward = AmmoRootTran.forward;
			
			AmmoNode.ShowAmmo();
		}
		
		
		
	}
	
	// 武器攻击时
	void IsAttack(){
	
		// The exact comparison works because Update clamps a finished cooldown to 0.
		if(AttackCD == 0){
			AttackCD = TargetAttackCD;
			
			
			
			
			// 攻击
			if(NodeState.AmmoOnceCount > 0){
				if(WeaponAnimator.GetInteger("State") != 1 ){
					WeaponAnimator.SetInteger("State",1);
				}
				
				NodeState.AmmoOnceCount--;
				MnUserControl.UserConNode.SetUIAmmo();
				
				PlaySound(MnSoundManage.WeaponSoundType.Attack);
				
				
				// Spread grows as Accuracy drops. At Accuracy 1, all offsets are 0. At 0.5, V1 is
				// 0.1, V2 falls in ±0.05 and V3 in 0.05±0.03. The offset is scaled by half the
				// distance to AttackTargetPos.
				for (int i = 0; i < NodeState.AttackCount; i++) {
					float V1 = (1-Accuracy)*0.2f;
					float V2 = Random.Range(-V1,V1)*(1-Accuracy)*1f;
					float V3 = Random.Range(-V1,V1)*0.3f+(1-Accuracy)*0.1f;
					Vector3 WP = AmmoRootTran.TransformDirection(new Vector3(V2,V3,0));
					float Dis = Vector3.Distance(IsCharacterNode.AttackTargetPos,AmmoRootTran.position);
					OutPoint = IsCharacterNode.AttackTargetPos+WP*Dis*0.5f;
					CreateAmmo(new Ray(transform.position,(OutPoint-transform.position).normalized),NodeState.ThroughCount);
					
					// Each pellet multiplies Accuracy by NodeState.Accuracy percent, so a value of
					// 90 gives ×0.9. Later pellets and shots therefore spread more until Update
					// restores Accuracy at 0.5 per second.
					Accuracy *= NodeState.Accuracy*0.01f;
				}


				
				ShowAmmoEffect();

			}
			else{
				if(WeaponAnimator.GetInteger("State") != 0 ){
					WeaponAnimator.SetInteger("State",0);
				}
				
				PlaySound(MnSoundManage.WeaponSoundType.NoAmmo);
				
				HideAmmoEffect();
				
			}
			
			AttackTick = 0;
		}
		else{
			// Between shots, AttackTick measures time since the last shot. Once it passes one
			// cooldown, the weapon drops back to Idel; if AttackSpeed is not positive, it drops
			// back at once.
			AttackTick += Time.unscaledDeltaTime;
			
			if(NodeState.AttackSpeed > 0){
				if(AttackTick > TargetAttackCD){
					State = WeaponState.Idel;
				}
			}
			else{
				State = WeaponState.Idel;
			}
			if(WeaponAnimator.GetInteger("State") != 0 ){
				WeaponAnimator.SetInteger("State",0);
			}
		}
	} 

	// 武器装弹时
	void IsReload(){

		// 上子弹UI
		MnUserControl.UserConNode.SetUIWeaponReload(0.15f*(NodeState.ReloadTime-ReloadTick)/NodeState.ReloadTime);

		// 隐藏开火特效
		HideAmmoEffect();

		// ReloadTick 0 means no reload is running, so the first Reload frame loads ReloadTime and
		// plays the start sound.
		if(ReloadTick == 0){
		 	// 上子弹 秒数
			ReloadTick = NodeState.ReloadTime;
			
			PlaySound(MnSoundManage.WeaponSoundType.ReloadStart);
			
		}



		// In the last 0.6 s, the animator goes to 0 and the finish sound plays once.
		// IsSoundReloadFin guards this and is reset when the reload ends.
		if(ReloadTick > 0){
			ReloadTick -= Time.unscaledDeltaTime;
			
			// 播放动作
			if(ReloadTick > 0.6f){
				if(WeaponAnimator.GetInteger("State") != 2 ){
					WeaponAnimator.SetInteger("State",2);
				}
			}
			else if(!IsSoundReloadFin){
				IsSoundReloadFin = true;
				
				PlaySound(MnSoundManage.WeaponSoundType.ReloadFin);
				
				if(WeaponAnimator.GetInteger("State") != 0 ){
					WeaponAnimator.SetInteger("State",0);
				}
			}
		}
		else {
			IsSoundReloadFin = false;
			// 子弹补充结束 
			ReloadTick = 0;
			
			// 计算子弹是否无限
			if(!NodeState.AmmoInfinite){
				// Only the rounds missing from the magazine come from the reserve. Example: with a
				// max of 30, a magazine of 12 and a reserve of 10, 18 rounds are needed, so the
				// magazine becomes 22 and the reserve 0.
				int T_AddNumber = NodeState.AmmoOnceCountMax-NodeState.AmmoOnceCount;
				
				if(NodeState.AmmoAllCount >= T_AddNumber){
					NodeState.AmmoAllCount -= T_AddNumber;
					NodeState.AmmoOnceCount = NodeState.AmmoOnceCountMax;
				}
				else{
					NodeState.AmmoOnceCount += NodeState.AmmoAllCount;
					NodeState.AmmoAllCount = 0;
				}
			}
			else{
				NodeState.AmmoOnceCount = NodeState.AmmoOnceCountMax;
			}
			
			State = WeaponState.Idel;
				if(WeaponAnimator.GetInteger("State") != 0 ){
				WeaponAnimator.SetInteger("State",0);
			}


			// 刷新UI
			MnUserControl.UserConNode.SetUIAmmo();
		}
	}
	
	
	// 播放音效
	void PlaySound(MnSoundManage.WeaponSoundType fType){
			AudioClip T_AudioClip = null;
			
            // A TypeID with no sound entry, or a null clip, plays nothing. The created sound lasts
            // as long as its clip.
            if(NodeState != null && MnGameData.DataNode.WeaponSoundDictionary.ContainsKey(NodeState.TypeID)){
                switch (fType)
                {
                    case MnSoundManage.WeaponSoundType.Attack:
					T_AudioClip = MnGameData.DataNode.WeaponSoundDictionary[NodeState.TypeID].Attack;
                        break;
                    case MnSoundManage.WeaponSoundType.NoAmmo:
					T_AudioClip = MnGameData.DataNode.WeaponSoundDictionary[NodeState.TypeID].NoAmmo;
                        break;
                    case MnSoundManage.WeaponSoundType.ReloadStart:
					T_AudioClip = MnGameData.DataNode.WeaponSoundDictionary[NodeState.TypeID].ReloadStart;
                        break;
                    case MnSoundManage.WeaponSoundType.ReloadFin:
					T_AudioClip = MnGameData.DataNode.WeaponSoundDictionary[NodeState.TypeID].ReloadFin;
                        break;
                }
				
				
				if(T_AudioClip != null){
					MnSoundManage.SoundManageNode.CreateSound(T_AudioClip,transform,T_AudioClip.length);
				}
            }
	}

	// 更新方式
	void Update () {
		DeltaTime = Time.unscaledDeltaTime;
	
		if(AttackCD > 0){
			AttackCD -= DeltaTime;
		}
		else{
			AttackCD = 0;
		}


		if(Accuracy < 1f){
			Accuracy += DeltaTime*0.5f;
		}
		else{
			Accuracy = 1f;
		}
		
		
		switch(State){
		case WeaponState.Idel:
			IsIdel();
			break;
		case WeaponState.Attack:
			IsAttack();
			break;
		case WeaponState.Reload:
			IsReload();
			break;

		}
	}
}
