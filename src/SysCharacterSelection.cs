using UnityEngine;
using System.Collections;
using System.Collections.Generic;//Dictionarys etc.
using System.Xml;

public class SysCharacterSelection : GameSystem {

	private ComCharSelStats	charSelStatsCom; 
	private XmlNode mainNode;
	private XmlDocument xmlDoc;													//(erzeugte) XML/XmlDocument
	private string	xmlDocName = "GameInformation";								//Name des Xml-Dokuments

	private int	newKing = -100;
	private bool canGameStart = false;
	private int	randomizedButton;
	public int[] playerScores;

	private int	kingGameScoreTarget = 10;

	public GameObject levelSelectionMenue;										//UI-Element für die Wahl des Levels
	
	private string[] words;
	private ComCharSelInfo currPlayerInfo;
	private MenueElement currMenueElement;
	private int playersNeededForGame = 0;
	private string currHeadName;
	private static Dictionary<string,int> firstLookup;
	private static Dictionary<string,int> secondLookup;

	
	public override void InitSystem( Game game ) {
		base.InitSystem( game );
		Game.EventManager.RegisterListener( CEventType.ManualStart, ManualStart);
		Game.EventManager.RegisterListener( CEventType.SetSelection, SetSelection);
		Game.EventManager.RegisterListener( CEventType.SetSelectionLevel, SetSelectionLevel);
		Game.EventManager.RegisterListener( CEventType.PlayerIsReady, PlayerReady);
		Game.EventManager.RegisterListener( CEventType.PlayersAreReady, PrepareForGame);
		Game.EventManager.RegisterListener( CEventType.JoinGame, JoinGame);
	}
	
	private void ManualStart(CEvent e){
		charSelStatsCom = GameObject.Find("GameManager").GetComponent<ComCharSelStats>();
		playersNeededForGame = 0;
		// playersNeededForGame is zero here, so this loop never runs.
		for(int i = 0; i < playersNeededForGame; i++){
		}
		// Reassigns the field, so xmlDocName now holds the timestamped name that PrepareForGame
		// later loads and saves; calling ManualStart twice would append a second timestamp to the
		// first.
		xmlDocName = fMakeXML(xmlDocName);//Bennent das XML-Dokument je nach Tag und Zeit des erzeugens

		xmlDoc = new XmlDocument();//neues xmlDocument instanzieren
		// With no resolver the document does not fetch external entities or DTDs while loading.
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(Application.dataPath + "/xml/" + xmlDocName + ".xml");//xmlDocument mit der zuerstellenden .xml verknuepfen
	}
	
	IEnumerator OpenLightShutters(GameObject player, float value, float target){
		Light currLight = player.GetComponent<ComCharSelInfo>().spot.light;//Holt sich das zu dem Spieler zugehoerige 'Scheinwerferobjekt'

		// The angle grows by value per second and intensity by a twelfth of that; with 100 and a
		// target of 40, a light at 0 opens in about 0.4 seconds.
		while(currLight.spotAngle < target){
			currLight.spotAngle += value * Time.deltaTime;
			currLight.intensity += (value/12) * Time.deltaTime;
			
			yield return null;
		}
	}
	
	IEnumerator CloseLightShutters(GameObject player, float value, float target){
		Light currLight = player.GetComponent<ComCharSelInfo>().spot.light;//Holt sich das zu dem Spieler zugehoerige 'Scheinwerferobjekt'
		
		// value must be negative to move the angle down towards target, otherwise this loop never
		// ends.
		while(currLight.spotAngle > target){
			currLight.spotAngle += value * Time.deltaTime;
			currLight.intensity += value * Time.deltaTime;
			yield return null;
		}
	}
	
