using UnityEngine;
using System.Collections;
using System.Xml;
using System;

/// <summary>
/// Records the transforms of the objects in ComGameStats.playerStatsHolder into an XML file at a
/// fixed interval (P starts, J stops). O replays the recorded steps onto the same objects.
/// </summary>
public class sCapturePosition : MonoBehaviour {
	//Variable declaration
	public string vsFileName;
	string vsReplayLevelName = string.Empty;
	public string[] vasCapturedObjects;
	GameObject[] capturedObjectsArray;
	int viCaptureIteration = 1, viReplayIteration = 1;
	public float vfCaptureEverySec;
	public bool vbCapture, vbReplayLive;
	Vector3 vvCurrentObjectPosition, vvOldObjectPosition;
	XmlDocument vxmlDoc;
	string vsXML;
	XmlNode vnReplayData;

	void Start () {
		// Every run creates a new file and then loads it back, so capture appends to this
		// session's document and replay reads only steps captured in it.
		vsXML = fMakeXML(vasCapturedObjects, vsFileName);
		vxmlDoc = new XmlDocument();
		vxmlDoc.Load(Application.dataPath + "/Replays/"+vsXML+".xml");
		XmlNodeList CaptureDatalist = vxmlDoc.GetElementsByTagName("ReplayData");
		// fMakeXML writes exactly one ReplayData node, so this ends up holding that node.
		foreach(XmlNode lvnCaptureDataNode in CaptureDatalist)
		{
		vnReplayData = lvnCaptureDataNode;
		}
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.P))
		{
		print("PrepareCapture");
		fPrepareCapture();
		}
		if(Input.GetKeyDown(KeyCode.O))
		{
		fReplayPreparations();
		}
		if(Input.GetKeyDown(KeyCode.J))
		{
		vbCapture = false;
		}
	}

	string fMakeXML(string[] lvasCapturingObject, string vsFileName)
	{
		// The time parts are padded and joined without separators. The result also becomes the
		// root element name, so vsFileName must start with a letter or underscore or CreateElement
		// throws.
		string lvsRecordTime = vsFileName+DateTime.Now.ToString("ddMMyyyyHHmmss");
		XmlDocument xmlDoc1 = new XmlDocument();
		XmlNode rootNode = xmlDoc1.CreateElement(lvsRecordTime);
		XmlNode MainDataRootNode = xmlDoc1.CreateElement("MainData"); //Everything relevant to recordingData
		rootNode.AppendChild(MainDataRootNode);

		XmlNode currNode = xmlDoc1.CreateElement("FullDate");  //Data: Date
		currNode.InnerText =  DateTime.Now.ToString();
		MainDataRootNode.AppendChild(currNode);

	foreach(string lvsCapturingObject in lvasCapturingObject) 
	{
		currNode = xmlDoc1.CreateElement("CatchingObject");  //Data: CatchingObject
		currNode.InnerText =  lvsCapturingObject;
		MainDataRootNode.AppendChild(currNode);
	}
		
		currNode = xmlDoc1.CreateElement("Level");  //Data: Level
		currNode.InnerText = Application.loadedLevelName; 
		MainDataRootNode.AppendChild(currNode);



		// This node starts empty, and fCapture appends one Step to it per tick.
		XmlNode ReplayDataRootNode = xmlDoc1.CreateElement("ReplayData");
		rootNode.AppendChild(ReplayDataRootNode);

		xmlDoc1.AppendChild(rootNode);
		
		System.IO.Directory.CreateDirectory(Application.dataPath + "/Replays");
		xmlDoc1.Save(Application.dataPath + "/Replays/"+lvsRecordTime+".xml");
		return lvsRecordTime;



	}

	void fPrepareCapture()
	{
		// The object list is fixed when P is pressed. Replay reuses this array, so capture must be
		// prepared before replay is started.
		capturedObjectsArray = GetComponent<ComGameStats>().playerStatsHolder;

		// A press of P while capturing starts no second coroutine on the same document and counter.
		if(!vbCapture)
		{
		vbCapture = true;
		StartCoroutine(fCapture());
		}
	}

	IEnumerator fCapture()  // Coroutine itself is kinda like a little script that what has to be happening
	{
		while(vbCapture)
		{
			// The wait comes first, so step 1 is recorded vfCaptureEverySec after the key press.
			yield return new WaitForSeconds(vfCaptureEverySec);

			//xml stuff
			XmlNode myStepNode = vnReplayData.AppendChild(vxmlDoc.CreateElement("Step")); 
			myStepNode.Attributes.Append(vxmlDoc.CreateAttribute("Iteration")).InnerText = viCaptureIteration.ToString();

			foreach(GameObject lvoCapturingObject in capturedObjectsArray)
			{
				print(lvoCapturingObject.name);
				// The element is named after the GameObject. Replay finds each object's data by
				// this name, so names must be unique and valid XML names.
				XmlNode myPlayerNode = myStepNode.AppendChild(vxmlDoc.CreateElement(lvoCapturingObject.name));
				XmlNode vnPosX = myPlayerNode.AppendChild(vxmlDoc.CreateElement("PosX"));
				// Written with the current culture; float.Parse in fReplay must run under the same
				// culture to read it back.
				vnPosX.InnerText = lvoCapturingObject.transform.position.x.ToString();
				XmlNode vnPosY = myPlayerNode.AppendChild(vxmlDoc.CreateElement("PosY"));
				vnPosY.InnerText = lvoCapturingObject.transform.position.y.ToString();
				XmlNode vnPosZ =myPlayerNode.AppendChild(vxmlDoc.CreateElement("PosZ"));
				vnPosZ.InnerText =lvoCapturingObject.transform.position.z.ToString();
				XmlNode vnRot =myPlayerNode.AppendChild(vxmlDoc.CreateElement("LocRot"));
				// Only the Y euler angle is stored, and replay reads LocRot without applying it.
				vnRot.InnerText =lvoCapturingObject.transform.localRotation.eulerAngles.y.ToString();
			}
			// The whole file is rewritten on every step, so stopping with J leaves every finished
			// step on disk.
			vxmlDoc.Save(Application.dataPath + "/Replays/"+vsXML+".xml");
			viCaptureIteration++;
			print(viCaptureIteration);
		}
	}






	IEnumerator fReplay()
	{
		while(vbReplayLive)
		{
			// Replay uses the capture interval, so playback runs at the recorded speed.
			yield return new WaitForSeconds(vfCaptureEverySec);

		// All steps are rescanned for every object on every tick, so the cost grows with recording
		// length.
		XmlNodeList lmyRoot = vxmlDoc.GetElementsByTagName("Step");

			foreach(GameObject lvoCapturedObjects in capturedObjectsArray) //Give all Objects taggen Dad the replaying
			{
				foreach(XmlNode lvnAllSteps in lmyRoot)
				{
					// Null when this object was not recorded in this step.
					XmlNode lvnObjectStep = lvnAllSteps[lvoCapturedObjects.name];
					if(int.Parse(lvnAllSteps.Attributes["Iteration"].InnerText) == viReplayIteration && lvnObjectStep != null)// Look for the Child that belongs to my replay object and matches my replay iteration.
					{
						XmlNodeList lmyPositionNodes = lvnObjectStep.ChildNodes; // List all three Position Nodes
						foreach(XmlNode lvnPositionNode in lmyPositionNodes) // Assign the Position value to axis
						{
							print(lvnAllSteps.InnerText + "Iteration" + viReplayIteration);
							string lvsPositionNode = lvnPositionNode.Name;
							print(lvsPositionNode);
							// vvCurrentObjectPosition is one field shared by all objects and
							// ticks, so an axis not found here keeps its last parsed value.
							switch (lvsPositionNode)
							{
							case "PosX": vvCurrentObjectPosition.x = float.Parse(lvnPositionNode.InnerText);
								break;
							case "PosY": vvCurrentObjectPosition.y = float.Parse(lvnPositionNode.InnerText);
								break;
							case "PosZ": vvCurrentObjectPosition.z = float.Parse(lvnPositionNode.InnerText);
								break;
							case "LocRot":
								break;
							}
						}

					}
				}
				//Assigning Position to gameObject
				print("At Step" + viReplayIteration + "Move to : "+ vvCurrentObjectPosition);
				lvoCapturedObjects.transform.position = vvCurrentObjectPosition;
			}
			// The replay ends after the last recorded step and starts from the first one next time.
			viReplayIteration++;
			if(viReplayIteration >= viCaptureIteration)
			{
				vbReplayLive = false;
				viReplayIteration = 1;
			}
		}
	}

	void fReplayPreparations()
	{
		// Replay needs a recorded step. O during a replay starts it over instead of running a second one.
		XmlNodeList lvRootOfCapturedLevel = vxmlDoc.GetElementsByTagName("Step");
		if(lvRootOfCapturedLevel.Count > 0)
		{
			viReplayIteration = 1;
			if(!vbReplayLive)
			{
			vbReplayLive = true;
			StartCoroutine(fReplay());
			}
		}
		else
		{
			print("no ReplayDataFound");
		}
	}
	void fLoadReplayLevel()
	{
		Application.LoadLevel(vsReplayLevelName);
	}
}
