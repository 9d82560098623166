using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>BossController and SoundManager as the scene joins them, played through the race's events.</summary>
public class RaceTests : Launch
{
	private SoundManager sound;

	private void startRace()
	{
		Start("editor");
		sound = Program.Sound;
		Program.Run(1f);
	}

	/// <summary>Race time passes with the frames.</summary>
	private void race(float seconds, Action everyFrame)
	{
		for (float t = 0; t < seconds; t += Engine.FrameTime)
		{
			// Race time moves only here, ahead of each frame, so the boss schedule sees the new
			// time.
			GameplayData.RaceTime += Engine.FrameTime;
			everyFrame();
			Engine.Frame();
		}
	}

	[Theory]
	[InlineData(20f, 10f, true, "End_Win_ftue")]
	[InlineData(10f, 10f, false, "End_LoseTimeOut_ftue")]
	[InlineData(10f, 20f, false, "End_LoseBoss_ftue")]
	public void TheBossChaseComesNearBeginsAndEnds(float playerSpeed, float bossSpeed, bool won, string label)
	{
		startRace();
		var steps = new List<string>();
		var ends = new List<EndBossEventArgs>();
		EventManager.NearBeginBoss += (sender, e) => steps.Add("near");
		EventManager.PrepareBoss += (sender, e) => steps.Add("prepare");
		EventManager.BeginBoss += (sender, e) => steps.Add("begin");
		EventManager.EndBoss += (sender, e) => ends.Add(e);
		EventManager.OnInitBoss();
		// Near and prepare fire before 9.9 s of race time. Begin waits until the 10 s mark.
		race(9.9f, () => { });
		Assert.Equal(new[] { "near", "prepare" }, steps);
		race(0.2f, () => { });
		Assert.Equal(new[] { "near", "prepare", "begin" }, steps);

		var player = new GameObject("Player").AddComponent<Player>();
		var boss = new GameObject("Boss").AddComponent<Boss>();
		boss.transform.position = new Vector3(0, 0, 40);
		GameplayData.Player = player;
		EventManager.OnSpawnBoss(boss);
		EventManager.OnBossReady();
		Assert.Equal(54f, GameplayData.BossLoseDistance);
		// With the boss 40 ahead, a 20 vs 10 player closes the gap in 4 s and wins. At equal
		// speeds the gap holds and the race times out. At 10 vs 20 the gap grows 10 per second and
		// passes 54 after 1.4 s.
		race(31f, () =>
		{
			player.transform.position.z += playerSpeed * Engine.FrameTime;
			boss.transform.position.z += bossSpeed * Engine.FrameTime;
		});
		// Exactly one EndBoss, however many frames follow the end.
		Assert.Single(ends);
		Assert.Equal(won, ends[0].Success);
		Assert.Contains("Boss 1 " + label, Log);
	}

	[Fact]
	public void SwitchSoundTogglesAndSavesTheSetting()
	{
		startRace();
		Assert.True(sound.music.isPlaying);
		EventManager.OnSwitchSound();
		Assert.True(AudioListener.pause);
		Assert.Contains("Sound=False", SavedFile);
		// Music is stopped by hand so that switching back on must restart it.
		sound.music.Stop();
		EventManager.OnCheckpointCrossing();
		// No one-shots play while sound is switched off.
		Assert.False(sound.checkpoint.isPlaying);
		EventManager.OnSwitchSound();
		Assert.False(AudioListener.pause);
		Assert.True(sound.music.isPlaying);
	}

	[Fact]
	public void IdleFadesInTwoSecondsAfterSelectToPlay()
	{
		startRace();
		EventManager.OnSelectToPlay();
		Assert.True(sound.startRace.isPlaying && sound.bttStartRace.isPlaying);
		// Idle comes in between 1.9 and 2.1 s, quiet at first, then full after 80 more frames.
		Program.Run(1.9f);
		Assert.False(sound.idle.isPlaying);
		Program.Run(0.2f);
		Assert.True(sound.idle.isPlaying);
		Assert.InRange(sound.idle.volume, 0.01f, 0.2f);
		Program.Run(80 * Engine.FrameTime);
		Assert.Equal(1f, sound.idle.volume);
	}