	private void JoinGame(CEvent e){//triggert das joinMenü für den entsprechenden Spieler selbst
		print("Yeah");
		DataPlayerInfoMenue data = e.EventData as DataPlayerInfoMenue;
		print(data.playerNr);
		int newPlayer = data.playerNr;
		ComCharSelInfo player = charSelStatsCom.players[newPlayer].GetComponent<ComCharSelInfo>();
		// Each join event increments the count, so a repeated join for the same player counts
		// twice.
		playersNeededForGame++;
		StartCoroutine(OpenLightShutters(charSelStatsCom.players[newPlayer], 100f, 40f));
		player.joinElement.SetActive(false);
		player.joinedElements.SetActive(true);
		player.GUIElements.SetActive(true);
		player.infoValid = true;
		player.currentActiveElement = player.firstElement;
	}
	
	private void SetSelection(CEvent e){
		DataPlayerInfoMenue data = e.EventData as DataPlayerInfoMenue;
		currMenueElement = data.affectedObjects.GetComponent<MenueElement>();
		print(data.playerNr);
		currPlayerInfo = charSelStatsCom.players[data.playerNr].GetComponent<ComCharSelInfo>();
		print(currMenueElement.name + " : " + currMenueElement.currentOption + " / " + currMenueElement.options.Length);
		words = currMenueElement.options[currMenueElement.currentOption].name.Split('_');//mit '.Split('_')' kann man GO-Namen sinnvoll teilen
		switch(words[0]){
			case "head":
			// The previous head must be released before the new one is checked, because the check
			// reads other players' headID values.
			UnGrayOtherPossibles(currPlayerInfo.headID, data.playerNr);//gleichzeitig UnGrayen und Grayen undenkbar(?), da letzteres von ersterem abhängt
			CheckIfAlreadyUsed(int.Parse(words[1]), data.playerNr);//prueft ob der Wert bereits vergeben ist
			// Option names are expected as "head_<id>_<name>"; int.Parse throws if the second part
			// is not a number.
			currPlayerInfo.headID = int.Parse(words[1]);
			currPlayerInfo.nameTag.text = words[2];
			currPlayerInfo.playerName = words[2];
			break;
			case "Container":
			currPlayerInfo.color = words[1];
			break;
			case "body":
			currPlayerInfo.bodyID = int.Parse(words[1]);
			break;
		}
	}
	
	private bool CheckIfAlreadyUsed(int newHeadID, int thisPlayerNr){//Prueft bei jeder Eingabe eines neuen Kopfes ob dieser bereits vergeben ist
		// Always checks four player slots, regardless of how many have joined.
		for(int i = 0; i < 4; i++){
			if(charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().headID == newHeadID && i != thisPlayerNr){
				charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().Grayouter.SetActive(true);
				charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().confirm.SetActive(false);
				charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().infoValid = false;
				return false;
			}
		}
		charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().infoValid = true;
		charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().Grayouter.SetActive(false);
		charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().confirm.SetActive(true);
		return true;
	}
	
	private void UnGrayOtherPossibles(int oldHeadID, int thisPlayerNr){//entgraut den Kopf der neben dem Spieler war, der aber nun einen anderen Kopf eingestellt hat
		// All four slots are scanned, whatever order the players joined in, but only a panel that
		// has joined is un-greyed.
		for(int i = 0; i < 4; i++){
			if(charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().headID == oldHeadID  && i != thisPlayerNr && charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().joinedElements.activeSelf){
				charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().Grayouter.SetActive(false);
				charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().confirm.SetActive(true);
				charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().infoValid = true;
				
				charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().Grayouter.SetActive(true);
				charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().confirm.SetActive(false);
				charSelStatsCom.players[thisPlayerNr].GetComponent<ComCharSelInfo>().infoValid = false;
				return;
			}
		}
	}
	
	private void SetSelectionLevel(CEvent e){
		DataPlayerInfoMenue data = e.EventData as DataPlayerInfoMenue;
		
		currMenueElement = data.affectedObjects.GetComponent<MenueElement>();
		words = currMenueElement.options[currMenueElement.currentOption].name.Split('_');//mit '.Split('_')' kann man GO-Namen sinnvoll teilen
		switch(words[0]){
			case "level":
			charSelStatsCom.selectedLevel = words[1];
			break;
			case "gameMode":
			charSelStatsCom.gameMode = words[1];
			break;
			case "wayToWin":
			charSelStatsCom.WayToWin = words[1];
			break;
			case "goal":
			charSelStatsCom.gameGoal = words[1];
			break;
		}
	}
	
