/*
 * Each game moment has one static event and a matching On... method that raises it, so the code
 * that raises an event and the code that listens need only this class, not each other. Typed
 * events get a new args object built from the method's parameters. Both kinds are raised through
 * raise, which passes a null sender and does nothing when there are no subscribers. Because the
 * events are static, a subscribed handler keeps its target object reachable until it is removed.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's events. Each On... method raises its event; the race, the UI and the loading screen raise
/// them, and the managers listen.
/// </summary>
public static class EventManager
{
	/// <summary>
	/// Events without a type argument always carry EventArgs.Empty, so their listeners get no data
	/// beyond the fact that the event happened.
	/// </summary>
	public static event EventHandler EndRace;
	public static void OnEndRace () { raise(EndRace, EventArgs.Empty); }

	public static event EventHandler InitGameCenter;
	public static void OnInitGameCenter () { raise(InitGameCenter, EventArgs.Empty); }

	public static event EventHandler UpdateUIHighscore;
	public static void OnUpdateUIHighscore () { raise(UpdateUIHighscore, EventArgs.Empty); }

	public static event EventHandler PauseSaveMeTimer;
	public static void OnPauseSaveMeTimer () { raise(PauseSaveMeTimer, EventArgs.Empty); }

	/// <summary>
	/// UIManager listens here and switches to the score panel.
	/// </summary>
	public static event EventHandler DeadEnd;
	public static void OnDeadEnd () { raise(DeadEnd, EventArgs.Empty); }

	public static event EventHandler PauseAudioListener;
	public static void OnPauseAudioListener () { raise(PauseAudioListener, EventArgs.Empty); }

	public static event EventHandler UnpauseAudioListener;
	public static void OnUnpauseAudioListener () { raise(UnpauseAudioListener, EventArgs.Empty); }

	public static event EventHandler DoubleScoreCoins;
	public static void OnDoubleScoreCoins () { raise(DoubleScoreCoins, EventArgs.Empty); }

	public static event EventHandler InitBoss;
	public static void OnInitBoss () { raise(InitBoss, EventArgs.Empty); }

	public static event EventHandler BossReady;
	public static void OnBossReady () { raise(BossReady, EventArgs.Empty); }

	public static event EventHandler NearBeginBoss;
	public static void OnNearBeginBoss () { raise(NearBeginBoss, EventArgs.Empty); }

	public static event EventHandler PrepareBoss;
	public static void OnPrepareBoss () { raise(PrepareBoss, EventArgs.Empty); }

	public static event EventHandler BeginBoss;
	public static void OnBeginBoss () { raise(BeginBoss, EventArgs.Empty); }

	public static event EventHandler RaceTimeOut;
	public static void OnRaceTimeOut () { raise(RaceTimeOut, EventArgs.Empty); }

	public static event EventHandler AbortRaceTimeOut;
	public static void OnAbortRaceTimeOut () { raise(AbortRaceTimeOut, EventArgs.Empty); }

	/// <summary>
	/// UIManager listens here and switches to the save-me panel, which IsPanelSaveMe then reports.
	/// </summary>
	public static event EventHandler RaceDead;
	public static void OnRaceDead () { raise(RaceDead, EventArgs.Empty); }

	public static event EventHandler EnableSlipSteam;
	public static void OnEnableSlipSteam () { raise(EnableSlipSteam, EventArgs.Empty); }

	public static event EventHandler DisableSlipSteam;
	public static void OnDisableSlipSteam () { raise(DisableSlipSteam, EventArgs.Empty); }

	public static event EventHandler EnableGoodReductive;
	public static void OnEnableGoodReductive () { raise(EnableGoodReductive, EventArgs.Empty); }

	public static event EventHandler DisableGoodReductive;
	public static void OnDisableGoodReductive () { raise(DisableGoodReductive, EventArgs.Empty); }

	public static event EventHandler EnableEvilReductive;
	public static void OnEnableEvilReductive () { raise(EnableEvilReductive, EventArgs.Empty); }

	public static event EventHandler EnableTurbo;
	public static void OnEnableTurbo () { raise(EnableTurbo, EventArgs.Empty); }

	public static event EventHandler DisableTurbo;
	public static void OnDisableTurbo () { raise(DisableTurbo, EventArgs.Empty); }

	public static event EventHandler SwitchSound;
	public static void OnSwitchSound () { raise(SwitchSound, EventArgs.Empty); }

	public static event EventHandler CheckpointCrossing;
	public static void OnCheckpointCrossing () { raise(CheckpointCrossing, EventArgs.Empty); }

	public static event EventHandler EndScoreCounting;
	public static void OnEndScoreCounting () { raise(EndScoreCounting, EventArgs.Empty); }

	public static event EventHandler UnSuspend;
	public static void OnUnSuspend () { raise(UnSuspend, EventArgs.Empty); }

	public static event EventHandler UnlockAll;
	public static void OnUnlockAll () { raise(UnlockAll, EventArgs.Empty); }

	public static event EventHandler NoAds;
	public static void OnNoAds () { raise(NoAds, EventArgs.Empty); }

	public static event EventHandler RampStart;
	public static void OnRampStart () { raise(RampStart, EventArgs.Empty); }

	public static event EventHandler RampEnd;
	public static void OnRampEnd () { raise(RampEnd, EventArgs.Empty); }

	public static event EventHandler<SelectToPlayEventArgs> SelectToPlay;
	/// <summary>
	/// The args object is created before raise checks for listeners, so every call allocates one,
	/// even when nothing is subscribed.
	/// </summary>
	public static void OnSelectToPlay () { raise(SelectToPlay, new SelectToPlayEventArgs()); }

	public static event EventHandler<StartRaceEventArgs> StartRace;
	public static void OnStartRace () { raise(StartRace, new StartRaceEventArgs()); }

	public static event EventHandler<TutorialCowntDownEventArgs> TutorialCowntDown;
	public static void OnTutorialCowntDown () { raise(TutorialCowntDown, new TutorialCowntDownEventArgs()); }

	public static event EventHandler<AddComboEventArgs> AddCombo;
	public static void OnAddCombo () { raise(AddCombo, new AddComboEventArgs()); }

	public static event EventHandler<OpponentExplosionEventArgs> OpponentExplosion;
	public static void OnOpponentExplosion () { raise(OpponentExplosion, new OpponentExplosionEventArgs()); }

	public static event EventHandler<TakeTurboEventArgs> TakeTurbo;
	public static void OnTakeTurbo () { raise(TakeTurbo, new TakeTurboEventArgs()); }

	public static event EventHandler<TakeCoinEventArgs> TakeCoin;
	public static void OnTakeCoin () { raise(TakeCoin, new TakeCoinEventArgs()); }

	public static event EventHandler<LoadingEventArgs> Loading;
	/// <summary>
	/// progress is passed on as given, and nothing here keeps it within 0 to 1.
	/// </summary>
	public static void OnLoading (float progress) { raise(Loading, new LoadingEventArgs { Progress = progress }); }

	public static event EventHandler<UnlockPlayerEventArgs> UnlockPlayer;
	public static void OnUnlockPlayer (int index) { raise(UnlockPlayer, new UnlockPlayerEventArgs { Index = index }); }

	public static event EventHandler<PlayerHitEventArgs> PlayerHit;
	public static void OnPlayerHit (bool frontHit) { raise(PlayerHit, new PlayerHitEventArgs { FrontHit = frontHit }); }

	public static event EventHandler<OpponentHitEventArgs> OpponentHit;
	/// <summary>
	/// The Transform is a reference, so listeners get the caller's object itself and any change
	/// they make to it is seen by the caller.
	/// </summary>
	public static void OnOpponentHit (bool backHit, Transform myTransform) { raise(OpponentHit, new OpponentHitEventArgs { BackHit = backHit, MyTransform = myTransform }); }

	public static event EventHandler<SpawnBossEventArgs> SpawnBoss;
	public static void OnSpawnBoss (Boss boss) { raise(SpawnBoss, new SpawnBossEventArgs { Boss = boss }); }

	public static event EventHandler<EndBossEventArgs> EndBoss;
	public static void OnEndBoss (bool success, float delay) { raise(EndBoss, new EndBossEventArgs { Success = success, Delay = delay }); }

	/// <summary>
	/// SaveMe's listeners take no arguments, so the flag is not passed on.
	/// </summary>
	public static event EventHandler SaveMe;
	public static void OnSaveMe (bool value) { raise(SaveMe, EventArgs.Empty); }

	/// <summary>
	/// The handler parameter holds the invocation list as it was at the moment of the call. A
	/// listener that unsubscribes during this raise is still called this time, and the null check
	/// cannot be undone by a concurrent removal.
	/// </summary>
	private static void raise (EventHandler handler, EventArgs e)
	{
		if (handler != null)
		{
			// Listeners run in the order they subscribed. An exception thrown by one of them stops
			// the rest and passes up to whoever called the On... method.
			handler(null, e);
		}
	}

	/// <summary>
	/// The same as raise, for EventHandler&lt;T&gt; events, following the same snapshot and
	/// null-sender rules.
	/// </summary>
	private static void raise<T> (EventHandler<T> handler, T e)
	{
		if (handler != null)
		{
			handler(null, e);
		}
	}
}
