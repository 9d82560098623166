/*
 * Runs a boss encounter as a gameplay event by overriding the near, prepare, begin and run steps.
 * SpawnBoss stores the boss and the player, and BossReady calls playBoss, which records the start
 * time, the starting gap and a lose distance. Until BossReady arrives, run does nothing. After
 * that, each run call refreshes the gap and the time left, then ends the event as a win, a timeout
 * or a lost chase, logging the outcome to analytics.
 */
using UnityEngine;

public sealed class BossController : GameplayEventController
{
	private Boss boss;
	private Player player;
	
	/// <summary>
	/// Set true by beginEvent and cleared by playBoss, so run skips all distance checks while the
	/// boss is still arriving.
	/// </summary>
	private bool approachingPlayer;
	
	private void Start ()
	{
		EventManager.InitBoss += initHandler;	
		EventManager.SpawnBoss += spawnBossHandler;	
		EventManager.BossReady += bossReadyHandler;
	}

	private void OnDestroy ()
	{
		EventManager.InitBoss -= initHandler;
		EventManager.SpawnBoss -= spawnBossHandler;
		EventManager.BossReady -= bossReadyHandler;
	}
	
	private void spawnBossHandler (object sender, SpawnBossEventArgs e)
	{
		boss = e.Boss;	
		player = GameplayData.Player;
	}

	private void bossReadyHandler (object sender, System.EventArgs e)
	{
		playBoss();
	}
	
	protected override void nearEvent ()
	{
		state = State.Near;		
		EventManager.OnNearBeginBoss ();				
	}
	
	protected override void prepareEvent ()
	{
		state = State.Preparing;
		EventManager.OnPrepareBoss ();	
		prepareT = GameplayData.RaceTime;
	}
	
	protected override void beginEvent ()
	{
		state = State.Running;
		approachingPlayer = true;
		EventManager.OnBeginBoss ();
		// The label gets a "_ftue" suffix when no race has been completed yet; the end labels in
		// run use the same rule.
		AlleTro.Bridge.logEventGoogleAnalytics("Boss", "1", "Start" + (Database.IsFirstRaceDone() ? string.Empty : "_ftue"));
	}
	
	private void playBoss ()
	{
		approachingPlayer = false;
		beginT = GameplayData.RaceTime;
		
		GameplayData.BossDistanceToPlayer = getDistance();		
		 				
		// The lose distance is the starting gap times 1.5: a 40 unit gap at start means losing
		// once it reaches 60.
		GameplayData.BossLoseDistance = GameplayData.BossDistanceToPlayer + GameplayData.BossDistanceToPlayer / 2f;	
	}
	
	private void endBoss (bool success)
	{		
		state = State.Disabled;	
		// Disabling the state first stops later run calls from ending the event a second time.
		EventManager.OnEndBoss (success, 3f);
	}
	
	private float getDistance ()
	{
		// Positive while the boss's back is ahead of the player's front on z. It needs
		// spawnBossHandler to have set both references first.
		return (boss.GetBackPos().z - player.GetFrontPos().z);
	}
	
	protected override void run ()
	{						
		if (!approachingPlayer)
		{			
			GameplayData.BossDistanceToPlayer = getDistance();					
			GameplayData.EventTimeLeft = getTimeLeft();
		
			// A win is checked before a timeout, so closing the gap on the same tick the time runs
			// out counts as a win.
			if (won())
			{				
				endBoss(true);		
				AlleTro.Bridge.logEventGoogleAnalytics("Boss", "1", "End_Win" + (Database.IsFirstRaceDone() ? string.Empty : "_ftue"));
			}
			else if (timeOut())
			{
				endBoss(false);				
				AlleTro.Bridge.logEventGoogleAnalytics("Boss", "1", "End_LoseTimeOut" + (Database.IsFirstRaceDone() ? string.Empty : "_ftue"));
			}	
			else if (lostDistance())
			{
				endBoss(false);	
				AlleTro.Bridge.logEventGoogleAnalytics("Boss", "1", "End_LoseBoss" + (Database.IsFirstRaceDone() ? string.Empty : "_ftue"));
			}					
		}									
	}
	
	private bool won ()
	{
		return (GameplayData.BossDistanceToPlayer <= 0);
	}
	
	private bool lostDistance ()
	{
		// This is also true on timeout, but run tests timeOut first, so a timeout is always logged
		// as End_LoseTimeOut.
		return timeOut() || GameplayData.BossDistanceToPlayer >= GameplayData.BossLoseDistance;
	}	
}