	[Fact]
	public void TurboRaisesTheMusicAndTakesTheEngineChannel()
	{
		startRace();
		EventManager.OnEnableTurbo();
		Assert.Equal(1.2f, sound.music.pitch);
		Assert.True(sound.startTurbo.isPlaying);
		// The turbo loops are delayed. idleTurbo2 is up by 0.3 s and idleTurbo by 1.1 s.
		Program.Run(0.3f);
		Assert.True(sound.idleTurbo2.isPlaying);
		Assert.False(sound.idleTurbo.isPlaying);
		Program.Run(0.8f);
		Assert.True(sound.idleTurbo.isPlaying);
		Assert.False(sound.startTurbo.isPlaying);
		EventManager.OnDisableTurbo();
		Assert.Equal(1f, sound.music.pitch);
		Assert.True(sound.endTurbo.isPlaying);
		Assert.False(sound.idleTurbo.isPlaying || sound.idleTurbo2.isPlaying);
		Program.Run(1.1f);
		Assert.True(sound.idle.isPlaying);
		Assert.False(sound.endTurbo.isPlaying);
	}

	[Fact]
	public void SlipstreamAndTheGoodReductiveShareTheOneEngineLoop()
	{
		startRace();
		EventManager.OnAbortRaceTimeOut();
		EventManager.OnEnableSlipSteam();
		Assert.True(sound.startSlipsteam.isPlaying && sound.idleSlipsteam.isPlaying);
		Assert.False(sound.idle.isPlaying);
		EventManager.OnDisableGoodReductive();
		Assert.True(sound.idle.isPlaying);
		Assert.False(sound.idleSlipsteam.isPlaying);
		// With turbo flagged on, neither the slipstream nor the idle loop plays.
		GameplayData.IsTurboEnabled = true;
		EventManager.OnEnableGoodReductive();
		EventManager.OnDisableSlipSteam();
		Assert.False(sound.idleSlipsteam.isPlaying || sound.idle.isPlaying);
	}

	[Fact]
	public void AFrontHitTakesTheChannelForThreeSecondsThenIdleComesBack()
	{
		startRace();
		EventManager.OnPlayerHit(true);
		Assert.True(sound.hitPlayerFront.isPlaying);
		// Idle returns between 2.9 and 3.1 s after the hit.
		Program.Run(2.9f);
		Assert.False(sound.idle.isPlaying);
		Program.Run(0.2f);
		Assert.True(sound.idle.isPlaying);
		Assert.False(sound.hitPlayerFront.isPlaying);
		EventManager.OnEnableEvilReductive();
		Assert.True(sound.hitPlayerFront.isPlaying);
		Assert.False(sound.idle.isPlaying);
	}

	[Fact]
	public void ATimeOutSilencesDelayedLoopsAndHitsUntilAborted()
	{
		startRace();
		EventManager.OnEnableTurbo();
		EventManager.OnRaceTimeOut();
		Assert.True(sound.endRace.isPlaying);
		Assert.False(sound.startTurbo.isPlaying);
		// The time-out also stops the delayed turbo loops from starting.
		Program.Run(1.1f);
		Assert.False(sound.idleTurbo.isPlaying || sound.idleTurbo2.isPlaying);
		EventManager.OnPlayerHit(true);
		Assert.False(sound.hitPlayerFront.isPlaying);
		EventManager.OnAbortRaceTimeOut();
		Assert.True(sound.idle.isPlaying);
		Assert.False(sound.endRace.isPlaying);
	}

