/*
 * Scrolls upward at speed units per second for the first 102 seconds, and loads MainMenue when any
 * player presses B.
 */
using UnityEngine;

public class scrollup : MonoBehaviour {
	
	public float speed;
	
	private float leTime = 0;
	void Update() {
		
		
	
		if (leTime < 102f) {
			leTime += Time.deltaTime;
		transform.Translate (Vector3.up * speed * Time.deltaTime); 
	}
		print (leTime);
		if (Input.GetButton ("P1_B") || Input.GetButton ("P2_B") || Input.GetButton ("P3_B") || Input.GetButton ("P4_B")) {
			Application.LoadLevel ("MainMenue");
		}
	}
}
