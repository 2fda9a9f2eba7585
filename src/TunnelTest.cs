/*
 * Builds a test tunnel from 500 copies of piece and moves it along a Perlin-noise curve. Each
 * frame Update advances the noise offset start, repositions and turns every piece to follow the
 * curve, moves this object to the head of the curve and moves a marker object along it.
 */
using UnityEngine;

public class TunnelTest : MonoBehaviour {
    public GameObject piece;

    private float start;
    private GameObject[] pieces;
    private GameObject someObj;
    private float timer = 20;
    private static float SEGMENT_LENGTH = 2;
    private static float TUNNEL_CURVE_WIDTH = 50;
    private static float TUNNEL_NOISE_WAVELENGTH = 0.05f;
    private static int TUNNEL_PIECES = 500;

    // Use this for initialization
    void Start () {
        pieces = new GameObject[TUNNEL_PIECES];
        
        start = Random.Range (0, 9999);
        for (int i = 0; i < TUNNEL_PIECES; i++){
            pieces[i] = (GameObject) Instantiate(piece, new Vector3(TUNNEL_CURVE_WIDTH * PerlinNoise.PerlinNoise1D(start + i * TUNNEL_NOISE_WAVELENGTH), 0, i), Quaternion.identity);
        }
        someObj = (GameObject)Instantiate(piece, new Vector3(0, 10, 0), Quaternion.identity);
        someObj.name = "Test";
    }

	Vector3 GetPosition(float start, float dist){
		Vector3 value = new Vector3();
		value = new Vector3(TUNNEL_CURVE_WIDTH * PerlinNoise.PerlinNoise1D((start + dist) * TUNNEL_NOISE_WAVELENGTH), 0, dist * SEGMENT_LENGTH);
		return value;
	}
	
	/// <summary>
	/// The heading comes from a chord between two curve points around position: their z values
	/// differ by 0.4 and their x values by the noise difference, and Atan2(x, z) gives the yaw in
	/// degrees.
	/// </summary>
	float GetRotation(float position){
		Vector3 first = GetPosition(position-0.1f, 0);
		Vector3 second = GetPosition(position-0.1f, 0.2f);
		Vector3 chord = second - first;
		
		return Mathf.Atan2(chord.x, chord.z) * Mathf.Rad2Deg;
	}
	
	// Update is called once per frame
	void Update () {
		start+= Time.deltaTime*5;
		// timer counts down 20 per second and wraps to 100 at zero; it sets both how far along the
		// curve and how high (timer/2) the marker sits.
		timer-=Time.deltaTime * 20;
		if (timer <= 0){
			timer = 100;
		}
		transform.position = GetPosition(start, 0);
		for (int i = 0; i < TUNNEL_PIECES; i++){
			pieces[i].transform.position = GetPosition(start, i);
            pieces[i].transform.rotation = Quaternion.Euler(0, GetRotation(start+i), 0);
		}
		Vector3 np = GetPosition(start, timer);
		someObj.transform.position = np + new Vector3(0, timer/2, 0);

	}
	
}
