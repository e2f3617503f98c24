using UnityEngine;

public class uglyFloating : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Drifts left at 5 units per second in local space, independent of frame rate, and never
		// stops.
		transform.Translate (Vector3.left * Time.deltaTime * 5);
	}
		
}
