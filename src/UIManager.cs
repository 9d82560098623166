using System;
using UnityEngine;

/// <summary>
/// Keeps which panel is open: the save-me panel opens when the player dies, the score panel when the
/// save-me time runs out.
/// </summary>
public class UIManager : MonoBehaviour
{
	private enum Panel
	{
		Gameplay,
		SaveMe,
		Score
	}

	private Panel panel = Panel.Gameplay;

	public static UIManager Instance
	{
		get;
		private set;
	}

	private void Awake()
	{
		Instance = this;
		EventManager.RaceDead += raceDeadHandler;
		EventManager.DeadEnd += deadEndHandler;
	}

	private void raceDeadHandler(object sender, EventArgs e)
	{
		panel = Panel.SaveMe;
	}

	private void deadEndHandler(object sender, EventArgs e)
	{
		panel = Panel.Score;
	}

	public bool IsPanelSaveMe()
	{
		return panel == Panel.SaveMe;
	}

	public bool IsPanelScore()
	{
		return panel == Panel.Score;
	}

	public void OpenPanelGameplay()
	{
		panel = Panel.Gameplay;
	}
}
