/*
 * Counts each player's global cooldown back up every frame once the player list is known.
 * ManualStart caches the players from ComGameStats and their ComAbilities in matching order, and
 * UpdateSystem then adds frame time to globalCD until it reaches globalCDMax.
 */
using UnityEngine;

public class SysCoolDowns : GameSystem {
    private int playersInGame;
    private GameObject[] players;
    private ComAbilities[] playerAbilities;
    private bool initProcDone;
    private ComGameStats gameStatsCom;

    public override void InitSystem(Game game) {
        base.InitSystem(game);
        this.Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
    }

    private void ManualStart(CEvent e) {
        gameStatsCom = GameObject.Find("GameManager").GetComponent<ComGameStats>();
        players = gameStatsCom.playerStatsHolder;
        playerAbilities = new ComAbilities[players.Length];
        for(int i = 0; i < players.Length; i++) {
            playerAbilities[i] = players[i].GetComponent<ComAbilities>();
        }
        initProcDone = true;
    }

    public override void UpdateSystem(float dt) {
        // Before ManualStart the arrays are null, so nothing runs until it has.
        if(initProcDone) {
            base.UpdateSystem(dt);
            for(int i = 0; i < players.Length; i++) {
                // The limit is checked before the add, so globalCD can end up to one frame's time
                // above globalCDMax.
                if(playerAbilities[i].globalCD < playerAbilities[i].globalCDMax) {
                    playerAbilities[i].globalCD += Time.deltaTime;
                }
            }
        }
    }
}