	[Fact]
	public void SaveMeEndsTheTimeOutAndFadesIdleBackIn()
	{
		startRace();
		EventManager.OnRaceTimeOut();
		EventManager.OnRaceDead();
		Assert.True(sound.saveMe.isPlaying);
		EventManager.OnSaveMe(false);
		Assert.False(sound.saveMe.isPlaying);
		Assert.True(sound.idle.isPlaying);
		Program.Run(1f);
		Assert.Equal(1f, sound.idle.volume);
		EventManager.OnPlayerHit(true);
		Assert.True(sound.hitPlayerFront.isPlaying);
	}

	[Fact]
	public void OneShotsPlayOnTheirEvents()
	{
		startRace();
		EventManager.OnCheckpointCrossing();
		EventManager.OnTakeTurbo();
		EventManager.OnTakeCoin();
		EventManager.OnTutorialCowntDown();
		EventManager.OnRampStart();
		Assert.True(sound.checkpoint.isPlaying && sound.item.isPlaying && sound.coin.isPlaying && sound.countDown.isPlaying);
		Assert.True(sound.rampStart.isPlaying && sound.rampIdle.isPlaying);
		EventManager.OnRampEnd();
		Assert.True(sound.rampEnd.isPlaying);
		Assert.False(sound.rampIdle.isPlaying);
		// A combo of 5 gives a combo pitch of 1.6.
		GameplayData.ComboAmount = 5;
		EventManager.OnAddCombo();
		Assert.Equal(1.6f, sound.combo.pitch, 3);
		// Each explosion takes the next source, so two explosions leave slot 2 silent.
		EventManager.OnOpponentExplosion();
		EventManager.OnOpponentExplosion();
		Assert.True(sound.explosion[0].isPlaying && sound.explosion[1].isPlaying);
		Assert.False(sound.explosion[2].isPlaying);
	}

	[Fact]
	public void SideHitsFromOneOpponentAreKeptATenthOfASecondApart()
	{
		startRace();
		var opponent = new GameObject("Opponent").transform;
		var other = new GameObject("Other").transform;
		EventManager.OnOpponentHit(false, opponent);
		// Stopped so that the next check shows only the later hit.
		sound.hitSide.Stop();
		// 0.05 s is inside the 0.1 s gap for this opponent. The other opponent has its own gap.
		Program.Run(0.05f);
		EventManager.OnOpponentHit(false, opponent);
		Assert.False(sound.hitSide.isPlaying);
		EventManager.OnOpponentHit(false, other);
		Assert.True(sound.hitSide.isPlaying);
		sound.hitSide.Stop();
		// Now past 0.1 s, so the same opponent sounds again.
		Program.Run(0.12f);
		EventManager.OnOpponentHit(false, other);
		Assert.True(sound.hitSide.isPlaying);
	}

	[Fact]
	public void ResultSoundsFollowDeadEndAtTheirDelays()
	{
		startRace();
		EventManager.OnDeadEnd();
		Program.Run(0.25f);
		Assert.True(sound.score.isPlaying);
		Assert.False(sound.resultText1.isPlaying);
		Program.Run(1f);
		Assert.True(sound.resultText1.isPlaying && sound.resultText5.isPlaying);
		EventManager.OnEndScoreCounting();
		Assert.False(sound.score.isPlaying);
	}

	[Fact]
	public void AnEndRaceBeforeTheResultSoundsCancelsThem()
	{
		startRace();
		EventManager.OnDeadEnd();
		Program.Run(0.25f);
		// Ending the race drops result sounds that are still pending.
		EventManager.OnEndRace();
		Program.Run(1f);
		Assert.False(sound.score.isPlaying || sound.resultText1.isPlaying || sound.resultText5.isPlaying);
	}

	[Fact]
	public void PurchaseSoundsPlayOnlyOnceLoadingIsDone()
	{
		startRace();
		// Half-loaded, the purchase sound stays silent. It plays only at 1.
		EventManager.OnLoading(0.5f);
		EventManager.OnNoAds();
		Assert.False(sound.buy.isPlaying);
		EventManager.OnLoading(1f);
		EventManager.OnUnlockAll();
		Assert.True(sound.buy.isPlaying);
	}
}
