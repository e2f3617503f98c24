/*
 * Sets up a match when the system is initialised. It reads the current game's XML settings, stores
 * the respawn points in the shared ComGameStats on the GameManager object, spawns one player
 * prefab per configured player on a free respawn point, and fills in each player's name,
 * controller slot, head, color and aim mode from the same XML file. The order in ManualStart
 * matters, because FillObjects sets playerCount, fileName and the per-player arrays that the later
 * steps read and write. Once players exist it queues one color-change event for every tagged
 * object, adds an overload effect to colorable level objects, and announces the start to the other
 * systems.
 */
using UnityEngine;
using System.Xml;

public class SysInitiationGame : GameSystem 
{
	private GameObject gameManager;
	
	private ComGameStats gameStatsCom;
	private ComFixedInfo fixedInfoCom;
	
	public GameObject prefabPlayer;
	private GameObject newPlayer;
	
	public GameObject prefabCam;
	private GameObject newCam;
	
	/// <summary>
	/// Comes from the PlayerCount element of the level XML and sizes both the per-player arrays and
	/// the spawn loop.
	/// </summary>
	private int playerCount;
	
	/// <summary>
	/// Kept as a field because CreatePlayers draws start positions from this same array and marks
	/// them taken.
	/// </summary>
	private GameObject[] respawnpoints;
	private GameObject[] crownRespawnpoints;
	
	private int camDataInt;
	
	/// <summary>
	/// Holds the level XML name without its extension, as read from currentGame.xml. FillPlayerInfo
	/// reloads this file once per player.
	/// </summary>
	public string fileName;
	public string currentGame;
	
	/// <summary>
	/// Reused between calls; ColorAll clears both of its lists before filling them.
	/// </summary>
	private DataColorChange colorChangeData = new DataColorChange();
	public GameObject overloadEffectObj;
	
	public override void InitSystem(Game game)
    {
        base.InitSystem(game);
	    ManualStart();
    }
	
	// Use this for initialization
	private void ManualStart() 
	{
		FillObjects();
		
		respawnpoints = GameObject.FindGameObjectsWithTag("RespawnPoint");
		foreach(GameObject respawnpoint in respawnpoints){
			gameStatsCom.respawnPoints.Add(respawnpoint);
		}
		
		// Links each respawn point to the level collider beneath it before any player is placed.
		FillRespawns(respawnpoints);
		
		crownRespawnpoints = GameObject.FindGameObjectsWithTag("crownRespawnPoint");
		foreach(GameObject crownRespawnpoint in crownRespawnpoints){
			gameStatsCom.crownRespawnPoints.Add(crownRespawnpoint);
		}
		
		// Must follow the respawn gathering, because player placement picks from respawnpoints and
		// sets their taken flags.
		CreatePlayers();
		
		print("Good Day Good Sire");
		
		// Runs after CreatePlayers so that players just instantiated can be found by tag along
		// with the level objects.
		ColorAll();
		
		CreateLevelThings();
		
		// QuickManualStart goes out now, while ManualStart fires four seconds later. SysInput and
		// SysLife wait for ManualStart before they read playerController and playerStatsHolder.
		Game.EventManager.QueueEvent(CEventType.QuickManualStart,null);
		Game.EventManager.FireDelayed(4f,CEventType.ManualStart,null);
	}
	
	/// <summary>
	/// Casts a 50-unit ray straight down from each point. The collider it hits must carry
	/// ComRespawnAffecting, which gets the point added to allRespawns. If that collider also has a
	/// ComColorContainer, the point's ComRespawn is linked to it. A point with no ground within 50
	/// units is only logged.
	/// </summary>
	private void FillRespawns(GameObject[] respawnpoints){
		foreach(GameObject respawnpoint in respawnpoints){
			print("one Respawn more");
		    Debug.DrawRay(respawnpoint.transform.position,Vector3.down * 50f,Color.red,4f);
			RaycastHit groundTest;
			// The mask 1 << layer limits the ray to the "Level" layer. The bool result is ignored,
			// so a miss is detected through groundTest.collider staying null.
			Physics.Raycast(respawnpoint.transform.position, Vector3.down, out groundTest, 50f, 1 << LayerMask.NameToLayer("Level"));
			
			if(groundTest.collider != null){
				Collider hitCollider = groundTest.collider;
				print(hitCollider.name);
				hitCollider.GetComponent<ComRespawnAffecting>().allRespawns.Add(respawnpoint);
				if(hitCollider.GetComponent<ComColorContainer>() != null){
					respawnpoint.GetComponent<ComRespawn>().linkedColorContainer = hitCollider.GetComponent<ComColorContainer>();
				}
			}else{
				print(respawnpoint.name);
			}
		}
	}
	
