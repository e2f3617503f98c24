using UnityEngine;

/// <summary>
/// The GUI objects SysGUI drives: the score race track, one score, marker and score crown per
/// player, and the two cameras.
/// </summary>
public class ComGUIStats : MonoBehaviour
{
  public GameObject raceTrack, allMarkerParent;
  public GameObject[] scores = new GameObject[0];
  public GameObject[] markers = new GameObject[0];
  public GameObject[] scoreCrowns = new GameObject[0];
  public TextMesh[] scoresTxt = new TextMesh[0];
  public Camera mainCam, guiCam;
}
