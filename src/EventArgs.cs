/*
 * These are the payloads EventManager hands to listeners. The classes with no fields only give
 * each event its own type; the others carry the values the raising On... method was given.
 */
using System;
using UnityEngine;

public class SelectToPlayEventArgs : EventArgs { }
public class StartRaceEventArgs : EventArgs { }
public class TutorialCowntDownEventArgs : EventArgs { }
public class AddComboEventArgs : EventArgs { }
public class OpponentExplosionEventArgs : EventArgs { }
public class TakeTurboEventArgs : EventArgs { }
public class TakeCoinEventArgs : EventArgs { }

public class LoadingEventArgs : EventArgs
{
	/// <summary>From 0 to 1, where 1 is fully loaded.</summary>
	public float Progress;
}

public class UnlockPlayerEventArgs : EventArgs
{
	/// <summary>The player's index in AppEventHandlerData.PlayerProducts.</summary>
	public int Index;
}

public class PlayerHitEventArgs : EventArgs
{
	public bool FrontHit;
}

public class OpponentHitEventArgs : EventArgs
{
	/// <summary>
	/// Copied from OnOpponentHit's backHit, with MyTransform set from its second argument.
	/// </summary>
	public bool BackHit;
	public Transform MyTransform;
}

public class SpawnBossEventArgs : EventArgs
{
	public Boss Boss;
}

public class EndBossEventArgs : EventArgs
{
	public bool Success;
	/// <summary>Seconds before the race goes on.</summary>
	public float Delay;
}
