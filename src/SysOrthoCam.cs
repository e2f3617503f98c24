/*
 * Frames the players, and a dropped crown when there is one, with a perspective camera. On
 * QuickManualStart it collects the players as targets and places perspCam on the starting king. It
 * also freezes input for 4 seconds, and WaitToEndStartMessage sets gameGo after the same 4
 * seconds. From then on, UpdateSystem calls CalculatePerspective every frame, which takes the
 * targets' bounding box, derives a distance from its size, and eases the camera toward it.
 * LoseCrownSpawned adds the crown as a target and PeasantCrownPickUp removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SysOrthoCam : GameSystem {
	
	#region VARIABLES

	//Local Variables
    public GameObject currCam;

    private ComGameStats gameStatsCom;

    private bool initProcDone;

    /// <summary>
    /// Holds min x, max x, min y and max y of the targets. It is rebuilt each calculation, seeded
    /// with ±100000.
    /// </summary>
    public float[] extremes;

	//Private variables
    private List<GameObject> cameraTargets = new List<GameObject>();

    private float orthoSizeVelocity;
    /// <summary>
    /// Targets at or below y -20 never lower min y, so a player falling off the level does not drag
    /// the camera down.
    /// </summary>
    private float deathZone = -20f;
    private float smoothTime = 0.4f;

    //PerspectiveStuff

    public GameObject perspCam;
    private float perpSmoothVelocity;

    /// <summary>
    /// Only the most recently spawned crown is held, and RemoveLoseCrown removes that one.
    /// </summary>
    private GameObject crown;

    public GameObject gameStartMessage;
    public GameObject gameStartMessageFocus;
    public bool gameGo;

    public TextMesh goalTextMesh;

	#endregion
	
	#region CORE METHODS
	
	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		// Uses QuickManualStart rather than ManualStart.
		Game.EventManager.RegisterListener(CEventType.QuickManualStart, ManualStart);
        Game.EventManager.RegisterListener(CEventType.LoseCrownSpawned, AddLoseCrown);
        Game.EventManager.RegisterListener(CEventType.PeasantCrownPickUp, RemoveLoseCrown);
	}

    private void ManualStart(CEvent e)
    {
        print("helloOrtho");
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
        print(gameStatsCom.startKing);

        for (int i = 0; i < gameStatsCom.playerStatsHolder.Length; i++)
        {
            print(i);
            cameraTargets.Add(gameStatsCom.playerStatsHolder[i]);
        }
        print("work");

        // FocusKing needs gameStatsCom, so it runs after the lookup.
        FocusKing();

        goalTextMesh.text = gameStatsCom.winCondition.ToString();

        // Input unfreezes after 4 seconds, the same wait WaitToEndStartMessage uses before setting
        // gameGo.
        Game.EventManager.QueueEvent(CEventType.FreezeInput);
        Game.EventManager.FireDelayed(4f, CEventType.UnfreezeInput);

        initProcDone = true;
    }

	public override void UpdateSystem(float dt) {
        if (initProcDone)
        { 
		    base.UpdateSystem(dt);

            if (gameGo)
            {
                CalculatePerspective();
            }
        }
	}

    #endregion

    #region STARTING METHODS

    //Focusing on King
    void FocusKing()
    {
        
        Debug.Log(gameStatsCom.playerController[gameStatsCom.startKing].transform.position + " and " + gameStatsCom.playerController[gameStatsCom.startKing].name);

        // The camera starts 0.85 units above the starting king at z -25.
        Vector3 newPosition = gameStatsCom.playerController[gameStatsCom.startKing].transform.position ;
        newPosition.y += 0.85f;
        newPosition.z = -25;
        perspCam.transform.position = newPosition;

        // The focus message fades at 3.5 seconds, half a second before the start message is
        // hidden.
        Game.EventManager.FireDelayed(3.5f, CEventType.FadeColor, new DataSendGO { affectedObjects = new GameObject[] { gameStartMessageFocus } });
        StartCoroutine(WaitToEndStartMessage());
    }

    IEnumerator WaitToEndStartMessage()
    {
        yield return new WaitForSeconds(4f);

        gameStartMessage.SetActive(false);
        gameGo = true;
    }
    #endregion

    #region CROWN TARGETS

    private void AddLoseCrown(CEvent e)
    {
        DataSendGO currEvent = e.EventData as DataSendGO;

        crown = currEvent.affectedObjects[0];

        cameraTargets.Add(crown);
    }

    private void RemoveLoseCrown(CEvent e)
    {
        cameraTargets.Remove(crown);
    }
    #endregion

    #region ORTHOGONAL CALCULATIONS
    /// <summary>
    /// The loop runs over playerContainers.Length entries, so a crown appended after the players is
    /// not counted here.
    /// </summary>
    void CalculateOrthogonal()
    {
        //Get Biggest Extremes
        extremes = new float[] { 100000f, -100000f, 100000f, -100000f };

        //Create bottom deathzone

        for (int i = 0; i < gameStatsCom.playerContainers.Length; i++)
        {

            //X Coords
            if (cameraTargets[i].transform.position.x < extremes[0])
            {
                extremes[0] = cameraTargets[i].transform.position.x;
            }
            if (cameraTargets[i].transform.position.x > extremes[1])
            {
                extremes[1] = cameraTargets[i].transform.position.x;
            }

            //Y Coords
            if (cameraTargets[i].transform.position.y < extremes[2])
            {
                if (cameraTargets[i].transform.position.y > deathZone)
                {
                    extremes[2] = cameraTargets[i].transform.position.y;
                }
            }
            if (cameraTargets[i].transform.position.y > extremes[3])
            {
                extremes[3] = cameraTargets[i].transform.position.y;
            }


        }

        float yMovement = Mathf.Abs(extremes[3] - extremes[2]);
        float xMovement = Mathf.Abs(extremes[1] - extremes[0]);

        float orthoSize = 0;

        //Check for bigger side
        if (xMovement > yMovement)
        {
            // Uses the wider span, with x divided by aspect and halved, plus a margin of 10. For
            // example, x span 40, y span 10 and aspect 2 give 40/2/2+10 = 20.
            orthoSize = (xMovement / Camera.main.aspect / 2 + 10);
        }
        else
        {
            orthoSize = (yMovement / 2 + 10);
        }

        //Calculate Camera Size
        float newOrthoSize = Mathf.SmoothDamp(currCam.camera.orthographicSize, orthoSize, ref orthoSizeVelocity, smoothTime);
        // SmoothDamp eases the size over roughly 0.4 seconds instead of jumping.
        currCam.camera.orthographicSize = newOrthoSize;

        //Calculate New Position Orthagonal
        currCam.transform.position = Vector3.Lerp(currCam.transform.position, new Vector3(((extremes[1] - extremes[0]) / 2) + extremes[0], ((extremes[3] - extremes[2]) / 2) + extremes[2], currCam.transform.position.z), 2.4f * Time.deltaTime);

    }
    #endregion

    #region PERSPECTIVE CALCULATIONS
    void CalculatePerspective()
    {
        //Get Biggest Extremes
        extremes = new float[] { 100000f, -100000f, 100000f, -100000f };

        //Create bottom deathzone

        for (int i = 0; i < cameraTargets.Count; i++)
        {
            //X Coords
            if (cameraTargets[i].transform.position.x < extremes[0])
            {
                extremes[0] = cameraTargets[i].transform.position.x;
            }
            if (cameraTargets[i].transform.position.x > extremes[1])
            {
                extremes[1] = cameraTargets[i].transform.position.x;
            }

            //Y Coords
            if (cameraTargets[i].transform.position.y < extremes[2])
            {
                if (cameraTargets[i].transform.position.y > deathZone)
                {
                    extremes[2] = cameraTargets[i].transform.position.y;
                }
            }
            if (cameraTargets[i].transform.position.y > extremes[3])
            {
                extremes[3] = cameraTargets[i].transform.position.y;
            }
        }

        float yMovement = Mathf.Abs(extremes[3] - extremes[2]);
        // Dividing by aspect puts the x span in height units so it compares directly with the y
        // span.
        float xMovement = Mathf.Abs(extremes[1] - extremes[0]) / perspCam.camera.aspect;

        float height = 0;

        //Check for bigger side
        if (xMovement > yMovement)
        {
            // Half the larger span plus a margin of 10 becomes the height used for the camera
            // distance.
            height = (xMovement / 2 + 10);
        }
        else
        {
            height = (yMovement / 2 + 10);
        }

        // z is -12 × |cos(fov/2 × 3.1/180)| × height / 2, clamped to -550..-75. For example, fov
        // 60 and height 30 give about -156.5, and a larger height moves the camera further back.
        // The box centre is then clamped to x -80..105 and y -6..80 and approached with a lerp
        // factor of 2.4 × deltaTime.
        float newZ = Mathf.Clamp((Mathf.Abs(Mathf.Cos(perspCam.camera.fieldOfView / 2 * (3.1f / 180))) * height) / 2 * -12, -550, -75);

        //Calculate New Position Orthagonal
        perspCam.transform.position = Vector3.Lerp(perspCam.transform.position, new Vector3(Mathf.Clamp(((extremes[1] - extremes[0]) / 2) + extremes[0], -80f , 105), Mathf.Clamp(((extremes[3] - extremes[2]) / 2) + extremes[2],  -6f, 80), newZ), 2.4f * Time.deltaTime);

    }
    #endregion
}
