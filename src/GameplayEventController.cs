using System;
using UnityEngine;

/// <summary>
/// Base of a timed race event. Once initHandler starts it, the event comes near, is prepared and begins as
/// race time passes; while it runs, run is called every frame, for at most duration seconds from beginT.
/// </summary>
public abstract class GameplayEventController : MonoBehaviour
{
	public enum State
	{
		Disabled,
		Near,
		Preparing,
		Running
	}

	/// <summary>Race seconds from initHandler to nearEvent.</summary>
	public float nearDelay = 5f;
	/// <summary>Race seconds from nearEvent to prepareEvent.</summary>
	public float prepareDelay = 3f;
	/// <summary>Race seconds from prepareT to beginEvent.</summary>
	public float beginDelay = 2f;
	public float duration = 30f;

	protected State state = State.Disabled;
	protected float prepareT;
	protected float beginT;

	private bool waiting;
	private float initT;
	private float nearT;

	protected void initHandler(object sender, EventArgs e)
	{
		state = State.Disabled;
		waiting = true;
		initT = GameplayData.RaceTime;
	}

	private void Update()
	{
		float raceTime = GameplayData.RaceTime;
		if (state == State.Running)
		{
			run();
		}
		else if (state == State.Preparing && raceTime - prepareT >= beginDelay)
		{
			beginEvent();
		}
		else if (state == State.Near && raceTime - nearT >= prepareDelay)
		{
			prepareEvent();
		}
		else if (waiting && raceTime - initT >= nearDelay)
		{
			waiting = false;
			nearT = raceTime;
			nearEvent();
		}
	}

	protected abstract void nearEvent();
	protected abstract void prepareEvent();
	protected abstract void beginEvent();
	protected abstract void run();

	protected float getTimeLeft()
	{
		return duration - (GameplayData.RaceTime - beginT);
	}

	protected bool timeOut()
	{
		return getTimeLeft() <= 0;
	}
}
