/*
 * Listens for game events and keeps the colour state of players and colourable objects in step
 * with what they show. A hit runs through ProcessHit, which swaps, drains or fills colours between
 * two ComColorContainer components and then queues ObjectsChangeColor. Drain and bomb events run
 * through ProcessColorLoss, which trims the player's container and queues the same event.
 * ChangeColors handles that event: it repaints each object's visual segments through
 * ChangePlayerContainerColor and DetermineColor, and switches colourable level pieces between
 * solid and pass-through. DetermineColor reads its palette from the ComGameStats found in
 * InitSystem, so the GameManager object must exist when the system initialises.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SysColorChange : GameSystem {
    private Color newColor;
    private GameObject player;
    /// <summary>
    /// Reused by every batch in ChangeColors, which clears it before refilling it.
    /// </summary>
    private List<GameObject> objectsToChange = new List<GameObject>();
    /// <summary>
    /// Starts as an empty array of four. ChangePlayerContainerColor replaces it with the
    /// visualContainer array of whichever object is being repainted.
    /// </summary>
    private GameObject[] visualContainerSegments = new GameObject[4];
    private Vector3 aimDirection;
    private GameObject crossHair;
    private ComAbilities abilitiesCom;
    private DataColorChange colorChangeData;
    private ComPlayerStats playerStatsCom;
    private ComGameStats gameStatsCom;
    /// <summary>
    /// Index of the container slot that ProcessHit compares and swaps. It is set to 0 on every hit,
    /// so only the first slot takes part.
    /// </summary>
    private int currContainerNr;
    private DataInputAction inputData;
    private DataHit hitData;
    private List<ComColorContainer> containersToChange;


    public override void InitSystem(Game game) {
        base.InitSystem(game);
        this.Game.EventManager.RegisterListener(CEventType.PlayerHits, ProcessHit);
        this.Game.EventManager.RegisterListener(CEventType.PlayerGetsDrained, ProcessColorLoss);
        this.Game.EventManager.RegisterListener(CEventType.BombExplodes, ProcessColorLoss);
        this.Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
        this.Game.EventManager.RegisterListener(CEventType.ObjectsChangeColor, ChangeColors);
        this.Game.EventManager.RegisterListener(CEventType.ColorChangeImpossible, ChangeImposs);
        this.Game.EventManager.RegisterListener(CEventType.FadeColor, ObjFadeOut);
        // Looked up once at initialisation. DetermineColor reads every palette colour from this
        // component, so colour events rely on it being set.
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
    }

    void ManualStart(CEvent e) {
    }

    void ChangeColors(CEvent e) {
        colorChangeData = e.EventData as DataColorChange;
        // -10 marks a batch event. Otherwise only the single idObject and colObject pair is used,
        // and the idObjects and colObjects lists are read only in the batch case.
        if(colorChangeData.idObject != -10) {
            GameObject colorableObj = this.Game.EntityManager.GetEntity(colorChangeData.idObject);
            ChangePlayerContainerColor(colorableObj, colorChangeData.colObject);
        } else {
            // Cleared because the list field is reused across events. Without this, entities from
            // the previous batch would be repainted again and pairing by index would shift.
            objectsToChange.Clear();
            foreach(int x in colorChangeData.idObjects) {
                objectsToChange.Add(this.Game.EntityManager.GetEntity(x));
            }
            containersToChange = colorChangeData.colObjects;

            // Entities and containers are paired by index, so entry i of idObjects must belong
            // with entry i of colObjects. If the counts differ, the whole batch is skipped.
            if(objectsToChange.Count == containersToChange.Count) {
                for(int i = 0; i < objectsToChange.Count; i++) {
                    ChangePlayerContainerColor(objectsToChange[i], containersToChange[i]);
                    // A colourable level piece that turns yellow becomes a trigger on the Yellow
                    // layer, so players pass through it. Every respawn listed in its
                    // ComRespawnAffecting is also marked taken. Any other colour puts the piece
                    // back on the Level layer as a solid collider.
                    if(objectsToChange[i].tag == "Colorable") {
                        if(containersToChange[i].currActiveColor == ComColorContainer.Color.yellow) {
                            objectsToChange[i].layer = LayerMask.NameToLayer("Yellow");
                            foreach(GameObject respawn in objectsToChange[i].GetComponent<ComRespawnAffecting>().allRespawns) {
                                print(respawn.name + " should get locked");
                                respawn.GetComponent<ComRespawn>().taken = true;
                            }
                            objectsToChange[i].collider.isTrigger = true;
                        } else {
                            objectsToChange[i].layer = LayerMask.NameToLayer("Level");
                            objectsToChange[i].collider.isTrigger = false;
                        }
                    }
                    // Refill objects also show their active colour on their own renderer, in
                    // addition to the segment repaint above.
                    if(objectsToChange[i].tag == "ColorRefill") {
                        objectsToChange[i].renderer.material.color = DetermineColor(containersToChange[i].currActiveColor);
                    }
                }
            }
        }
    }

    //only suitable for objects, shader breaks this for players
    void PrepareSmoothColorChange(GameObject container, Color targetColor, float duration) {
        // Steps are per second. Going from r = 0.2 to r = 0.8 over a duration of 2 gives stepR =
        // 0.3, which SmoothColorChange scales by each frame's deltaTime.
        Color currColor = container.renderer.material.color;
        float stepR = (targetColor.r - currColor.r) / duration;
        float stepG = (targetColor.g - currColor.g) / duration;
        float stepB = (targetColor.b - currColor.b) / duration;

        print("R" + stepR + "G" + stepG + "B" + stepB);

        StartCoroutine(SmoothColorChange(container, stepR, stepG, stepB, 0f, duration));
    }

    /// <summary>
    /// Adds step × deltaTime each frame until the accumulated time reaches duration, so the total
    /// change is the step times the elapsed time. The last frame can carry the time slightly past
    /// duration.
    /// </summary>
    IEnumerator SmoothColorChange(GameObject container, float R, float G, float B, float time, float duration) {
        while(time < duration) {
            time += Time.deltaTime;
            container.renderer.material.color += new Color(R, G, B) * Time.deltaTime;
            yield return null;
        }
    }

    void ChangePlayerContainerColor(GameObject currObj, ComColorContainer currColor) {
        // Uses the object's own visualContainer array, so every segment of that object is
        // repainted. The currColor argument supplies only the colour.
        visualContainerSegments = currObj.GetComponent<ComColorContainer>().visualContainer;
        for(int j = 0; j < visualContainerSegments.Length; j++) {
            // A peasant player's segments always show the gray 'never' colour, whatever its
            // container holds.
            if(currObj.tag == "Player" && currObj.GetComponent<ComPlayerStats>().currPlayerKRState == ComPlayerStats.PlayerKRState.Peasant) {
                visualContainerSegments[j].renderer.material.color = DetermineColor(ComColorContainer.Color.never);
            } else if(visualContainerSegments[j].gameObject != null) {
                visualContainerSegments[j].renderer.material.color = DetermineColor(currColor.currActiveColor);
            }
        }
    }

    /// <summary>
    /// Maps a container colour to the ComGameStats palette; values with no case fall back to green.
    /// The result is also left in the newColor field.
    /// </summary>
    Color DetermineColor(ComColorContainer.Color searchedColor) {
        switch(searchedColor) {
            case ComColorContainer.Color.magenta:
                newColor = gameStatsCom.magenta;
                break;
            case ComColorContainer.Color.cyan:
                newColor = gameStatsCom.cyan;
                break;
            case ComColorContainer.Color.yellow:
                newColor = gameStatsCom.yellow;
                break;
            case ComColorContainer.Color.black:
                newColor = gameStatsCom.black;
                break;
            case ComColorContainer.Color.purple:
                newColor = gameStatsCom.cyan;
                break;
            case ComColorContainer.Color.never:
                newColor = gameStatsCom.gray;
                break;
            case ComColorContainer.Color.gold:
                newColor = gameStatsCom.gold;
                break;
            case ComColorContainer.Color.white:
                newColor = gameStatsCom.white;
                break;
            default:
                newColor = Color.green;
                break;
        }

        return newColor;
    }

    /// <summary>
    /// Resolves a hit between the requesting player and the object it hit. It then queues one
    /// ObjectsChangeColor batch with both, even when nothing changed or the hit object holds
    /// 'never'. Only the same-colour case returns early, queuing ObjectOverload instead.
    /// </summary>
    void ProcessHit(CEvent e) {
        DataCollisionResult data = e.EventData as DataCollisionResult;
        ComColorContainer objColors = data.foundObj.GetComponent<ComColorContainer>();
        ComColorContainer playerColors = data.requestingObj.GetComponent<ComColorContainer>();

        currContainerNr = 0;
        //if the object has a container-peasant doesnt get an interaction
        if(objColors.currActiveColor != ComColorContainer.Color.never) {
            //if player has a white container he takes the color of the target
            if(playerColors.container[currContainerNr] == ComColorContainer.Color.white) {
                //player takes color from obj-container
                if(objColors.tag == "Player") {
                    // Player-to-player drain with a white first slot: the drainer's active colour
                    // becomes the target's first slot and the target's active colour turns white.
                    // Neither container list is changed here.
                    if(objColors.container[currContainerNr] != ComColorContainer.Color.white) {
                        playerColors.currActiveColor = objColors.container[currContainerNr];
                        objColors.currActiveColor = ComColorContainer.Color.white;
                    } else {
                        print("No Color to drain from player");
                    }
                } else { // target object takes color white
                    // A white object has nothing to give, so this hit changes neither side.
                    if(objColors.currActiveColor != ComColorContainer.Color.white) {
                        playerColors.currActiveColor = objColors.currActiveColor;
                        objColors.currActiveColor = ComColorContainer.Color.white;
                    }
                }
            }
            //so if player has no white color he tries to change containers aka tries to change gold or yellow
            else {
                // Two players whose first slot is coloured swap that slot, and each adopts the
                // swapped-in colour as active. For example, player [cyan] and target [gold] end as
                // player [gold] active gold and target [cyan] active cyan.
                if(objColors.tag == "Player") { //switch containers with object instead of drain
                    ComColorContainer.Color tempContainer;
                    tempContainer = objColors.container[currContainerNr];
                    objColors.container[currContainerNr] = playerColors.container[currContainerNr];
                    objColors.currActiveColor = playerColors.container[currContainerNr];
                    playerColors.container[currContainerNr] = tempContainer;
                    playerColors.currActiveColor = tempContainer;
                } else if(objColors.currActiveColor == ComColorContainer.Color.white) {// check for white insight of "currContainerNr", because e.g. an object could only drain color but never fill it in
                    // The player fills the white object with its active colour and is left white.
                    objColors.currActiveColor = playerColors.currActiveColor;
                    playerColors.currActiveColor = ComColorContainer.Color.white;
                } else {
                    // Hitting an object of the same colour queues ObjectOverload and skips the
                    // repaint event. Different colours are exchanged between the two.
                    if(objColors.currActiveColor == playerColors.currActiveColor) {
                        this.Game.EventManager.QueueEvent(CEventType.ObjectOverload, new DataHit() { objHit = objColors.gameObject, player = playerColors.gameObject });
                        return;
                    } else {
                        ComColorContainer.Color tempColor;
                        tempColor = objColors.currActiveColor;
                        objColors.currActiveColor = playerColors.currActiveColor;
                        playerColors.currActiveColor = tempColor;
                    }
                }
            }
        }
        // The player goes first and the object second, in the same order in both lists, which
        // ChangeColors needs to pair them.
        DataColorChange changeColors = new DataColorChange();
        changeColors.idObjects.Add(playerColors.GetComponent<Entity>().Id);
        changeColors.idObjects.Add(objColors.GetComponent<Entity>().Id);
        changeColors.colObjects.Add(playerColors);
        changeColors.colObjects.Add(objColors);
        this.Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, changeColors);
    }


    /// <summary>
    /// Removes one colour from the end of the player's container. If the last entry is gold, the
    /// one before it is removed instead, so gold stays. For example, [magenta, cyan, gold] becomes
    /// [magenta, gold], and [gold] stays as it is.
    /// </summary>
    void ProcessColorLoss(CEvent e) {
        DataColorLoss data = e.EventData as DataColorLoss;

        ComColorContainer playerColors = data.player.GetComponent<ComColorContainer>();
        //removes last color in container
        if(playerColors.container[playerColors.container.Count - 1] == ComColorContainer.Color.gold) {
            if(playerColors.container.Count > 1) {
                playerColors.container.RemoveAt(playerColors.container.Count - 2);
            }
        } else {
            playerColors.container.RemoveAt(playerColors.container.Count - 1);
        }

        //checks what color should be the new active one
        if(playerColors.container.Count > 0) {
            // The active colour is kept while it is still in the container. Otherwise it becomes
            // the last remaining entry, and an emptied container holds white again, as a player
            // who starts white does.
            if(playerColors.container.Contains(playerColors.currActiveColor) == false) {
                playerColors.currActiveColor = playerColors.container[playerColors.container.Count - 1];
            }
        } else {
            playerColors.currActiveColor = ComColorContainer.Color.white;
            // White is added as an entry as well, so the container is not left empty. The next
            // loss reads index Count - 1 and depends on at least one entry.
            playerColors.container.Add(ComColorContainer.Color.white);
        }

        //sends change event for visuals
        DataColorChange colorChangeData = new DataColorChange();
        colorChangeData.idObjects.Add(playerColors.GetComponent<Entity>().Id);
        colorChangeData.colObjects.Add(playerColors);
        print(this.Game.EntityManager.GetEntity(colorChangeData.idObjects[0]).name);
        print(playerColors.container.Count);
        this.Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, colorChangeData);
    }

    /// <summary>
    /// Keeps the bomb in its Basic state for one second and then puts it back to Bomb. It has to be
    /// run through StartCoroutine for the wait to happen.
    /// </summary>
    IEnumerator ShortBombDefuse(ComBomb currBomb) {
        currBomb.currObjectState = ComBomb.ObjectStates.Basic;
        print("nobomb");
        yield return new WaitForSeconds(1f);
        print("bomb");
        currBomb.currObjectState = ComBomb.ObjectStates.Bomb;
    }

    void ObjFadeOut(CEvent e) {
        DataSendGO data = e.EventData as DataSendGO;
        float fadeDuration = 0.5f;
        // Alpha per second needed to reach zero in 0.5 seconds. An alpha of 1 gives a step of 2,
        // which is negated below to fade out.
        float step = data.affectedObjects[0].renderer.material.color.a / fadeDuration;

        // Only the first affected object fades. The routine applies the step for a full 5 seconds,
        // well beyond the 0.5 seconds the step was sized for.
        StartCoroutine(FadeRoutine(5f, data.affectedObjects[0], step * -1f));
    }

    IEnumerator FadeRoutine(float duration, GameObject fadeObj, float step) {
        while(duration > 0) {
            duration -= Time.deltaTime;
            Color fadedCol = fadeObj.renderer.material.color;
            fadedCol.a += step * Time.deltaTime;
            // Reads the colour from material but writes it to sharedMaterial, so it lands on the
            // shared material that every renderer using it displays.
            fadeObj.renderer.sharedMaterial.color = fadedCol;
            yield return null;
        }
    }

    /// <summary>
    /// Only logs the failure; no state changes.
    /// </summary>
    void ChangeImposs(CEvent e) {
        print("ColorChangeFail");
    }
}
