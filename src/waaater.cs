using UnityEngine;

public class waaater : MonoBehaviour {
	public float scrollSpeed = 0.02f;
// Update is called once per frame
void Update () {
       // The offset is derived from Time.time rather than accumulated, so the scroll speed stays
       // constant without per-frame state.
       float offset = Time.time * scrollSpeed;
       renderer.material.SetTextureOffset ("_MainTex", new Vector2(offset, 0));
      }
}
