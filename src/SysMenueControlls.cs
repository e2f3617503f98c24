/*
 * Drives each player's menu cursor from input events on a menu or character-select screen.
 * InitSystem subscribes SystemInput to SendSystem and ManualStart to ManualStart. ManualStart must
 * run first, because SystemInput reads the player list from the ComCharSelStats on the object
 * named "GameManager". For each input, SystemInput finds the matching player and tries these in
 * order: readying with confirm, undoing the ready state, moving the cursor vertically, and then
 * handling confirm or horizontal input on the focused element. A move locks its axis, and a
 * coroutine reopens it after waitDuration, so a held stick steps once per wait rather than once
 * per event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SysMenueControlls : GameSystem
{
    #region VARIABLES

    //local Variables
    public float waitDuration;
    /// <summary>
    /// Filled by ManualStart. SystemInput dereferences it without a check, so an input event
    /// arriving before ManualStart throws.
    /// </summary>
    public ComCharSelStats charSelStatsCom;

    //private variables
    private float minValue = 0.8f;

    #endregion

    #region CORE CALLS
    public override void InitSystem(Game game)
    {
        base.InitSystem(game);
        // Both listeners are registered here. Inputs start reaching SystemInput only after the
        // event manager dispatches SendSystem.
        Game.EventManager.RegisterListener(CEventType.SendSystem, SystemInput);
        Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
    }

    private void ManualStart(CEvent e)
    {
        // Looked up by object name, so the scene needs an object called "GameManager" carrying
        // ComCharSelStats.
        charSelStatsCom = GameObject.Find("GameManager").GetComponent<ComCharSelStats>();
    }

    #endregion

    #region INPUT PROCESSING
    //Process Input
    private void SystemInput(CEvent e)
    {
        //Temp Variables
        //Player Input
        DataInputSystem currInput = e.EventData as DataInputSystem;

        //Player Select Information
        for (int i = 1; i < charSelStatsCom.players.Length +1; i++)
        {
            // i runs from 1 to players.Length, so players[i-1] visits each player in turn, and i-1
            // is the zero-based playerNr placed in every event payload.
            ComCharSelInfo charSelInfoCom = charSelStatsCom.players[i-1].GetComponent<ComCharSelInfo>();

            // Only the player whose id equals the input's player and whose canUse is set reacts.
            // The others are skipped for this input.
            if (currInput.player == charSelInfoCom.id && charSelInfoCom.canUse)
            {
                // Readying needs confirm, valid info and readyState 0. It locks both axes, sets
                // readyState to 1 and playerReady to true, and swaps the GUI elements for the undo
                // element.
                if (currInput.buttonConfirm && charSelInfoCom.infoValid && charSelInfoCom.readyState == 0)
                {
                    charSelInfoCom.canMoveVertical = false;
                    charSelInfoCom.canMoveHorizontal = false;

                    // readyState 0 means choosing and 1 means ready. The undo branch below acts
                    // only on 1, so confirm and undo alternate.
                    charSelInfoCom.readyState = 1;

                    // The undo branch queues the same confirmEvent with the same payload. Ready
                    // and undo differ only in the state left on charSelInfoCom.
                    Game.EventManager.QueueEvent(charSelInfoCom.confirmEvent, new DataPlayerInfoMenue { playerNr = i - 1});
                    Game.EventManager.QueueEvent(CEventType.PlayMenueOption);

                    if (charSelInfoCom.GUIElements != null)
                    {
                        charSelInfoCom.GUIElements.SetActive(false);
                    }
                    if (charSelInfoCom.undo != null)
                    {
                        charSelInfoCom.undo.SetActive(true);
                    }

                    charSelInfoCom.playerReady = true;
                    // Returning ends handling of this input, so the confirm that readied the
                    // player does not also activate the focused element below.
                    return;
                }
                else if (currInput.buttonUndo && charSelInfoCom.readyState == 1)
                {
                    // Undo restores both axes and the GUI elements, and clears playerReady. The
                    // pending coroutines test playerReady, so they can reopen the axes again.
                    charSelInfoCom.canMoveVertical = true;
                    charSelInfoCom.canMoveHorizontal = true;

                    charSelInfoCom.readyState = 0;

                    Game.EventManager.QueueEvent(charSelInfoCom.confirmEvent, new DataPlayerInfoMenue { playerNr = i - 1 });
                    Game.EventManager.QueueEvent(CEventType.PlayMenueOption);

                    if (charSelInfoCom.GUIElements != null)
                    {
                        charSelInfoCom.GUIElements.SetActive(true);
                    }
                    if (charSelInfoCom.undo != null)
                    {
                        charSelInfoCom.undo.SetActive(false);
                    }

                    charSelInfoCom.playerReady = false;
                    return;
                }
                else
                {
                    // minValue (0.8) is the stick threshold. For example, vertical -0.9 moves to
                    // nextObject, 0.9 moves to previousObject, and -0.5 does nothing.
                    if (charSelInfoCom.canMoveVertical)
                    {
                        if (currInput.vertical < (- minValue))
                        {
                            // ChangeActiveElement locks vertical movement at once, so a held stick
                            // does not step again until WaitForInput reopens it.
                            ChangeActiveElement(charSelInfoCom.currentActiveElement.nextObject, charSelInfoCom);
                            Game.EventManager.QueueEvent(CEventType.PlayMenueOption);
                        }

                        if (currInput.vertical > minValue)
                        {
                            ChangeActiveElement(charSelInfoCom.currentActiveElement.previousObject, charSelInfoCom);
                            Game.EventManager.QueueEvent(CEventType.PlayMenueOption);
                        }
                    }

                    //Play Menue Options
                    if (charSelInfoCom.currentActiveElement.currMenueElementType == MenueElement.MenueElementType.PlayMenue && currInput.buttonConfirm)
                    {
                        print(charSelInfoCom.currentActiveElement.activationEvent);

                        // newDelay ends up as the longest animation duration. The activation event
                        // fires after twice that; for example, durations 0.3 and 0.5 give 1.0
                        // seconds.
                        float newDelay = 0;

                        if (charSelInfoCom.currentActiveElement.animationObjs.Length > 0)
                        {
                            foreach (CustomAnimation animationObj in charSelInfoCom.currentActiveElement.animationObjs)
                            {
                                animationObj.Animate();

                                if (animationObj.duration > newDelay)
                                {
                                    newDelay = animationObj.duration;
                                }
                            }

                            Game.EventManager.FireDelayed(newDelay * 2, charSelInfoCom.currentActiveElement.activationEvent, new DataPlayerInfoMenue { affectedObjects = charSelInfoCom.currentActiveElement.gameObject, playerNr = i - 1 });
                        }
                        else
                        {
                            // Without animations, the activation event is queued at once instead
                            // of delayed.
                            Game.EventManager.QueueEvent(charSelInfoCom.currentActiveElement.activationEvent, new DataPlayerInfoMenue { affectedObjects = charSelInfoCom.currentActiveElement.gameObject, playerNr = i - 1 });
                        }
                        print("That" + charSelInfoCom.currentActiveElement.activationEvent);


                        Game.EventManager.QueueEvent(CEventType.PlayMenueOption);
                    }

                    //Switch Between OFF and ON
                    if (charSelInfoCom.currentActiveElement.currMenueElementType == MenueElement.MenueElementType.Switch && currInput.buttonConfirm)
                    {
                        // A Switch toggles currentOption between 0 and 1 on each confirm. Turning
                        // it on locks vertical movement and shows graphicsActive through
                        // ConfirmElement, and turning it off reopens movement and hides it again.
                        if (charSelInfoCom.currentActiveElement.currentOption == 0)
                        {
                            charSelInfoCom.canMoveVertical = false;
                            charSelInfoCom.currentActiveElement.currentOption = 1;

                            
                            Game.EventManager.QueueEvent(charSelInfoCom.currentActiveElement.activationEvent, new DataPlayerInfoMenue { affectedObjects = charSelInfoCom.currentActiveElement.gameObject, playerNr = i - 1});
                            Game.EventManager.QueueEvent(CEventType.PlayMenueOption);

                            ConfirmElement(charSelInfoCom.currentActiveElement);
                        }
                        else
                        {
                            charSelInfoCom.canMoveVertical = true;
                            charSelInfoCom.currentActiveElement.currentOption = 0;

                            Game.EventManager.QueueEvent(charSelInfoCom.currentActiveElement.activationEvent, new DataPlayerInfoMenue {affectedObjects = charSelInfoCom.currentActiveElement.gameObject, playerNr = i - 1});
                            Game.EventManager.QueueEvent(CEventType.PlayMenueOption);

                            FreeElement(charSelInfoCom.currentActiveElement);
                        }
                    }
                    //Selection
                    if (charSelInfoCom.currentActiveElement.currMenueElementType == MenueElement.MenueElementType.Selection && charSelInfoCom.canMoveHorizontal)
                    {
                        // Left input (below -0.8) passes nrChange 1, which lowers the option
                        // index, and right input passes -1, which raises it. animationObjs[0] and
                        // [1] are indexed directly, so a Selection element needs at least two
                        // animations.
                        if (currInput.horizontal < (-minValue))
                        {
                            ChangeSwitchElement(charSelInfoCom.currentActiveElement.options, charSelInfoCom.currentActiveElement.currentOption, 1, charSelInfoCom);
                            

                            charSelInfoCom.currentActiveElement.animationObjs[0].Animate();

                            Game.EventManager.QueueEvent(charSelInfoCom.currentActiveElement.activationEvent, new DataPlayerInfoMenue { affectedObjects = charSelInfoCom.currentActiveElement.gameObject, playerNr = i - 1});
                            Game.EventManager.QueueEvent(CEventType.PlayMenueOption);
                        }

                        if (currInput.horizontal > minValue)
                        {
                            ChangeSwitchElement(charSelInfoCom.currentActiveElement.options, charSelInfoCom.currentActiveElement.currentOption, -1, charSelInfoCom);


                            charSelInfoCom.currentActiveElement.animationObjs[1].Animate();

                            Game.EventManager.QueueEvent(charSelInfoCom.currentActiveElement.activationEvent, new DataPlayerInfoMenue { affectedObjects = charSelInfoCom.currentActiveElement.gameObject, playerNr = i - 1});
                            Game.EventManager.QueueEvent(CEventType.PlayMenueOption);
                        }
                    }

                }

            }



        }

    }
    #endregion

    #region ELEMENT METHODS
    //Confirming Element
    private void ConfirmElement(MenueElement currObj)
    {
        // Shows the element's active graphics while a switch is on. FreeElement below hides them
        // again.
        currObj.graphicsActive.SetActive(true);
    }
    //Free Element
    private void FreeElement(MenueElement currObj)
    {
        currObj.graphicsActive.SetActive(false);
    }
    #endregion

    #region SWITCH ELEMENT METHODS
    //Selection Switch Element

    private void ChangeSwitchElement(GameObject[] options, int currNr, int nrChange, ComCharSelInfo charSelInfoCom)
    {

        // Hides the current option and then shows the neighbour. newNr = currNr - nrChange wraps
        // at both ends; with 3 options, index 0 minus 1 becomes 2, and index 2 plus 1 becomes 0.
        DeactivateSwitchElement(options[currNr]);

        int newNr = currNr - nrChange;

        if (newNr < 0)
        {
            newNr = options.Length - 1;
        }

        else if (newNr > options.Length - 1)
        {
            newNr = 0;
        }

        ActivateSwitchElement(options[newNr]);
        charSelInfoCom.currentActiveElement.currentOption = newNr;
        // Horizontal input stays locked until WaitForInputHorizontal reopens it, so a held stick
        // steps through options once per waitDuration.
        charSelInfoCom.canMoveHorizontal = false;
        StartCoroutine(WaitForInputHorizontal(charSelInfoCom));
    }

    //Activate Element
    private void ActivateSwitchElement(GameObject newActive)
    {
        newActive.SetActive(true);
    }

    //Deactivate Element
    private void DeactivateSwitchElement(GameObject oldActive)
    {
        oldActive.SetActive(false);
    }
    #endregion

    #region CHANGE ACTIVE ELEMENT
    //Change Active Element
    private void ChangeActiveElement(GameObject newSelected, ComCharSelInfo charSelInfoCom)
    {
        // DeactivateElement works on charSelInfoCom.currentActiveElement, so it must run before
        // ActivateElement replaces that reference. Swapping the two calls would deactivate the
        // newly selected element.
        DeactivateElement(charSelInfoCom.currentActiveElement, charSelInfoCom);
        ActivateElement(newSelected, charSelInfoCom);
        charSelInfoCom.canMoveVertical = false;
        StartCoroutine(WaitForInput(charSelInfoCom));
    }
    //Activate Element
    private void ActivateElement(GameObject newSelected, ComCharSelInfo charSelInfoCom)
    {
        // newSelected must carry a MenueElement. graphicsActive is used without a check, while
        // graphicsInactive may be null.
        charSelInfoCom.currentActiveElement = newSelected.GetComponent<MenueElement>();
        charSelInfoCom.currentActiveElement.graphicsActive.SetActive(true);

        if (charSelInfoCom.currentActiveElement.graphicsInactive != null)
        {
            charSelInfoCom.currentActiveElement.graphicsInactive.SetActive(false);
        }
    }

    //Deactivate Element
    private void DeactivateElement(MenueElement currActive, ComCharSelInfo charSelInfoCom)
    {
        // Reverses ActivateElement: the active graphics are hidden and the optional inactive
        // graphics are shown.
        charSelInfoCom.currentActiveElement.graphicsActive.SetActive(false);

        if (charSelInfoCom.currentActiveElement.graphicsInactive != null)
        {
            charSelInfoCom.currentActiveElement.graphicsInactive.SetActive(true);
        }
    }
    #endregion

    #region COROUTINES

    /// <summary>
    /// Reopens vertical movement after waitDuration unless the player readied or turned a switch on
    /// in the meantime. One coroutine is started per cursor step.
    /// </summary>
    IEnumerator WaitForInput(ComCharSelInfo charSelInfoCom)
    {
        yield return new WaitForSeconds(waitDuration);
        if (!charSelInfoCom.playerReady && !(charSelInfoCom.currentActiveElement.currMenueElementType == MenueElement.MenueElementType.Switch && charSelInfoCom.currentActiveElement.currentOption == 1))
        {
            charSelInfoCom.canMoveVertical = true;
        }
    }

    /// <summary>
    /// Reopens horizontal input after waitDuration unless the player readied in the meantime; if
    /// they did, undo is what restores both axes.
    /// </summary>
    IEnumerator WaitForInputHorizontal(ComCharSelInfo charSelInfoCom)
    {
        yield return new WaitForSeconds(waitDuration);
        if (!charSelInfoCom.playerReady)
        {
            charSelInfoCom.canMoveHorizontal = true;
        }
    }
    #endregion
}