	private void PlayerReady(CEvent e){//prueft ob alle bereit sind, wenn JA startet das Spiel um den Koenig
		DataPlayerInfoMenue data = e.EventData as DataPlayerInfoMenue;
		currPlayerInfo = charSelStatsCom.players[data.playerNr].GetComponent<ComCharSelInfo>();
		charSelStatsCom.players[data.playerNr].GetComponentInChildren<Animation>().Play();//Ausrufezeichenanimation beim Spieler
		
		if(currPlayerInfo.infoValid){//wird in "SetSelection" bestimmt
			if(currPlayerInfo.readyState == 1){
				// playersReady is indexed by the one-based player id, so id 1 maps to slot 0.
				charSelStatsCom.playersReady[currPlayerInfo.id-1] = true;
			}else if(currPlayerInfo.readyState == 0){
				charSelStatsCom.playersReady[currPlayerInfo.id-1] = false;
			}
			int tempCounter = 0;
			foreach(bool b in charSelStatsCom.playersReady){
				if(b == true){
					tempCounter++;
				}
				// This check sits inside the loop, so the game can start as soon as the running
				// count reaches the joined count, even if later entries are also true;
				// canGameStart is never reset to false here.
				if(tempCounter == playersNeededForGame && playersNeededForGame > 0){
					canGameStart = true;//drueckt aus, ob ueberhaupt ein Spiel gestartet werden kann
				}
			}
			
			if(canGameStart){
				playerScores = new int[4];
				// The ready count is stored only when the game starts, so it includes the player
				// whose ready event triggered the start.
				charSelStatsCom.playerCount = tempCounter.ToString();//erst hier, damit es für den letzten Spieler noch korrekt erkannt wird
				StartKingGame();
			}
		}
	}
	
	private IEnumerator WaitForPlayer4(){//bisher unverwendet
		yield return new WaitForSeconds(5);
		for(int i = 0; i < charSelStatsCom.playersReady.Length; i++){
			if(charSelStatsCom.playersReady[i] == false){//dreht den Inhalt des Objekts an der stelle auf null. Und nein, Destroy() haette wohl zu Nullreferenz-Exceptions gefuehrt
				charSelStatsCom.players[i] = null;
			}
		}
		StartKingGame();
	}
	
	private string fMakeXML(string vsFileName){//Erstellen eines XmlDokuments mit Datumsbezeichnung und den Haupznoden 
		// The name is the base name followed by day, month, year, hour, minute and second, each
		// padded, so 1 Dec 2024 9:05:07 gives "GameInformation01122024090507".
		string fsFileName = string.Concat(vsFileName, System.DateTime.Now.ToString("ddMMyyyyHHmmss"));
		XmlDocument fxmlDoc = new XmlDocument();//erstellen eines XmlDocuments
		// The timestamped file name doubles as the root element name; it starts with letters from
		// the base name, which keeps it a valid XML element name.
		XmlNode fbaseNode = fxmlDoc.CreateElement(fsFileName); //Punkt um <name>-Elemente in Dokument von name einzufuegen 
		XmlNode fmainNode = fxmlDoc.CreateElement("MainInfo");//Punkt um <name>-Elemente in <MainInfo>-Elemente einzufuegen 
		fbaseNode.AppendChild(fmainNode);

		// At this point the root holds only MainInfo, so this loop runs once and gives MainInfo
		// its five empty child elements that PrepareForGame fills by name.
		foreach(XmlNode NodeSub0 in fbaseNode){//foreach geht über alle xml-XmlNode-Knoten. Es soll quasi für jeden Knoten im Basiselement Unterelemente anfügen (wie Spieleranzahl)
			NodeSub0.AppendChild(fxmlDoc.CreateElement("PlayerCount"));
			NodeSub0.AppendChild(fxmlDoc.CreateElement("GameMode"));
			NodeSub0.AppendChild(fxmlDoc.CreateElement("WayToWin"));
			NodeSub0.AppendChild(fxmlDoc.CreateElement("Goal"));
			NodeSub0.AppendChild(fxmlDoc.CreateElement("KingNr"));
		}
		XmlNode fplayerInfoNode = fxmlDoc.CreateElement("PlayerInfo"); //Punkt um <name>-Elemente in <PlayerInfo>-Elemente einzufuegen
		fbaseNode.AppendChild(fplayerInfoNode);
		fxmlDoc.AppendChild(fbaseNode);
		
		string fsFolderPath = Application.dataPath + "/xml";//STRING nicht FILE!
		if(!System.IO.Directory.Exists(fsFolderPath)){//Prueft ob es den Pfad/nicht den Ordner gibt
			System.IO.Directory.CreateDirectory(fsFolderPath);//erzeugt den angefragten Ordner
		}
		fxmlDoc.Save(Application.dataPath + "/xml/" + fsFileName + ".xml");
		return fsFileName;
	}
	
