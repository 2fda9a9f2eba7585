/*
 * Slides the object two units along x and back forever, eased, after a short delay.
 */
using UnityEngine;

public class MoveSample : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		iTween.MoveBy ( gameObject, iTween.Hash ( "x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay",.1 ));
	}
}
