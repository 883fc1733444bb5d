/*
 * Fades the alpha of a UITexture and a UISprite on the same object by fSpeed per second of
 * unscaled time, so the fade still advances when Time.timeScale is 0. Each component found in
 * Start is handled on its own.
 */
using UnityEngine;

public class MnTextureControl : MonoBehaviour {

	UITexture InTextureNode;
	UISprite InUiSprite;

	public void AddAlpha(float fSpeed){
		if(InTextureNode != null){
			Color Color_U = InTextureNode.color;
			// Alpha is snapped to 1 only on a call made after it has reached 1, so one step can
			// pass 1: alpha 0.95, fSpeed 2 and delta 0.05 give 1.05, and the next call sets 1.
			if(fSpeed > 0){
				if(Color_U.a < 1){
					 float Color_A = Color_U.a;
				     Color_A += fSpeed*Time.unscaledDeltaTime;
					Color_U.a = Color_A;
				}
				else{
					Color_U.a = 1;
				}
				InTextureNode.color = Color_U;
			}
			else if(fSpeed < 0){
				if(Color_U.a > 0){
					 float Color_A = Color_U.a;
				     Color_A += fSpeed*Time.unscaledDeltaTime;
					Color_U.a = Color_A;
				}
				else{
					Color_U.a = 0;
				}
				InTextureNode.color = Color_U;
			}
		}


		if(InUiSprite != null){
			Color Color_U = InUiSprite.color;
			if(fSpeed > 0){
				if(Color_U.a < 1){
					 float Color_A = Color_U.a;
				     Color_A += fSpeed*Time.unscaledDeltaTime;
					Color_U.a = Color_A;
				}
				else{
					Color_U.a = 1;
				}
				InUiSprite.color = Color_U;
			}
			else if(fSpeed < 0){
				if(Color_U.a > 0){
					 float Color_A = Color_U.a;
				     Color_A += fSpeed*Time.unscaledDeltaTime;
					Color_U.a = Color_A;
				}
				else{
					Color_U.a = 0;
				}
				InUiSprite.color = Color_U;
			}
		}
	}

	// Use this for initialization
	void Start () {
		InTextureNode = GetComponent<UITexture>();

		InUiSprite = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
