/*
 * Collects references to the player's UI widgets for the cameras, HUD, pre-game, tutorial, pause
 * and end-game screens, all assigned in the Inspector. The class has no behaviour of its own;
 * other code reads these fields to show, hide and fill the widgets. A field left unassigned stays
 * null.
 */
using UnityEngine;

// Holds the player's HUD, pause, options and end-of-level widgets that RoomManager drives.
[System.Serializable]
public class PlayerUI : MonoBehaviour {
	/// <summary>
	/// Header only puts a caption above the following fields in the Inspector and has no effect at
	/// run time.
	/// </summary>
	[Header("= Cameras =")]
	public Camera HUDCamera;
	public Camera menuCamera;
	public GameObject VRCamera;

	[Header("= HUD =")]
	public GameObject HUDPanel;
	public GameObject notifyPanel;
	public GameObject scorePanel;
	public GameObject timerObj;
	public UILabel timerLabel;
	public UILabel scoreLabel;
	/// <summary>
	/// Holding the UITweener lets code replay a widget's tween with ResetToBeginning and
	/// PlayForward, as Tutorial does with its hint sprites.
	/// </summary>
	public UITweener scoreLabelTween;
	public UILabel comboLabel;
	public UIProgressBar progressBar;
	public UIGrid tickerGrid;
	public UISprite highValObjSpr;
	public UILabel highValObjPts;
	public GameObject valObjWidget;
	public UITweener valObjTween;
	public UISprite secObjBG;
	public UISprite secObjSpr;
	public UILabel secObjLabel;
	public UITweener secObjTween;
	public GameObject shopTitle;
	public UIGrid shopListGrid;
	public UIWidget shopListItem;
	public GameObject roomComplete;
	public GameObject eventPanel;
	public UILabel eventLabel;
	public UILabel eventTimerLabel;
	public GameObject upgradePanel;
	public UILabel upgradeLabel;

	[Header("= Pre-game =")]
	public GameObject preGame;
	public UILabel preGameLabel;
	public UIGrid preGameGrid;
	public GameObject preGameValObj;
	public UISprite preGameHiValSpr;
	public UILabel preGameHiValPts;
	public GameObject preGameBonusObj;
	public UISprite preGameBonusSpr;
	public UILabel preGameBonusLabel;
	public GameObject preEndGame;
	public UILabel preEndGameLabel;

	[Header("= Tutorial =")]
	public GameObject tutorialPanel;
	public UIGrid tutGrid;
	public GameObject tutInputBG;
	public UISprite tutMoveUp, tutMoveDown, tutMoveLeft, tutMoveRight;
	public UISprite tutLookUp, tutLookDown, tutLookLeft, tutLookRight;
	public UISprite tutJump, tutSwatLeft, tutSwatRight;

	[Header("= Pause =")]
	public GameObject pausePanel;
	public GameObject pauseButtons;
	public GameObject resumeButton;
	public GameObject optionsButton;
	public GameObject quitButton;
	public GameObject bugButton;
	public GameObject feedbackButton;
	public GameObject saveLevelButton;
	public GameObject saveLevelPreview;
	public GameObject optionsPanelDesktop;
	public GameObject optionsPanelConsole;
	public UIGrid upgradeGrid;
	public UIScrollBar upgradeScrollBar;
	/// <summary>
	/// A UIProgressBar value runs from 0 to 1, so any stat shown on these bars has to be scaled
	/// into that range.
	/// </summary>
	public UIProgressBar statMoveBar, statJumpBar, statSwatBar;

	[Header("= End game =")]
	public GameObject endGamePanel;
	public UILabel endGameLabel;
	public UILabel tallyLabel;
	public GameObject newTallyWidget;
	public UILabel newTallyLabel1, newTallyLabel2, newTallyScoreLabel, newTallyTotalLabel;
	public GameObject endGameNextButton;
	public UILabel endGameNextButtonLabel;
	public UIScrollBar endGameScrollBar;
	public UIGrid endGameGrid;
	public UISprite endGameFavSpr;
	public UILabel endGameFavLabel;
	public UILabel endGameTypeLabel;
	public UILabel endGameTypeList;
}
