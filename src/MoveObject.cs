using UnityEngine;
using System.Collections;

/// <summary>
/// Gets an object and moves it to a specific endPos.
/// </summary>
public class MoveObject : MonoBehaviour {
	
	/// <summary>
	/// Set by the first instance to wake; any later instance logs when Tuner.OutputGame is on and
	/// leaves the existing one in place.
	/// </summary>
	private static MoveObject use;
	
	public static MoveObject Use {
		get {
			return use;
		}
	}
	
	void Awake(){
		if(use){
			if (Tuner.OutputGame){
            	Debug.Log("Only one instance of the MoveObject script in a scene is allowed");
			}
			return;
		}
		
		use = this;
	}
	
	/// <summary>
	/// endPos is an offset added to the current position, not an absolute target.
	/// </summary>
	public void Translation(Transform thisTransform, Vector3 endPos, float moveValue, MoveType moveType){
		StartCoroutine(TranslationCoroutine(thisTransform, thisTransform.position, thisTransform.position + endPos, moveValue, moveType));
	}
	
	public void Rotation(Transform thisTransform, Vector3 degrees, float time){
		StartCoroutine(RotationCoroutine(thisTransform, degrees, time));
	}
	
	IEnumerator TranslationCoroutine(Transform thisTransform, Vector3 startPos, Vector3 endPos, float moveValue, MoveType moveType)
	{
        // TypeSpeed turns speed into a rate over the whole distance, e.g. distance 10 at speed 5
        // gives rate 0.5, so two seconds; TypeTime takes moveValue as seconds. A zero distance or
        // zero time divides by zero.
        float rate = (moveType == MoveType.TypeSpeed)?(1.0f / Vector3.Distance(startPos, endPos) * moveValue):(1.0f / moveValue);
        float t = 0.0f;
        
        while (t < 1.0f) {
            // While paused, t does not advance, so the move resumes where it stopped.
            if (!Game.Paused) {
                t += Time.deltaTime * rate;
                thisTransform.position = Vector3.Lerp(startPos, endPos, t);
            }
            yield return new WaitForFixedUpdate();
        }
	}
	
	IEnumerator RotationCoroutine(Transform thisTransform, Vector3 degrees, float time){		
		Quaternion startRotation = thisTransform.rotation;
    	// Degrees are applied relative to the current rotation, not as an absolute orientation.
    	Quaternion endRotation = thisTransform.rotation * Quaternion.Euler(degrees);
		
		float rate = 1.0f / time;
		float t = 0.0f;
  		
  		while (t < 1.0f){
			if (!Game.Paused) {
				t += Time.deltaTime * rate;
				thisTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t);				
			}
			yield return new WaitForFixedUpdate();
    	}
	}
}
