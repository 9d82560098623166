/*
 * Plays and stops race audio in response to EventManager events. Listeners are added on enable and
 * removed on disable only in play mode, since the component also runs in the editor. Every start
 * goes through play, which skips null sources and does nothing while the saved sound setting is
 * off. playExclusive silences the engine loop family before starting one, so only one of those
 * loops is heard at a time. Delayed coroutines check raceTimeOut and the time of the last player
 * hit, so a timeout or a fresh hit cancels sounds already queued.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SoundManager : MonoBehaviour
{	
	public AudioSource startRace;
	public AudioSource bttStartRace;
	public AudioSource idle;
	public AudioSource endRace;
	
	public AudioSource startSlipsteam;			
	public AudioSource idleSlipsteam;	
	
	public AudioSource startTurbo;	
	public AudioSource idleTurbo;		
	public AudioSource idleTurbo2;			
	public AudioSource endTurbo;	
		
	public AudioSource hitFront;
	public AudioSource hitSide;	
	public AudioSource hitPlayerFront;
	
	/// <summary>
	/// Pool used by playClon so overlapping explosions can layer; the last element is reused when
	/// every one is busy.
	/// </summary>
	public AudioSource[] explosion;	
	public AudioSource music;
	public AudioSource checkpoint;
	public AudioSource item;
	public AudioSource coin;
	public AudioSource countDown;
	public AudioSource score;
	public AudioSource buy;
	public AudioSource combo;
	
	public AudioSource resultText1;
	public AudioSource resultText2;
	public AudioSource resultText3;
	public AudioSource resultText4;
	public AudioSource resultText5;
	
	public AudioSource saveMe;
	public AudioSource rampStart;
	public AudioSource rampIdle;
	public AudioSource rampEnd;
	
	/// <summary>
	/// Taken from the idle source's configured volume at enable, because each fade-in starts from
	/// zero and needs this as its target.
	/// </summary>
	private float idleVolume;
			
	/// <summary>
	/// True from a race timeout until StartRace, AbortRaceTimeOut or SaveMe; while set, engine loop
	/// changes and delayed sounds are skipped.
	/// </summary>
	private bool raceTimeOut;
	/// <summary>
	/// Together with opponentHitTime, this rate-limits the side-hit sound per opponent.
	/// </summary>
	private Transform hitTransform;
	private float opponentHitTime;
	/// <summary>
	/// Time.time of the last front hit or evil reductive; delayed coroutines and isPlayerHit
	/// compare against it.
	/// </summary>
	private float playerHitTime;
	/// <summary>
	/// Latest loading progress. It is 0 until the first Loading event, so purchase sounds stay
	/// muted until a value of 1 or more arrives.
	/// </summary>
	private float loading;
	
	private float pitchInTurbo = 1.2f;		
	
	/// <summary>
	/// Handles for the result-screen sounds, kept so endRaceHandler can cancel any that have not
	/// played yet.
	/// </summary>
	private System.Collections.Generic.List<Coroutine> scoreCoroutines = new System.Collections.Generic.List<Coroutine>();
				
	private void OnEnable ()
	{
		if (Application.isPlaying)
		{
			addListeners();
			// Must run before any fade reads idleVolume; if idle is null, the value stays 0.
			initVolumes();
			updateAudioListener();	
		}
	}
			
	private void OnDisable()
	{
		if (Application.isPlaying)
		{
			removeListeners();
		}
	}
	
	private void initVolumes()
	{
		if (idle != null)
		{
			idleVolume = idle.volume;	
		}
	}
	
	private void addListeners ()
	{
		EventManager.SelectToPlay 			+= selectToPlayHandler;						
		EventManager.StartRace 				+= startRaceHandler;	
		EventManager.EndRace 				+= endRaceHandler;	
				
		EventManager.RaceTimeOut 			+= raceTimeOutHandler;	
		EventManager.AbortRaceTimeOut 		+= abortRaceTimeOutHandler;	
		EventManager.SaveMe 				+= saveMeHandler;	
		
		EventManager.EnableSlipSteam 		+= enableSlipsteamHandler;	
		EventManager.DisableSlipSteam 		+= disableSlipsteamHandler;
		
		// Good reductive reuses the slipstream handlers, so it sounds the same as slipstream.
		EventManager.EnableGoodReductive 	+= enableSlipsteamHandler;
		EventManager.DisableGoodReductive 	+= disableSlipsteamHandler;
		EventManager.EnableEvilReductive 	+= takeEvilReductiveHandler;
		
		EventManager.EnableTurbo 			+= enableTurboHandler;	
		EventManager.DisableTurbo 			+= disableTurboHandler;		
		
		EventManager.PlayerHit 				+= playerHitHandler;	
		EventManager.OpponentHit 			+= opponentHitHandler;	
		EventManager.OpponentExplosion			+= opponentExplosionHandler;
		
		EventManager.SwitchSound 			+= switchSoundHandler;
		
		EventManager.CheckpointCrossing 	+= checkpointCrossingHandler;	
		EventManager.TakeTurbo 				+= takeTurboHandler;
		EventManager.TakeCoin 				+= takeCoinHandler;
		
		EventManager.TutorialCowntDown 		+= tutorialCowntDownHandler;
		
		EventManager.RaceDead 				+= raceDeadHandler;			
		EventManager.EndScoreCounting	 	+= endScoreCountingHandler;	
		EventManager.DeadEnd 				+= deadTimeExceededHandler;
		EventManager.UnSuspend 				+= unSuspendHandler;
		
		EventManager.UnlockPlayer			+= unlockPlayerHandler;
		EventManager.UnlockAll				+= unlockAllHandler;
		EventManager.NoAds					+= noAdsHandler;
				
		EventManager.Loading				+= loadingHandler;
				
		EventManager.AddCombo				+= addComboHandler;
		
		EventManager.PauseAudioListener		+= pauseAudioListenerHandler;
		EventManager.UnpauseAudioListener	+= unpauseAudioListenerHandler;
		EventManager.RampStart				+= rampStartHandler;
		EventManager.RampEnd				+= rampEndHandler;
	}
	
	private void removeListeners ()
	{
		EventManager.SelectToPlay 			-= selectToPlayHandler;						
		EventManager.StartRace 				-= startRaceHandler;
		EventManager.EndRace 				-= endRaceHandler;
					
		EventManager.RaceTimeOut 			-= raceTimeOutHandler;	
		EventManager.AbortRaceTimeOut 		-= abortRaceTimeOutHandler;	
		EventManager.SaveMe 				-= saveMeHandler;	

		EventManager.EnableSlipSteam 		-= enableSlipsteamHandler;	
		EventManager.DisableSlipSteam 		-= disableSlipsteamHandler;	
		
		EventManager.EnableGoodReductive 	-= enableSlipsteamHandler;
		EventManager.DisableGoodReductive 	-= disableSlipsteamHandler;
		EventManager.EnableEvilReductive    -= takeEvilReductiveHandler;
		
		EventManager.EnableTurbo 			-= enableTurboHandler;	
		EventManager.DisableTurbo 			-= disableTurboHandler;		
		
		EventManager.PlayerHit 				-= playerHitHandler;	
		EventManager.OpponentHit 			-= opponentHitHandler;	
		EventManager.OpponentExplosion 		-= opponentExplosionHandler;
		
		EventManager.SwitchSound 			-= switchSoundHandler;
		
		EventManager.CheckpointCrossing 	-= checkpointCrossingHandler;	
		EventManager.TakeTurbo 				-= takeTurboHandler;
		EventManager.TakeCoin 				-= takeCoinHandler;
		
		EventManager.TutorialCowntDown 		-= tutorialCowntDownHandler;
		
		EventManager.RaceDead 				-= raceDeadHandler;		
		EventManager.EndScoreCounting	 	-= endScoreCountingHandler;
		EventManager.DeadEnd 				-= deadTimeExceededHandler;	
		EventManager.UnSuspend 				-= unSuspendHandler;
		
		EventManager.UnlockPlayer			-= unlockPlayerHandler;
		EventManager.UnlockAll				-= unlockAllHandler;
		EventManager.NoAds					-= noAdsHandler;	
		
		EventManager.Loading				-= loadingHandler;	
		
		EventManager.AddCombo				-= addComboHandler;	
		
		EventManager.PauseAudioListener		-= pauseAudioListenerHandler;
		EventManager.UnpauseAudioListener	-= unpauseAudioListenerHandler;
		EventManager.RampStart				-= rampStartHandler;
		EventManager.RampEnd				-= rampEndHandler;
	}
	
	private void updateAudioListener ()
	{
		// Reads the saved sound flag; enabling sound also restarts the music.
		if (Database.LoadSound ())
		{
			unpauseAudioListener();
		}
		else 
		{
			pauseAudioListener();
		}
	}
	
	private void pauseAudioListener ()
	{					
		AudioListener.pause = true;
	}
	
	private void unpauseAudioListener ()
	{	
		AudioListener.pause = false;								
		// play checks the saved flag itself, so music starts only when sound is enabled.
		play(music);
	}
	
	private void pauseAudioListenerHandler (object sender, System.EventArgs e)
	{
		pauseAudioListener();
	}
	
	private void unpauseAudioListenerHandler (object sender, System.EventArgs e)
	{
		unpauseAudioListener();
	}
	
	private void loadingHandler (object sender, LoadingEventArgs e)
	{			
		loading = e.Progress;		
	}
	
	private void unlockPlayerHandler (object sender, UnlockPlayerEventArgs e)
	{
		if (loading >= 1f)	
		{		
			play(buy);
		}
	}
	
	private void unlockAllHandler (object sender, System.EventArgs e)
	{
		if (loading >= 1f)	
		{		
			play(buy);
		}
	}
	
	private void noAdsHandler (object sender, System.EventArgs e)
	{
		if (loading >= 1f)	
		{
			play(buy);
		}
	}
	
	private void switchSoundHandler (object sender, System.EventArgs e)
	{
		// Flips and saves the flag before updateAudioListener reads it, so the listener follows
		// the new value.
		Database.SaveSound(!Database.LoadSound());
		Database.SaveToDisk();
		updateAudioListener();
	}
	
	private void unSuspendHandler (object sender, System.EventArgs e)
	{
		play(countDown);
	}
					
	private void selectToPlayHandler (object sender, SelectToPlayEventArgs e)
	{								
		play(startRace);		
		play(bttStartRace);		
		// Idle waits 2 seconds, then fades in over 80 frames: with idleVolume 0.8, each frame adds
		// 0.01.
		StartCoroutine(fadeInDelayed(idle, idleVolume, 2f, 80));	
	}			
	
	private void startRaceHandler (object sender, StartRaceEventArgs e)
	{					
		raceTimeOut = false;				
	}
			
	private void endRaceHandler (object sender, System.EventArgs e)
	{		
		stop(score);
		stop(resultText1);
		stop(resultText2);
		stop(resultText3);
		stop(resultText4);
		stop(resultText5);

		stopGameplayEffects();
		// Stops result sounds still waiting to play, then clears the list so no stale handles
		// remain.
		for (int i = 0; i < scoreCoroutines.Count; i++)
		{
			StopCoroutine(scoreCoroutines[i]);
		}
		scoreCoroutines.Clear();

	}
	
	private void deadTimeExceededHandler (object sender, System.EventArgs e)
	{					
		stop(saveMe);

		// Score starts after 0.2 s, and the five result texts follow every 0.2 s from 0.3 s to 1.1
		// s.
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(score, 0.2f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText1, 0.3f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText2, 0.5f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText3, 0.7f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText4, 0.9f)));
		scoreCoroutines.Add(StartCoroutine(playDelayedScore(resultText5, 1.1f)));
	}
	
	
	private void raceTimeOutHandler (object sender, System.EventArgs e)
	{		
		// Going through playExclusive cuts every engine loop before the end-race sound.
		playExclusive(endRace);		
		raceTimeOut = true;
	}
	
	private void raceDeadHandler (object sender, System.EventArgs e)
	{		
		play(saveMe);
	}
		
	private void abortRaceTimeOutHandler (object sender, System.EventArgs e)
	{		
		playExclusive(idle);
		raceTimeOut = false; 		
	}
	
	private void saveMeHandler (object sender, System.EventArgs e)
	{
		stop(saveMe);
		// Restarts idle from silence up to idleVolume over the default 40 frames.
		StartCoroutine (fadeIn (idle, idleVolume));
		raceTimeOut = false;
	}
	
	private void endScoreCountingHandler (object sender, System.EventArgs e)
	{
		stop(score);
	}
	
	private void tutorialCowntDownHandler (object sender, TutorialCowntDownEventArgs e)
	{
		play(countDown);
	}
	
	private void enableSlipsteamHandler (object sender, System.EventArgs e)
	{		
		play(startSlipsteam);		
		playExclusive(idleSlipsteam);
	}		
	
	private void disableSlipsteamHandler (object sender, System.EventArgs e)
	{			
		// Idle resumes only with no timeout, no turbo and no hit in the last 0.1 s; otherwise only
		// the slipstream loop stops, leaving any turbo or hit sound playing.
		if (!raceTimeOut && !GameplayData.IsTurboEnabled && !isPlayerHit())
		{						
			playExclusive(idle);			
		}		
		else
		{
			stop(idleSlipsteam);	
		}			
	}						

	public void addComboHandler (object sender, AddComboEventArgs e)
	{	
		if(!GameplayData.IsTurboEnabled)
		{
			// Pitch rises 0.12 per combo step: a combo of 5 gives a pitch of 1.6.
			combo.pitch = 1 + GameplayData.ComboAmount * 0.12f;		
			play(combo);
		}
	}
	
	private void enableTurboHandler (object sender, System.EventArgs e)
	{	
		music.pitch = pitchInTurbo;
		// startTurbo plays now; after 1 s idleTurbo replaces it through playExclusive, and
		// idleTurbo2 layers on top at 0.2 s without stopping anything.
		playExclusive(startTurbo);		
		StartCoroutine (playDelayedExclusive (idleTurbo, 1f));
		StartCoroutine (playDelayed (idleTurbo2, 0.2f));
	}		
		
	private void disableTurboHandler (object sender, System.EventArgs e)
	{	
		music.pitch = 1f;
		stop(idleTurbo2);
		if (!raceTimeOut)
		{
			// endTurbo is optional; without it, idle resumes at once instead of after 1 second.
			if (endTurbo != null)
			{
				playExclusive(endTurbo);	
				StartCoroutine (playDelayedExclusive (idle, 1f));
			}
			else 
			{
				playExclusive(idle);
			}
		}		
	}		
	
	private void playerHitHandler (object sender, PlayerHitEventArgs e)
	{
		// Only front hits change the engine sound, and only before a timeout.
		if (e.FrontHit && !raceTimeOut)
		{						
			if (hitPlayerFront != null)
			{
				playExclusive(hitPlayerFront);		
				// After 3 seconds with no newer hit, delayEndHit decides whether to return to
				// idle.
				StartCoroutine (delayEndHit(3f));
			}
			else
			{
				playExclusive(idle);
			}

			playerHitTime = Time.time;			
		}						
	}
	
	private void takeEvilReductiveHandler (object sender, System.EventArgs e)
	{
		if (!raceTimeOut)
		{
			if (hitPlayerFront != null)
			{
				playExclusive(hitPlayerFront);		
				StartCoroutine (delayEndHit(3f));
			}
			else
			{
				playExclusive(idle);
			}
			
			playerHitTime = Time.time;			
		}	
	}
	
	private void opponentHitHandler (object sender, OpponentHitEventArgs e)
	{		
		if (e.BackHit)
		{					
			play(hitFront);
		}
		else if (hitTransform != e.MyTransform || Time.time - opponentHitTime > 0.1f)
		{
			opponentHitTime = Time.time;
			hitTransform = e.MyTransform;
			play(hitSide);
		}	
	}
	
	private void opponentExplosionHandler (object sender, OpponentExplosionEventArgs e)
	{
		playClon (explosion);
	}
	
	private void checkpointCrossingHandler (object sender, System.EventArgs e)
	{
		play(checkpoint);
	}
	
	private void takeTurboHandler (object sender, TakeTurboEventArgs e)
	{
		play(item);
	}
	
	private void takeCoinHandler (object sender, TakeCoinEventArgs e)
	{
		play(coin);
	}
	
	private void rampStartHandler (object sender, System.EventArgs e)
	{
		play(rampStart);
		play(rampIdle);
	}
	
	private void rampEndHandler (object sender, System.EventArgs e)
	{
		play(rampEnd);
		stop(rampIdle);
	}
	
	
	
	private void playClon (AudioSource[] audios)
	{
		for (int i = 0; i < audios.Length; i++)
		{			
			// Plays the first source that is not busy; if all are busy, the last one is restarted.
			// An empty array plays nothing.
			if (i == audios.Length - 1 || !audios[i].isPlaying)
			{
				play(audios[i]);
				break;
			}
		}
	}
	
	private System.Collections.IEnumerator playDelayed (AudioSource audio, float delay)
	{
		yield return new WaitForSeconds (delay);
		
		// A player hit within the last delay seconds, meaning after this was queued, cancels the
		// sound.
		if (!raceTimeOut && Time.time - playerHitTime > delay)
		{
			play(audio);
		}			
	}			
	
	private System.Collections.IEnumerator playDelayedScore (AudioSource audio, float delay)
	{
		yield return new WaitForSeconds (delay);
		
		play(audio);
	}
		
	
	private System.Collections.IEnumerator delayEndHit (float delay)
	{		
		yield return new WaitForSeconds (delay);
		
		if (!raceTimeOut && Time.time - playerHitTime > delay)
		{			
			// With turbo or a combo active, only the hit sound stops so their loops carry on;
			// otherwise idle takes over.
			if (GameplayData.IsTurboEnabled || GameplayData.ComboAmount > 0)
			{
				stop(hitPlayerFront);
			}
			else
			{
				playExclusive(idle);
			}						
		}		
	}		
	
	private System.Collections.IEnumerator playDelayedExclusive (AudioSource audio, float delay)
	{
		yield return new WaitForSeconds (delay);
		
		if (!raceTimeOut && Time.time - playerHitTime > delay)
		{			
			playExclusive(audio);
		}
	}
	
	private void playExclusive (AudioSource audio)
	{
		// startSlipsteam, idleTurbo2, ramp and one-shot sounds are not stopped here, so they can
		// layer over the exclusive sound.
		stop(endRace);
		stop(endTurbo);
		stop(hitPlayerFront);
		stop(idleSlipsteam);		
		stop(idleTurbo);		
		stop(idle);		
		
		stop(startTurbo);					
		play(audio);
	}
	
	private void play (AudioSource audio)
	{
		// The setting is read on every call, so switching sound off blocks new sounds at once.
		if (audio != null && Database.LoadSound())
		{
			audio.Play();			
		}
	}
	
	private void stop (AudioSource audio)
	{		
		if (audio != null)
		{
			audio.Stop();			
		}
	}	
	
	private void stopGameplayEffects ()
	{		
		stop(idle);		
		stop(endRace);		
		stop(startSlipsteam);		
		stop(idleSlipsteam);		
		stop(startTurbo);		
		stop(idleTurbo);		
		stop(idleTurbo2);		
		stop(endTurbo);		
		stop(hitFront);		
		stop(hitSide);		
		stop(hitPlayerFront);
		
		for (int i = 0; i < explosion.Length; i++)
		{
			stop(explosion[i]);
		}
	}
	
	private System.Collections.IEnumerator fade (AudioSource audioEnding, float audioEndingVolume, AudioSource audioStarting, float audioStartingVolume, int chunks = 40)
	{	
		// Volume moves in equal steps, one per frame: a volume of 1 over 40 chunks gives 0.025 per
		// frame.
		float audioEndingDelta = audioEndingVolume / chunks;
		float audioStartingDelta = audioStartingVolume / chunks;	
		
		if (audioEnding != null)
		{
			audioEnding.volume = audioEndingVolume;
		}
		
		if (audioStarting != null)
		{
			audioStarting.volume = 0;
		}
		
		play(audioStarting);
		
		for (int i = 0; i < chunks; i++)
		{
			if (audioEnding != null)
			{
				audioEnding.volume -= audioEndingDelta;	
			}
			
			if (audioStarting != null)
			{
				audioStarting.volume += audioStartingDelta;
			}
							
			yield return null;
		}
		
		// The ending source is stopped, then reset to full volume, so its next play is not silent.
		stop(audioEnding);
		
		if (audioEnding != null)
		{
			audioEnding.volume = audioEndingVolume;
		}
		
		if (audioStarting != null)
		{
			audioStarting.volume = audioStartingVolume;
		}
	}		
	
	private System.Collections.IEnumerator fadeIn (AudioSource audioStarting, float audioStartingVolume, int chunks = 40)
	{
		if (audioStarting == null)
		{
			// A null source yields once and ends, so callers can start this with optional sources.
			yield return null;
		}
		else
		{
			float audioStartingDelta = audioStartingVolume / chunks;	
			audioStarting.volume = 0;		
			play(audioStarting);
			
			for (int i = 0; i < chunks; i++)
			{	
				audioStarting.volume += audioStartingDelta;								
				yield return null;
			}		
		
			// Setting the target exactly removes rounding left by the repeated additions.
			audioStarting.volume = audioStartingVolume;
		}		
	}		
	
	private System.Collections.IEnumerator fadeInDelayed (AudioSource audioStarting, float audioStartingVolume, float delay, int chunks = 40)
	{
		if (audioStarting == null)
		{
			yield return null;
		}
		else
		{
			// The volume is zeroed only after the wait, so the source keeps its old volume during
			// the delay.
			yield return new WaitForSeconds (delay);
			
			float audioStartingDelta = audioStartingVolume / chunks;	
			audioStarting.volume = 0;		
			play(audioStarting);
			
			for (int i = 0; i < chunks; i++)
			{	
				audioStarting.volume += audioStartingDelta;								
				yield return null;
			}		
		
			audioStarting.volume = audioStartingVolume;
		}		
	}
	
	private System.Collections.IEnumerator fadeOut (AudioSource audioEnding, float audioEndingVolume, int chunks = 40)
	{										
		if (audioEnding == null)
		{
			yield return null;
		}
		else
		{
			float audioEndingDelta = audioEndingVolume / chunks;
			
			audioEnding.volume = audioEndingVolume;
				
			for (int i = 0; i < chunks; i++)
			{			
				audioEnding.volume -= audioEndingDelta;	
							
				yield return null;
			}		
			
			stop(audioEnding);							
			
			// Restored after stopping so the next play of this source starts at normal volume.
			audioEnding.volume = audioEndingVolume;
		}	
	}
	
	private bool isPlayerHit ()
	{
		// Counts as hit only within 0.1 s of the last front hit or evil reductive.
		return (Time.time - playerHitTime < 0.1f);
	}
}