	private void StartKingGame(){
		// Removing the listener stops further ready events from starting the king game a second
		// time.
		this.Game.EventManager.RemoveListener( CEventType.PlayerIsReady, PlayerReady);
		for(int i = 0; i < 4; i++){
			ComCharSelInfo controllerObject = charSelStatsCom.players[i].GetComponent<ComCharSelInfo>();
			controllerObject.canUse = false;
			if(controllerObject.undo != null){//Stellt das Undo Element ab, und aktiviert es, falls vorhanden den Timer
				controllerObject.undo.SetActive(false);
				controllerObject.clickCounter.SetActive(true);
			}
			if(controllerObject.playerReady == false){//Deaktiviert Elemente die einen Spieler defnieren der nicht an dem (Entscheidungs-)Spiel Teilnimmt
				controllerObject.joinSign.SetActive(false);
				//Behandelt Elemente von "nichtteilnehmenden" Controllern (trotzdem aber Deaktivieren: Anzahl, Beitrittsmenü etc.)
				foreach(GameObject ob in controllerObject.joinPlayer){
					Game.EventManager.QueueEvent(CEventType.FadeColor, new DataSendGO(){affectedObjects = new GameObject[]{ob}});
				}
				controllerObject.clickCounter.SetActive(false);
			}
		}
		charSelStatsCom.selectionGUI.SetActive(false);
		charSelStatsCom.gameGUI.SetActive(true);
		StartCoroutine(WaitForKingGame());
	}
	
	private IEnumerator WaitForKingGame(){
		float tempCounter = 3;
		// Counts down three seconds; CeilToInt shows 3, 2, 1 while the time remains above zero.
		while(tempCounter > 0){
			tempCounter -= Time.deltaTime;
			charSelStatsCom.timeTilGame.text = Mathf.CeilToInt(tempCounter).ToString();
			yield return null;
		}
		EndKingGamePrep();
	}
	
	private void EndKingGamePrep(){
		levelSelectionMenue.GetComponent<ComCharSelInfo>().canUse = true;
		// Picks one of the four face buttons, 0 to 3, matching the buttonArray order A, B, X, Y.
		randomizedButton = Random.Range(0,4);
		charSelStatsCom.allButtons[4].SetActive(true);
		// The marker in slot 4 is placed on the chosen button, one unit further along z.
		charSelStatsCom.allButtons[4].transform.position = new Vector3(charSelStatsCom.allButtons[randomizedButton].transform.position.x, charSelStatsCom.allButtons[randomizedButton].transform.position.y, charSelStatsCom.allButtons[randomizedButton].transform.position.z + 1);
		this.Game.EventManager.RegisterListener(CEventType.SendInputKingGame, KingGame);
	}
	
