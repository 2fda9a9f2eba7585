/*
 * Once its particle system has finished, stops it and hands this object to
 * Game.PrefabTouchEffects.ReturnTargetEffect.
 */
using UnityEngine;

public class AutoReturnTargetEffect : MonoBehaviour {
	
	void LateUpdate(){
		if (particleSystem.IsAlive () == false ){
			particleSystem.Stop();
			Game.PrefabTouchEffects.ReturnTargetEffect ( gameObject );
		}
	}
}
