/*
 * Each frame, after ManualStart has found the ComGameStats on the GameManager object, the system
 * goes through every player. For each one it caches the movement, colour and stats components in
 * shared fields. It then turns the player's current collision and trigger objects into queued
 * events or direct effects: colour contact, crown pickup, bouncy platform animation, colour
 * refill, instant valuables and teleporting. It also answers collision search events by running
 * Physics.OverlapSphere around the requesting object and queueing the event named in the request
 * with the match. Nearest-match searches rank box colliders by the 2D gap from DeterminePosition,
 * not by centre distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//Script-Purpose: Main collsion(color color|player other game Elements|color contact)

public class SysCollisions : GameSystem
{
    /// <summary>
    /// Set by ManualStart. UpdateSystem reads it only after initProcDone is true, so no frame runs
    /// before the GameManager lookup has happened.
    /// </summary>
    private ComGameStats gameStatsCom;
    private bool initProcDone = false;

    /// <summary>
    /// Per-player scratch fields, overwritten by FillVariables at the start of each loop pass in
    /// UpdateSystem. Between frames they still hold the last player processed.
    /// </summary>
    GameObject currCollisionObj;
    GameObject currPlayer;
    ComMovement currMovement;
    GameObject currTrigger;
    ComColorContainer currColor;
    ComPlayerStats currPlayerStats;

    // Use this for initialization


    public override void InitSystem(Game game)
    {
        base.InitSystem(game);

        this.Game.EventManager.RegisterListener(CEventType.ManualStart, this.ManualStart);

        this.Game.EventManager.RegisterListener(CEventType.SearchCollisionForTag, SearchSurroundingsForTag);

        this.Game.EventManager.RegisterListener(CEventType.SearchCollisionNearest, this.SearchForNearest);
        // The nearest search and the king gather attempt both go to SearchForNearest, so a
        // KingGatherTry event must carry DataCollisionSearch data.
        this.Game.EventManager.RegisterListener(CEventType.KingGatherTry, this.SearchForNearest);

    }

    private void ManualStart(CEvent e)
    {
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
        // The flag is set only after the lookup, so UpdateSystem never reads gameStatsCom before
        // it is assigned.
        initProcDone = true;
    }

    /// <summary>
    /// Caches player i of playerStatsHolder. triggerObject and collisionObject are taken as
    /// ComMovement holds them this frame, and either may be null; the checks in UpdateSystem handle
    /// that.
    /// </summary>
    private void FillVariables(int i)
    {
        currPlayer = gameStatsCom.playerStatsHolder[i];
        currMovement = gameStatsCom.playerStatsHolder[i].GetComponent<ComMovement>();
        currColor = gameStatsCom.playerStatsHolder[i].GetComponent<ComColorContainer>();
        currTrigger = currMovement.triggerObject;
        currCollisionObj = currMovement.collisionObject;
        currPlayerStats = gameStatsCom.playerStatsHolder[i].GetComponent<ComPlayerStats>();

    }

    // Update is called once per frame
    public override void UpdateSystem(float dt)
    {

        if (initProcDone)
        {
            base.UpdateSystem(dt);

            for (int i = 0; i < gameStatsCom.playerStatsHolder.Length; i++)
            {

                FillVariables(i);

                // Colour contact: a collision object whose active colour is anything but white
                // produces PlayerTouchesColor, with the player first and the object second. The
                // collision object must carry a ComColorContainer.
                if (currCollisionObj != null)
                {

                    if (currCollisionObj.GetComponent<ComColorContainer>().currActiveColor != ComColorContainer.Color.white)
                    {

                        DataSendGO sendPlayerPlatform = new DataSendGO();
                        sendPlayerPlatform.affectedObjects = new GameObject[] { currPlayer, currCollisionObj };
                        this.Game.EventManager.QueueEvent(CEventType.PlayerTouchesColor, sendPlayerPlatform);
                    }
                }

                if (currTrigger != null)
                {

                    // Matches by the instantiated object's name. Destroy takes effect only at the
                    // end of the frame, so the checks below still see currTrigger during this
                    // frame.
                    if (currTrigger.name == "Crown(Clone)")
                    {
                        DataSendGO sendPlayerTrigger = new DataSendGO();
                        sendPlayerTrigger.affectedObjects = new GameObject[] { currPlayer };
                        this.Game.EventManager.QueueEvent(CEventType.PeasantCrownPickUp, sendPlayerTrigger);
                        Destroy(currTrigger);
                    }

                    // A trigger on the Yellow layer restarts its bounce animation. ResetData runs
                    // first so the fields set next are not mixed with a previous run.
                    if (currTrigger.layer == LayerMask.NameToLayer("Yellow"))
                    {
                        CustomAnimation bouncyPlatformAnim = currTrigger.GetComponent<CustomAnimation>();
                        bouncyPlatformAnim.ResetData();
                        // The offset mirrors the player's last horizontal movement, keeps its
                        // vertical part and scales both down by 20. For example, an oldMoveVector
                        // of (10, -5) gives (-0.5, -0.25).
                        bouncyPlatformAnim.movementVector = new Vector3(-currMovement.oldMoveVector.x, currMovement.oldMoveVector.y) / 20;
                        bouncyPlatformAnim.bounce = true;
                        bouncyPlatformAnim.easeType = Easing.EaseType.easeOutSine;
                        bouncyPlatformAnim.repeat = 0;
                        bouncyPlatformAnim.duration = 0.1f;
                        bouncyPlatformAnim.scaleVector = Vector3.zero;
                        // The animation moves the first visual container of the trigger's
                        // ComColorContainer, so that list must hold at least one entry.
                        bouncyPlatformAnim.animationTransform = currTrigger.GetComponent<ComColorContainer>().visualContainer[0].transform;
                        bouncyPlatformAnim.Animate();
                    }

                    // A king never refills. Because this is the first branch of the else-if chain,
                    // a king on a ColorRefill trigger falls through to the tag checks below, and
                    // neither of them matches.
                    if (currTrigger.tag == "ColorRefill" && currPlayerStats.currPlayerKRState != ComPlayerStats.PlayerKRState.King)
                    {
                        // Only a player whose active colour is white takes a refill. The refill
                        // colour goes into container slot 0 and becomes the active colour, then
                        // ObjectsChangeColor announces the player's entity id with its container.
                        if (currColor.currActiveColor == ComColorContainer.Color.white)
                        {

                            DataColorChange sendColorChange = new DataColorChange();

                            currColor.container[0] = currTrigger.GetComponent<ComColorContainer>().currActiveColor;
                            currColor.currActiveColor = currTrigger.GetComponent<ComColorContainer>().currActiveColor;

                            sendColorChange.idObjects.Add(currPlayer.GetComponent<Entity>().Id);
                            sendColorChange.colObjects.Add(currColor);


                            this.Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, sendColorChange);



                            // Clearing isFilled on the parent ComSpawner marks that spawner as
                            // empty. The trigger must be a direct child of an object that has
                            // ComSpawner.
                            currTrigger.transform.parent.GetComponent<ComSpawner>().isFilled = false;

                            Destroy(currTrigger);
                        }
                    }
                    else if (currTrigger.tag == "Valuables")
                    {
                        // Only valuables with instaPick are gathered on touch. Other valuables are
                        // left in place by this loop.
                        if (currTrigger.GetComponent<ComValuables>().instaPick)
                        {

                            DataValuablesGather sendKingGatherData = new DataValuablesGather();

                            sendKingGatherData.objValue = currTrigger.GetComponent<ComValuables>().value;
                            sendKingGatherData.player = currPlayer;


                            this.Game.EventManager.QueueEvent(CEventType.KingValuablesGather, sendKingGatherData);


                            currTrigger.transform.parent.GetComponent<ComSpawner>().isFilled = false;
                            Destroy(currTrigger);
                        }
                    }
                    else if (currTrigger.tag == "Teleporter")
                    {
                        // Teleporting runs on every frame the player stays in the trigger. The
                        // trigger is not destroyed.
                        TeleportPlayer(currTrigger, currPlayer);
                    }

                }

            }
        }
    }

    /// <summary>
    /// Moves the player along one axis only: a horizontal teleporter copies the destination's x, a
    /// vertical one copies its y, and the other coordinates stay. For example, a player at (2, 5,
    /// 0) with a destination at (40, 9, 3) ends up at (40, 5, 0) when horizontal.
    /// </summary>
    void TeleportPlayer(GameObject trigger, GameObject player)
    {
        ComTeleport comTeleporter = trigger.GetComponent<ComTeleport>();
        Transform tpTransform = comTeleporter.destination.transform;


        Vector3 newPlayerPosition = Vector3.zero;

        if (comTeleporter.horizontal)
        {
            newPlayerPosition = new Vector3(tpTransform.position.x, player.transform.position.y, player.transform.position.z); 
        }
        else
        {
            newPlayerPosition = new Vector3(player.transform.position.x, tpTransform.position.y, player.transform.position.z);
        }

        player.transform.position = newPlayerPosition;
    }




    /// <summary>
    /// Collects every collider within radius of the searching object, on all layers, whose tag
    /// equals the requested tag. The reply names the last such collider in the array as foundObj
    /// and lists all matches. When nothing matches, no event is queued, so the requester gets no
    /// reply.
    /// </summary>
    private void SearchSurroundingsForTag(CEvent e)
    {

        DataCollisionSearch searchData = e.EventData as DataCollisionSearch;

        Collider[] objects = Physics.OverlapSphere(searchData.searchingObj.transform.position, searchData.radius);

        List<GameObject> tempList = new List<GameObject>();

        if (objects.Length > 0)
        {
            GameObject foundGO = null;



            for (int i = 0; i < objects.Length; i++)
            {


                if (objects[i].tag == searchData.tag)
                {
                    foundGO = objects[i].gameObject;
                    tempList.Add(objects[i].gameObject);
                }
            }

            if (foundGO != null && foundGO.tag == searchData.tag)
            {
                this.Game.EventManager.QueueEvent(searchData.returnEvent, new DataCollisionResult()
                {
                    requestingObj = searchData.searchingObj,
                    foundObj = foundGO,
                    allCollisionObjects = tempList.ToArray()
                });
            }
        }
    }


    /// <summary>
    /// Finds the nearest object for a search request, with a shortcut for players that already
    /// report a collision. For PlayerHits from a Player-tagged object whose collisionObject colour
    /// is not never, it replies with that object directly.
    /// </summary>
    private void SearchForNearest(CEvent e)
    {
        DataCollisionSearch searchData = e.EventData as DataCollisionSearch;

        //Exception for PLAYER OBJECT
        //Because Physics OverlapSphere not immediately updated after collision occurred
        if (searchData.returnEvent == CEventType.PlayerHits
            && searchData.searchingObj.tag == "Player" 
            && searchData.searchingObj.GetComponent<ComMovement>().collisionObject != null 
            && searchData.searchingObj.GetComponent<ComMovement>().collisionObject.GetComponent<ComColorContainer>().currActiveColor != ComColorContainer.Color.never)
        {
            // The shortcut reply carries only the collision object. allCollisionObjects stays
            // unset, and the request's radius, layer and tag are not used.
            this.Game.EventManager.QueueEvent(searchData.returnEvent, new DataCollisionResult()
            {
                requestingObj = searchData.searchingObj,
                foundObj = searchData.searchingObj.GetComponent<ComMovement>().collisionObject
            });
        }
        else
        {
            // Unlike SearchSurroundingsForTag, this query is limited to searchData.layer.
            Collider[] objects = Physics.OverlapSphere(searchData.searchingObj.transform.position, searchData.radius, searchData.layer);

            List<GameObject> tempList = new List<GameObject>();

            if (objects.Length > 0)
            {
                // foundGO starts as the first collider, so it is never null. If no collider
                // carries the requested tag, it keeps that first collider, whose tag then differs,
                // and the check after the loop reports nothing found.
                GameObject foundGO = objects[0].gameObject;

                // Any gap under 10000 replaces the start value. A candidate whose gap is 10000 or
                // more never becomes foundGO.
                float currentDistance = 10000;

                for (int i = 0; i < objects.Length; i++)
                {
                    // With a tag, only matching colliders are ranked and listed. With a null tag,
                    // every collider is ranked and listed, and each ranked collider must have a
                    // BoxCollider for DeterminePosition.
                    if (searchData.tag != null)
                    {
                        if (objects[i].collider.tag == searchData.tag)
                        {
                            //DETERMINE POSITION IN COLLISION OBJECT
                            float dist = DeterminePosition(objects[i].GetComponent<BoxCollider>(), searchData.searchingObj.transform);
                            print(dist);

                            // The comparison is strict, so on a tie the earlier collider in the
                            // array stays the nearest.
                            if (dist < currentDistance)
                            {
                                foundGO = objects[i].gameObject;
                                currentDistance = dist;
                            }

                            tempList.Add(objects[i].gameObject);
                        }
                    }
                    else
                    {
                        print("NoTagAssigned!");

                        //DETERMINE POSITION IN COLLISION OBJECT

                        float dist = DeterminePosition(objects[i].GetComponent<BoxCollider>(), searchData.searchingObj.transform);
                        print(dist);

                        if (dist < currentDistance)
                        {
                            foundGO = objects[i].gameObject;
                            currentDistance = dist;
                        }

                        tempList.Add(objects[i].gameObject);
                    }

                }

                if (foundGO.tag == searchData.tag)
                {
                    this.Game.EventManager.QueueEvent(searchData.returnEvent, new DataCollisionResult()
                    {
                        requestingObj = searchData.searchingObj,
                        foundObj = foundGO,
                        allCollisionObjects = tempList.ToArray()
                    });
                }
                else
                {
                    print("Nothing Found");
                }
            }
        }
    }

    /// <summary>
    /// Returns whichever of colliders[i] and nearestObj has its transform centre closer to
    /// searchingObj. On equal distance, nearestObj is kept.
    /// </summary>
    GameObject CompareDistance(Collider[] colliders, int i, Transform nearestObj, Transform searchingObj)
    {

        float distance = (colliders[i].transform.position - searchingObj.position).magnitude;
        float smallestDist = (nearestObj.position - searchingObj.position).magnitude;

        if (smallestDist > distance)
        {
            nearestObj = colliders[i].transform;
        }

        return nearestObj.gameObject;
    }


    /// <summary>
    /// Measures the 2D gap between the player and the box in the box's local space, using local x
    /// (negated) and local z. The bounds are plus or minus half of box.size.x and box.size.y. For
    /// example, with both sizes 2 and a point of (3, 0.5), x is past the right bound 1 and y is
    /// inside, so the result is 3 - 1 = 2; at (3, 2) it is the distance to corner (1, 1), about
    /// 2.24.
    /// </summary>
    float DeterminePosition(BoxCollider box, Transform playerTransform)
    {
        //Calculate the Position Depending on Collision Object using Vectors

        //The colliders are stacked high to low in case the player is somehow above the collider, under the collider or on the collider
        //The issue is that the x size may be as high as the y size, so anything that checks numerically with an additional height 
        //just won't work. Therefore Vectors are required.

        Vector3 pos = box.transform.InverseTransformPoint(playerTransform.position);
        Vector2 calcPlayerPosition = new Vector2(pos.x, pos.z); // Save the localSpace cached variable since we need it a lot
        // Negating x mirrors the left-right axis. With size.x 2, a point at local x = +3 becomes
        // -3 and counts as left of the box.
        calcPlayerPosition.x = -pos.x;

        // Index 0 holds the minimum x and the maximum y, index 1 the maximum x and the minimum y.
        // DeterminePositionY reads its y bounds from the same array.
        Vector2[] objectExtents = new Vector2[]
        {
            new Vector2(-box.size.x/2, box.size.y/2), //Upper Backleft
            new Vector2(box.size.x/2, -box.size.y/2), //Lower Front Right
		};



        Vector2 nearest;

        // Corner regions return the distance to the corner, side regions the gap to that side, and
        // inside the box returns 0. Smaller values win in SearchForNearest.
        if (calcPlayerPosition.x < objectExtents[0].x)
        {
            //Left = ...
            switch (DeterminePositionY(calcPlayerPosition, objectExtents))
            {
                case "bottom":
                    print("BottomLeft");
                    nearest = new Vector2(objectExtents[0].x, objectExtents[1].y); 
                    return (nearest - calcPlayerPosition).magnitude;
                case "middle":
                    print("MiddleLeft");
                    // The gap to the left bound is positive, since x lies below it in this branch.
                    return objectExtents[0].x - calcPlayerPosition.x;
                case "top":
                    print("TopLeft"); 
                    nearest = new Vector2(objectExtents[0].x, objectExtents[0].y); 
                    return (nearest - calcPlayerPosition).magnitude;
            }
        }
        else if (calcPlayerPosition.x > objectExtents[1].x)
        {
            // Right =...
            switch (DeterminePositionY(calcPlayerPosition, objectExtents))
            {
                case "bottom":
                    print("BottomRight"); 
                    nearest = new Vector2(objectExtents[1].x, objectExtents[1].y); 
                    return (nearest - calcPlayerPosition).magnitude;
                case "middle":
                    print("MiddleRight");
                    // size.x / 2 equals objectExtents[1].x, so this is the gap past the right
                    // bound.
                    return calcPlayerPosition.x - (box.size.x / 2);
                case "top":
                    print("TopRight"); 
                    nearest = new Vector2(objectExtents[1].x, objectExtents[0].y); 
                    return (nearest - calcPlayerPosition).magnitude;
            }
        }
        else
        {
            //Middle =...
            switch (DeterminePositionY(calcPlayerPosition, objectExtents))
            {
                case "bottom":
                    print("BottomMiddle");
                    return objectExtents[1].y - calcPlayerPosition.y;
                case "middle":
                    print("MiddleMiddle"); 
                    return 0;
                case "top":
                    print("TopMiddle"); 
                    // size.y / 2 equals objectExtents[0].y, so this is the gap above the top
                    // bound.
                    return calcPlayerPosition.y - (box.size.y / 2);
            }
        }

        // Reached only if DeterminePositionY returned another string, which it does not. C# needs
        // a return on every path after the switch blocks.
        return 0;
    }

    /// <summary>
    /// The bounds are exclusive: a y exactly on either bound counts as middle. A point on the box
    /// edge in the middle column therefore gives 0.
    /// </summary>
    string DeterminePositionY(Vector2 calcPlayerPosition, Vector2[] objectExtents)
    {

        if (calcPlayerPosition.y < objectExtents[1].y)
        {
            return "bottom";
        }
        else if (calcPlayerPosition.y > objectExtents[0].y)
        {
            return "top";
        }
        else return "middle";
    }
}