	private void KingGame(CEvent e){
		DataInputKingGame kdata = e.EventData as DataInputKingGame;
		kdata.buttonArray[0] = kdata.buttonA;
		kdata.buttonArray[1] = kdata.buttonB;
		kdata.buttonArray[2] = kdata.buttonX;
		kdata.buttonArray[3] = kdata.buttonY;
		if(kdata.buttonArray[randomizedButton]){
			// kdata.player is one-based, so player 1 scores in slot 0.
			playerScores[kdata.player-1]++;
			charSelStatsCom.players[kdata.player-1].GetComponent<ComCharSelInfo>().clickCounterTxt.text = playerScores[kdata.player-1].ToString();
		}
		// The winner is taken to be the sender of this input, which holds because only that
		// player's score changed in this event.
		foreach(int chk in playerScores){
			if(chk >= kingGameScoreTarget){
				this.Game.EventManager.RemoveListener(CEventType.SendInputKingGame, KingGame);
				newKing = kdata.player-1;
				print(newKing);
				print(charSelStatsCom.players[newKing].GetComponent<ComCharSelInfo>().crowns[charSelStatsCom.players[newKing].GetComponent<ComCharSelInfo>().headID]);
				charSelStatsCom.players[newKing].GetComponent<ComCharSelInfo>().crowns[charSelStatsCom.players[newKing].GetComponent<ComCharSelInfo>().headID].SetActive(true);
				PrepareScaling(charSelStatsCom.players[newKing].GetComponent<ComCharSelInfo>().crowns[charSelStatsCom.players[newKing].GetComponent<ComCharSelInfo>().headID].transform, Vector3.zero, Vector3.one * 0.095f, 0.6f);
				// Length-1 skips the last entry of players, so its light is never closed.
				for(int h = 0; h < charSelStatsCom.players.Length-1; h++){
					if(h != newKing){
						StartCoroutine(CloseLightShutters(charSelStatsCom.players[h], -2f, 0f));
						print("CloseLights");
					}
				}
				Game.EventManager.QueueEvent(CEventType.FreezeInput, null);//antipiepen gegen plötzliches weiterschalten des Menus etc.
				// Input is frozen at once and unfrozen half a second later so the mashing presses
				// do not carry into the level menu.
				Game.EventManager.FireDelayed(0.5f, CEventType.UnfreezeInput, null);
				PrepareLevelSelection();
			} 
		}
	}
	
	private void PrepareScaling(Transform scaleObject, Vector3 startScale, Vector3 targetScale, float duration){
		// Rate per second; scaling from zero to 0.095 over 0.6 seconds gives about 0.158 per
		// second, and the final scale may overshoot slightly by the last frame's step.
		Vector3 scaleOverTime = (targetScale - startScale) / duration;
		scaleObject.localScale = startScale;
		StartCoroutine(ScaleObject(scaleObject, scaleOverTime, 0f, duration));
	}
	
	private IEnumerator ScaleObject(Transform scaleObject, Vector3 scaleOverTime, float time, float duration){
		while(time < duration){
			print(time + " / " + duration);
			time += Time.deltaTime;
			scaleObject.localScale += scaleOverTime * Time.deltaTime;
			print(scaleObject.localScale);
			yield return null;
		}
	}
	
	private void PrepareLevelSelection(){
		foreach(GameObject ob in charSelStatsCom.players){
			ob.GetComponent<ComCharSelInfo>().canUse = false;
		}
		levelSelectionMenue.GetComponent<ComCharSelInfo>().canUse = true;
		// The level menu takes the king's one-based id, since newKing is a zero-based slot.
		levelSelectionMenue.GetComponent<ComCharSelInfo>().id = newKing+1;
		charSelStatsCom.gameGUI.SetActive(false);
		levelSelectionMenue.SetActive(true);
	}
	
