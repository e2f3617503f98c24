/*
 * Drives the on-screen race track, player markers and crown marker. ManualStart places each
 * player's score icon along the track by score and starts the crown marker loop. UpdateScore moves
 * one icon when a score changes and, after a NewKing event, brings the new king's icon forward and
 * shows its crown. RevealMarkers events feed PrepareMarkers, which keeps a set of player ids and a
 * five-second timer that MarkPlayers counts down while drawing markers above those players. Both
 * marker loops turn a world position into main-camera viewport coordinates, then into local
 * coordinates of the orthographic GUI camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SysGUI : GameSystem {
    /// <summary>
    /// Entity ids of the players whose marker is drawn while the marker timer runs.
    /// </summary>
    public List<int> neededSignesID = new List<int>();
    private ComGameStats gameStatsCom;
    private ComGUIStats guiStatsCom;
    private Color signesColor;
    private GameObject raceTrack;
    private bool crownOnTheLoose;
    private GameObject loseCrown;
    public GameObject crownMarker;
    private float timerMax = 5f;
    /// <summary>
    /// Seconds left for markers. Exactly 0 means no MarkPlayers loop is running, which
    /// PrepareMarkers checks.
    /// </summary>
    private float currTimer;
    private bool initProcDone;
    private GameObject[] allPlayers;
    public bool displayCrown = true;
    public GameObject playerGlitter;
    public bool newKing;
    private float markerZBase;
    /// <summary>
    /// Index into allPlayers of the crowned player, which the crown marker follows when no loose
    /// crown is out. It starts at 0.
    /// </summary>
    private int currKing;

    public override void InitSystem(Game game) {
        base.InitSystem(game);
        this.Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
        this.Game.EventManager.RegisterListener(CEventType.RevealMarkers, PrepareMarkers);
        this.Game.EventManager.RegisterListener(CEventType.UpdateScore, UpdateScore);
        this.Game.EventManager.RegisterListener(CEventType.SessionOver, SessionOver);
        this.Game.EventManager.RegisterListener(CEventType.LoseCrownSpawned, PrepareCrownMarker);
        this.Game.EventManager.RegisterListener(CEventType.PeasantCrownPickUp, DeactivateCrownMarker);
        this.Game.EventManager.RegisterListener(CEventType.NewKing, NewKingEffect);
    }

    void ManualStart(CEvent e) {
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
        guiStatsCom = GameObject.Find("GameManager").GetComponent<ComGUIStats>();
        allPlayers = gameStatsCom.playerStatsHolder;
        raceTrack = guiStatsCom.raceTrack;
        guiStatsCom.allMarkerParent.SetActive(true);

        // Players, score icons and markers share one index, so guiStatsCom.scores and markers need
        // at least as many entries as there are players.
        for(int i = 0; i < allPlayers.Length; i++) {
            guiStatsCom.scores[i].SetActive(true);
            guiStatsCom.markers[i].SetActive(true);
            // Overwritten on each pass, so it ends holding the z of the last score icon.
            // NewKingEffect and UpdateScore layer icons relative to it.
            markerZBase = guiStatsCom.scores[i].transform.position.z;
            // Offset from the track centre is ratio × 1.8 × extents − extents. With a ratio of 0.5
            // and an x extent of 10, x = 0.5 × 18 − 10 = −1. A ratio of 0 puts the icon at −10,
            // the left edge.
            Vector3 raceDist = allPlayers[i].GetComponent<ComPlayerStats>().currKRScore /gameStatsCom.winCondition * (raceTrack.collider.bounds.extents * 1.8f) - raceTrack.collider.bounds.extents;
            guiStatsCom.scores[i].transform.position = new Vector3(raceTrack.transform.position.x + raceDist.x, raceTrack.transform.position.y + guiStatsCom.markers[0].GetComponent<AnimatedSprite>().spriteHeight / 9.5f);
            guiStatsCom.scores[i].GetComponent<AnimatedSprite>().InitSprite();
            // The sprite frame is the player's head choice plus 2.
            guiStatsCom.scores[i].GetComponent<AnimatedSprite>().GoToAndStop(allPlayers[i].GetComponent<ComCustomisation>().currentHead + 2);
            guiStatsCom.markers[i].GetComponent<AnimatedSprite>().InitSprite();
            guiStatsCom.markers[i].GetComponent<AnimatedSprite>().GoToAndStop(allPlayers[i].GetComponent<ComCustomisation>().currentHead + 2);
            // Markers stay hidden until MarkPlayers shows them.
            guiStatsCom.markers[i].SetActive(false);
        }
        PrepareAllPlayersMarker();
        StartCoroutine(DisplayCrownMarker());
        initProcDone = true;
    }

    private void SessionOver(CEvent e) {
        raceTrack.SetActive(false);
    }

    public override void UpdateSystem(float dt) {
        if(initProcDone) {
            base.UpdateSystem(dt);
            // The L key reveals the markers of all non-peasant players again.
            if(Input.GetKeyDown(KeyCode.L)) {
                PrepareAllPlayersMarker();
            }
        }
    }

    private void PrepareAllPlayersMarker() {
        List<int> IDholder = new List<int>();
        print(allPlayers.Length);
        for(int i = 0; i < allPlayers.Length; i++) {
            if(allPlayers[i].GetComponent<ComPlayerStats>().currPlayerKRState != ComPlayerStats.PlayerKRState.Peasant) {
                IDholder.Add(allPlayers[i].GetComponent<Entity>().Id);
            }
        }
        // Only arrayInt is filled, so PrepareMarkers takes the list path when the timer is
        // running.
        this.Game.EventManager.QueueEvent(CEventType.RevealMarkers, new DataSendINT() { arrayInt = IDholder });
    }

    void UpdateScore(CEvent e) {
        DataSendINT data = e.EventData as DataSendINT;

        // -100 means no player has the given entity id, in which case the event is ignored.
        int markerI = -100;
        for(int i = 0; i < gameStatsCom.playerStatsHolder.Length; i++) {
            if(gameStatsCom.playerStatsHolder[i].GetComponent<Entity>().Id == data.singleInt) {
                markerI = i;
                break;
            }
        }

        if(markerI != -100) {
            UpdateScoreRace(markerI);
            // newKing is set by NewKingEffect, so the first score update after a NewKing event
            // picks the crowned player. The NewKing event must be handled before that player's
            // score update.
            if(newKing) {
                GameObject newKingScore = guiStatsCom.scores[markerI];
                // Moves the king's icon to 0.5 below markerZBase, while NewKingEffect puts every
                // icon at 0.1 below.
                newKingScore.transform.position = new Vector3(newKingScore.transform.position.x, newKingScore.transform.position.y, markerZBase - 0.5f);
                guiStatsCom.scoreCrowns[markerI].SetActive(true);
                guiStatsCom.scores[markerI].GetComponent<CustomAnimation>().Animate();
                newKing = false;
                currKing = markerI;
            }
        }
    }

    void NewKingEffect(CEvent e) {
        for(int i = 0; i < guiStatsCom.scoreCrowns.Length; i++) {
            // Every icon returns to 0.1 below the base z and loses its crown until UpdateScore
            // picks the new king.
            guiStatsCom.scores[i].transform.position = new Vector3( guiStatsCom.scores[i].transform.position.x, guiStatsCom.scores[i].transform.position.y, markerZBase - 0.1f);
            guiStatsCom.scoreCrowns[i].SetActive(false);
        }
        newKing = true;
    }

    void UpdateScoreRace(int playerNr) {
        Vector3 raceDist = allPlayers[playerNr].GetComponent<ComPlayerStats>().currKRScore / gameStatsCom.winCondition * (raceTrack.collider.bounds.extents * 1.8f) - raceTrack.collider.bounds.extents;
        // The score keeps its z, which the crown logic sets to layer the king's score in front.
        guiStatsCom.scores[playerNr].transform.position = new Vector3(raceTrack.transform.position.x + raceDist.x, raceTrack.transform.position.y + guiStatsCom.markers[0].GetComponent<AnimatedSprite>().spriteHeight / 9.5f, guiStatsCom.scores[playerNr].transform.position.z);
        guiStatsCom.scoresTxt[playerNr].text = Mathf.Floor(allPlayers[playerNr].GetComponent<ComPlayerStats>().currKRScore).ToString();
        // The glitter sits 4 units further along z than the score icon it follows.
        playerGlitter.transform.position = new Vector3(guiStatsCom.scores[playerNr].transform.position.x, guiStatsCom.scores[playerNr].transform.position.y, guiStatsCom.scores[playerNr].transform.position.z + 4f);
    }

    void PrepareMarkers(CEvent e) {
        DataSendINT data = e.EventData as DataSendINT;
        // While the timer runs, new ids merge into the current set and the timer restarts at five
        // seconds; the running MarkPlayers loop picks them up on its next frame. A new loop starts
        // only when the timer is 0, so at most one runs at a time.
        if(currTimer != 0) {
            // -10 in singleInt means the ids come in arrayInt. A single id is added without a
            // duplicate check.
            if(data.singleInt != -10) {
                neededSignesID.Add(data.singleInt);
            } else {
                foreach(int x in data.arrayInt) {
                    if(!neededSignesID.Contains(x)) {
                        neededSignesID.Add(x);
                    }
                }
            }
            currTimer = timerMax;
        } else {
            // A fresh reveal replaces the old id set with arrayInt.
            neededSignesID.Clear();
            neededSignesID.AddRange(data.arrayInt);
            currTimer = timerMax;
            StartCoroutine(MarkPlayers());
        }
    }

    void PrepareCrownMarker(CEvent e) {
        DataSendGO data = e.EventData as DataSendGO;
        crownOnTheLoose = true;
        loseCrown = data.affectedObjects[0];
        // Starts another DisplayCrownMarker loop beside the one ManualStart started, and each loop
        // writes the marker position every frame.
        StartCoroutine(DisplayCrownMarker());
    }

    IEnumerator DisplayCrownMarker() {
        // Runs once per frame while displayCrown stays true, following the loose crown while one
        // is out and the current king otherwise.
        while(displayCrown) {
            Vector3 newSignPos = Vector3.zero;
            if(crownOnTheLoose) {
                newSignPos = guiStatsCom.mainCam.WorldToViewportPoint(new Vector3(loseCrown.transform.position.x, loseCrown.transform.position.y + loseCrown.collider.bounds.extents.y, 0));
            } else {
                newSignPos = guiStatsCom.mainCam.WorldToViewportPoint(new Vector3(allPlayers[currKing].transform.position.x, allPlayers[currKing].transform.position.y  + allPlayers[currKing].collider.bounds.extents.y, 0));
            }
            float camWidth = guiStatsCom.guiCam.aspect * guiStatsCom.guiCam.orthographicSize;
            float camHeight = guiStatsCom.guiCam.orthographicSize;
            // Viewport 0..1 maps to −camWidth..+camWidth of the GUI camera: with camWidth 8, a
            // viewport x of 0.75 gives 0.75 × 16 − 8 = 4. The marker is lifted by two thirds of
            // its sprite height.
            newSignPos = new Vector3(newSignPos.x * camWidth * 2f - camWidth, newSignPos.y * camHeight * 2f - camHeight + crownMarker.GetComponent<TiledSprite>().spriteHeight/1.5f);
            crownMarker.SetActive(true);
            crownMarker.transform.localPosition = newSignPos;

            yield return null;
        }
    }

    void DeactivateCrownMarker(CEvent e) {
        // The running loop goes back to following the king. This handler does not stop the loop.
        crownOnTheLoose = false;
    }

    IEnumerator MarkPlayers() {
        while(currTimer > 0) {
            for(int i = 0; i < allPlayers.Length; i++) {
                if(neededSignesID.Contains(allPlayers[i].GetComponent<Entity>().Id)) {
                    Vector3 newSignPos = guiStatsCom.mainCam.WorldToViewportPoint(new Vector3(allPlayers[i].transform.position.x, allPlayers[i].transform.position.y + allPlayers[i].collider.bounds.extents.y, 0));
                    float camWidth = guiStatsCom.guiCam.aspect * guiStatsCom.guiCam.orthographicSize;
                    float camHeight = guiStatsCom.guiCam.orthographicSize;
                    // Same conversion as the crown marker, lifted by a 3.5th of the player's own
                    // marker height.
                    newSignPos = new Vector3(newSignPos.x * camWidth * 2f - camWidth, newSignPos.y * camHeight * 2f - camHeight + guiStatsCom.markers[i].GetComponent<AnimatedSprite>().spriteHeight/3.5f, 0);
                    guiStatsCom.markers[i].SetActive(true);
                    guiStatsCom.markers[i].transform.localPosition = newSignPos;
                }
            }
            currTimer -= Time.deltaTime;
            if(currTimer <= 0) {
                foreach(GameObject sign in guiStatsCom.markers) {
                    sign.SetActive(false);
                }
                // Set to exactly 0 so that PrepareMarkers sees no running loop and starts a new
                // one on the next reveal.
                currTimer = 0f;
            }
            yield return null;
        }
    }
}
