using UnityEngine;

/// <summary>
/// Plays each player's run animation at ComPlayerAnim.runAnimSpeed while the player runs and stops
/// it while the player stands. Updates run only after ManualStart.
/// </summary>
public class SysPlayerAnim : GameSystem {

	private GameObject[] players;
	private bool initProcDone = false;

	public override void InitSystem(Game game)
	{
		base.InitSystem(game);
		Game.EventManager.RegisterListener(CEventType.ManualStart, ManualStart);
	}

	void ManualStart(CEvent e)
	{
		players = GameObject.Find("GameManager").GetComponent<ComGameStats>().playerStatsHolder;
		initProcDone = true;
	}

	public override void UpdateSystem(float dt)
	{
		if(initProcDone)
		{
		base.UpdateSystem(dt);
		foreach(GameObject player in players)
		{
			Animation playerAnimation = player.GetComponentInChildren<Animation>();
			if(Mathf.Abs(player.GetComponent<CharacterController>().velocity.x) > 0.1f)
			{
				playerAnimation["run"].speed = player.GetComponent<ComPlayerAnim>().runAnimSpeed;
				if(!playerAnimation.isPlaying)
				{
					playerAnimation.Play();
				}
			}
			else
			{
				playerAnimation.Stop();
			}
		}
		}
	}
}