	private void PrepareForGame(CEvent e){//hauptsaechlich Verarbeitung der Daten, viel XML-Arbeit
		// Unregistered first so a repeated event cannot write the player list twice.
		Game.EventManager.RemoveListener(CEventType.PlayersAreReady, PrepareForGame);
		
		xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.Load(Application.dataPath + "/xml/" + xmlDocName + ".xml");
		
		XmlNode playerNode;
		XmlNodeList xmlDocNodes = xmlDoc.GetElementsByTagName("MainInfo");
		
		//Mainnode lesen und schreiben
		foreach(XmlNode Node in xmlDocNodes){
			mainNode = Node;
			foreach(XmlNode SubNode0 in mainNode){
				
				if(SubNode0.Name == "GameMode"){
					SubNode0.InnerText = charSelStatsCom.gameMode;
				}
				
				if(SubNode0.Name == "Goal"){
					SubNode0.InnerText = charSelStatsCom.gameGoal;
				}
				
				if(SubNode0.Name == "WayToWin"){
					SubNode0.InnerText = charSelStatsCom.WayToWin;
				}
				
				if(SubNode0.Name == "PlayerCount"){
					SubNode0.InnerText = charSelStatsCom.playerCount;
				}
				
				if(SubNode0.Name == "KingNr"){
					SubNode0.InnerText = newKing.ToString();
				}
			}
		}
		
		xmlDocNodes = xmlDoc.GetElementsByTagName("PlayerInfo");
		
		// Keeps the last PlayerInfo element found; the file created by fMakeXML has exactly one.
		foreach(XmlNode Node in xmlDocNodes){
			mainNode = Node;
		}
		
		int tempCounter2 = 0;
		for(int i = 0; i < charSelStatsCom.players.Length-1; i++){
			if(charSelStatsCom.players[i] != null){
				if(charSelStatsCom.players[i].GetComponent<ComCharSelInfo>().playerReady){
					ComCharSelInfo cntr = charSelStatsCom.players[i].GetComponent<ComCharSelInfo>();
					playerNode = mainNode.AppendChild(xmlDoc.CreateElement("Player"));
					// Nr counts only ready players from 0 upwards, so it can differ from the
					// controller slot written below.
					playerNode.Attributes.Append(xmlDoc.CreateAttribute("Nr")).InnerText = tempCounter2.ToString();
					tempCounter2++;
					playerNode.AppendChild(xmlDoc.CreateElement("Controller_ID")).InnerText = (cntr.id-1).ToString();
					playerNode.AppendChild(xmlDoc.CreateElement("Name")).InnerText = cntr.playerName;
					playerNode.AppendChild(xmlDoc.CreateElement("Color")).InnerText = cntr.color.ToString();
					playerNode.AppendChild(xmlDoc.CreateElement("HeadID")).InnerText = cntr.headID.ToString();
					playerNode.AppendChild(xmlDoc.CreateElement("BodyID")).InnerText = cntr.bodyID.ToString();
				}
			}
		}

		
		xmlDoc.Save(Application.dataPath + "/xml/" + xmlDocName + ".xml");//sichert die von oben gewonnenen und gesetzten Infos
		
		
		// currentGame.xml is created only once; afterwards the existing file is loaded into
		// xmlDoc, replacing the game document already saved above.
		if(!System.IO.File.Exists(Application.dataPath + "/xml/currentGame.xml")){
			XmlDocument xmlCurrGame = new XmlDocument();
			XmlNode baseNode = xmlCurrGame.CreateElement("currentGame");
			XmlNode mainNode2 = xmlCurrGame.CreateElement("MainInfo");
			baseNode.AppendChild(mainNode2);
			xmlCurrGame.AppendChild(baseNode);
			xmlCurrGame.Save(Application.dataPath + "/xml/currentGame.xml");
			xmlDoc = xmlCurrGame;
		}
		else{
			xmlDoc.Load(Application.dataPath + "/xml/currentGame.xml");
		}
		
		xmlDocNodes = xmlDoc.GetElementsByTagName("MainInfo");
		
		foreach(XmlNode Node in xmlDocNodes){
			// Setting InnerText replaces the MainInfo contents with the timestamped file name,
			// which points the game at the current settings file.
			Node.InnerText = xmlDocName;
		}
		xmlDoc.Save(Application.dataPath + "/xml/currentGame.xml");
		Game.EventManager.QueueEvent(CEventType.GoToGame, new DataSendString(){singleString = charSelStatsCom.selectedLevel});//Wechselt zur ausgewaehlten Szene
	}
}
