using System;
using System.Collections;
using UnityEngine;
using ZenraNia;

public enum GameState { Intro, GameTitle, Playing, Paused };

/// <summary>
/// Holds the kits and the game state, and tells the subscribers of gameStateChanged about every
/// change.
/// </summary>
public class GameManager : Singleton<GameManager>
{
	// ------------------------------------------------------------------------
	// Inspector variables --
	[Header ("--- Kits ---")]
	public SoundKit soundKit;
	public LanguageKit languageKit;
	public AnalyticsKit analyticsKit;
	public StoreKit storeKit;
	public AdBundleLoader adBundleLoader;

	[Space (20)]
	[Header ("--- Application ---")]
	public AppDefinition appDefinition;

	// ------------------------------------------------------------------------
	// Public properties --
	/// <summary>
	/// Paused until the title is raised, so the scripts that apply the state by hand in their Start
	/// change nothing before then.
	/// </summary>
	public GameState gameState { get; private set; } = GameState.Paused;

	public event Action gameStateChanged;

	// ------------------------------------------------------------------------
	// Public methods --
	public void SetGameState (GameState newState)
	{
		gameState = newState;
		if (gameStateChanged != null) { gameStateChanged (); }
	}

	// ------------------------------------------------------------------------
	// Unity methods --
	void Start ()
	{
		// The subscribers (UIController, GameDelegate, SceneTest...) subscribe in their Start, so
		// the opening title is raised one frame later, once every Start of the scene has run.
		StartCoroutine (OpenGameTitle ());
	}

	IEnumerator OpenGameTitle ()
	{
		yield return null;
		SetGameState (GameState.GameTitle);
	}
}
