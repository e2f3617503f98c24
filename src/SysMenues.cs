/*
 * Switches scenes in response to menu events. Each GoTo listener loads a fixed scene, except
 * GoToGame, which takes the scene name from a DataSendString payload. ManualStart finds the
 * "Music(Clone)" object so that Credits and Game can destroy it before loading, and only after
 * ManualStart does UpdateSystem pass updates to the base class.
 */
using UnityEngine;

public class SysMenues : GameSystem
{

    #region MUSIC VARIABLES//local Variables

    public GameObject music;

    #endregion

    //Misc Variables
    private bool initProcDone = false;
    
    #region START/UPDATE CALL
    public override void InitSystem(Game game)
    {
        base.InitSystem(game);
        Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
        Game.EventManager.RegisterListener(CEventType.GoToCharSel, GoToCharacterSelection);
        Game.EventManager.RegisterListener(CEventType.GoToCredits, GoToCredits);
        Game.EventManager.RegisterListener(CEventType.GoToHowTo, GoToHowTo);
        Game.EventManager.RegisterListener(CEventType.GoToGame, GoToGame);


    }

    private void ManualStart(CEvent e)
    {
        //Temp Variables
        //Music
        music = GameObject.Find("Music(Clone)");

        initProcDone = true;
    }

    public override void UpdateSystem(float dt)
    {
        if (initProcDone)
        { 
        // Base updates are skipped until ManualStart has set initProcDone.
        base.UpdateSystem(dt);
        }
    }

    #endregion

    #region LOAD LEVEL EVENTS


    //Switching Levels
    void GoToCharacterSelection(CEvent e)
    {
        Application.LoadLevel("CharacterSelection");
    }
    void GoToHowTo(CEvent e)
    {
        Application.LoadLevel("HowToPlay");
    }
    void GoToCredits(CEvent e)
    {
        // The music object is destroyed here without the null check that GoToGame uses.
        Destroy(music);

        Application.LoadLevel("Credits");
    }
    void GoToGame(CEvent e)
    {
        DataSendString levelToLoad = e.EventData as DataSendString;

        if (music != null)
        {
            Destroy(music);
        }

        print(levelToLoad.singleString);

        // The scene name comes entirely from the event payload's singleString.
        Application.LoadLevel(levelToLoad.singleString);

    }
    #endregion
}
