/*
 * Rocks the object back and forth about its x axis forever, after a 0.4 second delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		iTween.RotateBy ( gameObject, iTween.Hash ( "x",.25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay",.4 ));
	}
}