	/// <summary>
	/// For each ComColorContainer under the "Level" object that is tagged Colorable and has at
	/// least one visual, this instantiates overloadEffectObj as its child at the first visual's
	/// position and stores it as overloadObj. When the first visual has a mesh, that mesh is copied
	/// onto the effect.
	/// </summary>
	private void CreateLevelThings(){
		GameObject level = GameObject.Find("Level");
		
		ComColorContainer[] levelColorableObjects = level.GetComponentsInChildren<ComColorContainer>();
		foreach(ComColorContainer colorContainer in levelColorableObjects){
			if(colorContainer.tag == "Colorable"){
				if(colorContainer.visualContainer.Length > 0){
					GameObject colorOverload = Instantiate(overloadEffectObj) as GameObject;
					colorOverload.transform.parent = colorContainer.transform;
					colorOverload.transform.position = colorContainer.visualContainer[0].transform.position;
					// Subtracting Vector3.back, which is (0,0,-1), moves the effect one unit
					// toward +z.
					colorOverload.transform.position -=  Vector3.back;
					colorOverload.transform.localRotation = Quaternion.Euler(Vector3.zero);
					colorContainer.overloadObj = colorOverload;
					
					print(colorContainer.visualContainer[0].name);
					if(colorContainer.visualContainer[0].GetComponent<MeshFilter>().mesh != null){
						colorContainer.overloadObj.GetComponent<MeshFilter>().mesh = colorContainer.visualContainer[0].GetComponent<MeshFilter>().mesh;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Reads the XML in two steps: currentGame.xml names the level file through its MainInfo text,
	/// and that file's MainInfo children supply PlayerCount, Goal and KingNr. int.Parse throws on
	/// text that is not a number.
	/// </summary>
	private void FillObjects(){
		gameManager = GameObject.Find("GameManager");
		
		gameStatsCom = gameManager.GetComponent<ComGameStats>();
		fixedInfoCom = gameManager.GetComponent<ComFixedInfo>();
		
		XmlDocument xmlDoc = new XmlDocument();
	    xmlDoc.Load(Application.dataPath + "/xml/currentGame.xml");
	    XmlNodeList levelInfo = xmlDoc.GetElementsByTagName("MainInfo");
		foreach (XmlNode info in levelInfo){
			// If several MainInfo elements exist, the last one's text becomes fileName.
			fileName = info.InnerText;
		}
		
		// Load replaces the document's earlier content, so the same XmlDocument is reused for the
		// level file.
		xmlDoc.Load(Application.dataPath + "/xml/" + fileName + ".xml");
	    levelInfo = xmlDoc.GetElementsByTagName("MainInfo");
		
		foreach (XmlNode info in levelInfo){
	        XmlNodeList infoContent = info.ChildNodes;

	        foreach (XmlNode infoItem in infoContent){                // levels itens nodes.
	            if (infoItem.Name == "PlayerCount"){
	                playerCount = int.Parse(infoItem.InnerText);
	            }else if (infoItem.Name == "Goal"){     // Score node
                    gameStatsCom.winCondition = int.Parse(infoItem.InnerText);
	            }else if (infoItem.Name == "KingNr"){
                    gameStatsCom.startKing = int.Parse(infoItem.InnerText);	
	            }
	        }
	    }
		
		// These arrays hold one slot per player. playerController instead has four slots, indexed
		// by the Controller_ID values that FillPlayerInfo reads.
		gameStatsCom.playersInGame = playerCount;
		gameStatsCom.playerStatsHolder = new GameObject[playerCount];
		gameStatsCom.playerCams = new GameObject[playerCount];
		gameStatsCom.playerContainers = new GameObject[playerCount];
		gameStatsCom.playerGraphics = new GameObject[playerCount];
		gameStatsCom.playerController = new GameObject[4];
	}
	
	private void CreatePlayers(){
		
		for(int i = 0; i < playerCount; i++){
			newPlayer = Instantiate(prefabPlayer) as GameObject;
			
			// The do-while draws again at least once, and keeps drawing until it lands on a point
			// whose ComRespawn is not taken.
			int randomStart = Random.Range(0,respawnpoints.Length);
			do{
				randomStart = Random.Range(0,respawnpoints.Length);
			}while(respawnpoints[randomStart].GetComponent<ComRespawn>().taken);
			newPlayer.transform.position = respawnpoints[randomStart].transform.position;
			// Marking the point taken keeps later players off it. SysLife checks the same flag
			// when it respawns players.
			respawnpoints[randomStart].GetComponent<ComRespawn>().taken = true;
			
			newPlayer.transform.rotation = Quaternion.identity;
			
			// Registers every Entity under the new player with the EntityManager so that events
			// can refer to them by id.
			Entity[] playerEntities = newPlayer.GetComponentsInChildren<Entity>();
			foreach(Entity playerEntity in playerEntities){
				Game.EntityManager.AddEntity(playerEntity);
			}
			
			gameStatsCom.playerContainers[i] = newPlayer;
			
			// Finds children by name. The one named playerBody becomes the stats holder and gets
			// the layer "Player" + (i+1), for example "Player1" when i is 0. Its ComMovement
			// stores that layer.
			Transform[] allTrans = newPlayer.GetComponentsInChildren<Transform>();
			foreach (Transform tr in allTrans){
				if (tr.name == "playerBody" ){
					gameStatsCom.playerStatsHolder[i] = tr.gameObject;
					tr.gameObject.layer = LayerMask.NameToLayer("Player" + (i+1) );
					tr.gameObject.GetComponent<ComMovement>().currLayerMask = tr.gameObject.layer;
					DefineVariables(tr.gameObject);
				}
				if (tr.name == "PlayerGraphics" ){
					gameStatsCom.playerGraphics[i] = tr.gameObject;
					// Turns the player graphics 180 degrees around y.
					gameStatsCom.playerGraphics[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
				}
			}
			
			// Depends on playerStatsHolder[i], which the loop above set during this same
			// iteration.
			FillPlayerInfo(newPlayer.GetComponentInChildren<ComPlayerStats>(),i);
		}
	}
	
	/// <summary>
	/// Computes jump velocity as sqrt(jumpHeight * gravity), so a jumpHeight of 2 with gravity 8
	/// gives 4. Both speeds start at baseMoveSpeed.
	/// </summary>
	private void DefineVariables(GameObject player){
		player.GetComponent<ComMovement>().baseJumpVelocity = Mathf.Sqrt(player.GetComponent<ComMovement>().jumpHeight * gameManager.GetComponent<ComGameStats>().gravity);
		player.GetComponent<ComMovement>().currMoveSpeed = player.GetComponent<ComMovement>().baseMoveSpeed;
		player.GetComponent<ComMovement>().moveSpeed = player.GetComponent<ComMovement>().baseMoveSpeed;
	}
	
	private void CreatePlayerCams(int i){
		newCam = Instantiate(prefabCam, Vector3.zero, Quaternion.identity) as GameObject;
		Entity[] playerCamEntities = newCam.GetComponentsInChildren<Entity>();
		foreach(Entity playerCamEntity in playerCamEntities){
			Game.EntityManager.AddEntity(playerCamEntity);
		}
		newCam.name = "PlayerCam" + (i+1);
		newCam.transform.parent = gameStatsCom.playerContainers[i].transform;
		
		switch (playerCount)
		{
		case 1:
			camDataInt = 0;
			break;
		case 2:
			if (i == 0){
				camDataInt = 1;
			}else{
				camDataInt = 2;
			}
			break;
		case 3:
			switch (i)
			{
			case 0:
				camDataInt = 3;
				break;
			case 1:
				camDataInt = 4;
				break;
			case 2:
				camDataInt = 5;
				break;
			}	
			break;
		case 4:
			switch (i)
			{
			case 0:
				camDataInt = 6;
				break;
			case 1:
				camDataInt = 7;
				break;
			case 2:
				camDataInt = 8;
				break;
			case 3:
				camDataInt = 9;
				break;
			}
			break;
		}
		
		newCam.GetComponent<Camera>().rect = new Rect(fixedInfoCom.camPosArray[camDataInt][0], fixedInfoCom.camPosArray[camDataInt][1], fixedInfoCom.camPosArray[camDataInt][2], fixedInfoCom.camPosArray[camDataInt][3]);
		gameStatsCom.playerCams[i] = newCam;
	}
	
	/// <summary>
	/// Reloads the level XML and applies every Player element whose Nr attribute equals the
	/// zero-based player index, so Nr="0" configures the first player. Name, Controller_ID, HeadID,
	/// Color and AimMode children are each handled, and any other child is ignored.
	/// </summary>
	private void FillPlayerInfo(ComPlayerStats currPlayerStats,int currPlayerNr){
		
		XmlDocument xmlDocPlayer = new XmlDocument();
		xmlDocPlayer.Load(Application.dataPath + "/xml/" + fileName + ".xml");
		XmlNodeList playersInfo = xmlDocPlayer.GetElementsByTagName("Player");
		
		ComCustomisation currCustomiseCom = gameStatsCom.playerStatsHolder[currPlayerNr].GetComponent<ComCustomisation>();
		
		foreach (XmlNode playerInfo in playersInfo){
			if(int.Parse(playerInfo.Attributes["Nr"].InnerText) == currPlayerNr){
				XmlNodeList infoContent = playerInfo.ChildNodes;
				currPlayerStats.playerNr = currPlayerNr;
				
		        foreach (XmlNode infoItem in infoContent){                // level info nodes.
				    if (infoItem.Name == "Name"){          // name node
		                currPlayerStats.playerName = infoItem.InnerText;     // name Player
		            }if (infoItem.Name == "Controller_ID"){
		                // The player's GameObject goes into the slot named by Controller_ID.
		                // SysInput reads slot i-1 for input player i, so controller 0 answers to
		                // the "P1_" inputs.
		                gameStatsCom.playerController[int.Parse(infoItem.InnerText)] = currPlayerStats.gameObject;     // gamepad ID
					}if (infoItem.Name == "HeadID"){
		                // One head index does two jobs: it activates the matching head and picks
		                // the crown with the same index.
		                currCustomiseCom.currentHead = int.Parse(infoItem.InnerText);
						currCustomiseCom.allHeads[currCustomiseCom.currentHead].SetActive(true);
						currPlayerStats.playerCrown = currCustomiseCom.allCrowns[int.Parse(infoItem.InnerText)];
		            }if (infoItem.Name == "Color"){
		                // Enum.Parse throws on text that is not a member name. Both the active
		                // color and the first container slot get the parsed value.
		                currPlayerStats.GetComponent<ComColorContainer>().currActiveColor = (ComColorContainer.Color)System.Enum.Parse(typeof(ComColorContainer.Color),infoItem.InnerText);
						currPlayerStats.GetComponent<ComColorContainer>().container[0] = (ComColorContainer.Color)System.Enum.Parse(typeof(ComColorContainer.Color),infoItem.InnerText);
		            }if (infoItem.Name == "AimMode"){
		                // Only the exact text "easy" selects Easy, and anything else, such as
		                // "Easy", selects Hard.
		                if(infoItem.InnerText == "easy"){
							currPlayerStats.currPlayerInputMode = ComPlayerStats.PlayerInputMode.Easy;
						}else{
							currPlayerStats.currPlayerInputMode = ComPlayerStats.PlayerInputMode.Hard;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ids and color containers are added in parallel, so the same index refers to the same object.
	/// Every object tagged Colorable or Player must carry both an Entity and a ComColorContainer.
	/// </summary>
	private void ColorAll(){
		GameObject[] objectsToColor = GameObject.FindGameObjectsWithTag("Colorable");
		GameObject[] playersToColor = GameObject.FindGameObjectsWithTag("Player");
		
		colorChangeData.idObjects.Clear();
		colorChangeData.colObjects.Clear();
		
		foreach(GameObject ColorableObject in objectsToColor){
			colorChangeData.idObjects.Add(ColorableObject.GetComponent<Entity>().Id);
			colorChangeData.colObjects.Add(ColorableObject.GetComponent<ComColorContainer>());
		}
		foreach(GameObject ColorablePlayer in playersToColor){
			colorChangeData.idObjects.Add(ColorablePlayer.GetComponent<Entity>().Id);
			colorChangeData.colObjects.Add(ColorablePlayer.GetComponent<ComColorContainer>());
		}
		
		Game.EventManager.QueueEvent(CEventType.ObjectsChangeColor, colorChangeData);
	}
}
