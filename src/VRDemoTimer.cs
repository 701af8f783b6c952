/*
 * Drives the wrist HUD: each frame it copies the room manager's timer and score onto the clock and
 * score images, or in demo mode runs its own countdown from demoTime. At 30 seconds or less it
 * plays a warning sound, raises the music pitch, fires a six-pulse burst and then pulses the left
 * controller about once a second. When a round ends it shows the result once, reveals the tally
 * after 1 second and the continue prompt after 4, and only then lets the application menu button
 * go to the main menu or replay. An expired demo counts down straight to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



[Serializable]
public class VRDemoTimer : MonoBehaviour{

	public Image clockImg;
	public Text clockText;

	public Color clockColor;
	public Color clock30SColor;

	public Image scoreImg;
	public Text scoreText;

    //Different score labels for displaying end game summary
	public Text tallyText1;	
	public Text tallyText2;	
	public Text finalTallyText;		//used for final score

	public GameObject continueArrow;
	public Text continueText;


	public AudioSource thisAudioSource;
	public AudioClip timeRunningOutSound;

	/// <summary>
	/// Latches the first 30-second warning in both the round and demo paths; it is never cleared
	/// here, so the warning happens once.
	/// </summary>
	private bool timerAlarmed;
	/// <summary>
	/// Seconds until the next warning pulse; after game over it is reused as a 3-second window of
	/// per-frame rumble.
	/// </summary>
	private float alarmTimer;

	public Text leftPawText;
	public Text rightPawText;				//used for displaying messages on both hands
	

	public VRPaws leftVRPaw;
	public VRPaws rightVRPaw;

	public TrajectoryController trajCtrl;


	private bool appButtonPressed;
	/// <summary>
	/// Set by EnableContinue; the replay/menu button is ignored until then.
	/// </summary>
	private bool endGameReady;


	[Header("Demo")]
    public bool isDemo;
	public float demoTime=300f;

	private float demoTimer;
	private bool demoOver;
	private bool gameOver;

	

	public virtual void Start(){

		if(isDemo){
			demoTimer = demoTime;
		}else{
			
			if(LevelManager.isLitterbox){
				clockText.text = "Litterbox";		//rename the 'Time' label
			}
		}
			

		tallyText1.gameObject.SetActive(false);
		tallyText2.gameObject.SetActive(false);		
		finalTallyText.gameObject.SetActive(false);		

		continueArrow.SetActive(false);
		continueText.gameObject.SetActive(false);
	}

	public virtual void Update(){

		if(LevelManager.roomManager == null){
			return;		//avoid null ref errors
		}

		if(!isDemo){
			if(!LevelManager.isLitterbox){
				if(!LevelManager.roomManager.gameOver){

					clockText.text = LevelManager.roomManager.timerDisplay;
					// Fraction of round time left, e.g. 45 of 180 seconds gives 0.25.
					clockImg.fillAmount = LevelManager.roomManager.gameTimer / LevelManager.currGameMode.gameTimer;

					clockImg.color = (LevelManager.roomManager.gameTimer < 30f)? clock30SColor : clockColor;

					scoreText.text = LevelManager.currGameMode.currNum + "/" + LevelManager.currGameMode.targetNum;
					scoreImg.fillAmount = LevelManager.currGameMode.currPercent;
					

					//warning timer with sound and paw rumble
					if(LevelManager.roomManager.gameTimer <= 30f){
						if(!timerAlarmed){
							thisAudioSource.PlayOneShot(timeRunningOutSound);
							LevelManager.roomManager.audioSourceMusic.pitch = 1.2f;
							LevelManager.roomManager.audioSourceMusic.Play();

							
							// Immediate pulse when the warning starts; the repeating pulse below
							// then waits a further second.
							SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);

							alarmTimer = 1f;

							StartCoroutine(TimeRunningOutPulse());

							timerAlarmed = true;
						}


						// Counts down frame time and pulses each time it reaches zero, so pulses
						// come about once a second.
						if(alarmTimer > 0){
							alarmTimer -= Time.deltaTime;
						}else{
							SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
							alarmTimer = 1f;
						}
					}			

				}else{
					// gameOver is this component's own latch, so the result screen is set up on
					// the first game-over frame only.
					if(!gameOver){
						// When endGameResult is true the bonus is the remaining seconds rounded,
						// e.g. 12.7 shows 13.
						clockText.text = (LevelManager.roomManager.endGameResult)? "Complete! \nBonus: " + Mathf.Round(LevelManager.roomManager.gameTimer).ToString() : "Time's Up!";			//change from "Time label "
						scoreText.text = (LevelManager.roomManager.endGameResult)? LevelManager.currGameMode.targetNum.ToString() : scoreText.text;
						// On success the clock keeps its last fill and the score shows the target;
						// otherwise the clock empties and the score stays.
						clockImg.fillAmount = (LevelManager.roomManager.endGameResult)? clockImg.fillAmount : 0;


						StartCoroutine(trajCtrl.TurnOff());							//turn off trajectory

						SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);

						gameOver = true;
						alarmTimer = 3.0f;		

						StartCoroutine(EnableTallyText(1f));					//1 second delay
						StartCoroutine(EnableContinue(4f));						//after end screen
										
					}else{
						
						//Checks for Replay/Continue Input
						if(!appButtonPressed && endGameReady && SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).GetPressDown(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu)){
							
							//on game completed or lost, we go back to main menu
							if(LevelManager.completedBuildings == LevelManager.numLevelsInProg || !LevelManager.roomManager.endGameResult){
								StartCoroutine(TransitionToMenu(0f));
							
							//else, replay the game
							}else{
								LevelManager.roomManager.ReplayClicked();
							}

							appButtonPressed = true;		//no multiple presses
						}

					}
						
					// Runs on every game-over frame: rumbles each frame while alarmTimer lasts,
					// then holds it at 0.
					if(alarmTimer > 0){
						
						SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
						alarmTimer -= Time.deltaTime;

					}else{
						alarmTimer = 0;
					}

				}

			}else{
				//litterbox display
				scoreText.text = LevelManager.roomManager.objectsHit.ToString("n0");
				scoreImg.fillAmount = LevelManager.currGameMode.currPercent;					

			}

		}else{
			//demo mode display
			if(demoTimer > 0){

				demoTimer -= Time.deltaTime;

				// Uses the room manager's formatter, which is why the early return at the top also
				// guards demo mode.
				clockText.text = "Demo Time:\n" + LevelManager.roomManager.GetTimeString(demoTimer);
				// For example, demoTime 300 with 150 left gives half a clock.
				clockImg.fillAmount = demoTimer / demoTime;

				clockImg.color = (demoTimer < 30f)? clock30SColor : clockColor;

				if(demoTimer <= 30f){
					if(!timerAlarmed){
						thisAudioSource.PlayOneShot(timeRunningOutSound);
						LevelManager.roomManager.audioSourceMusic.pitch = 1.2f;
						LevelManager.roomManager.audioSourceMusic.Play();


						StartCoroutine(TimeRunningOutPulse());


						alarmTimer = 1f;
						timerAlarmed = true;
					}


					if(alarmTimer > 0){
						alarmTimer -= Time.deltaTime;
					}else{
						SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
						alarmTimer = 1f;
					}
				}
			}else{
				if(!demoOver){
					demoTimer = 0;		//keep it at 0, instead of counting up into negative territory

					clockText.text = "Demo Over!";
					clockImg.fillAmount = 0;

					LevelManager.roomManager.audioSourceMusic.pitch = 0.8f;
					LevelManager.roomManager.audioSourceMusic.Play();


					// Fading both paws and blocking menu transition stops VRPaws from starting its
					// own hold-button countdown over this one.
					leftVRPaw.isFading = true;
					rightVRPaw.isFading = true;
					leftVRPaw.allowMenuTransition = false;
					rightVRPaw.allowMenuTransition = false;

					StartCoroutine(trajCtrl.TurnOff());							//turn off trajectory


					StartCoroutine(TransitionToMenu(0f));

					demoOver = true;
				}

			}
		}
		
	}

	/// <summary>
	/// Shows a 3-second countdown on both paw labels, re-showing them if hidden, then resets level
	/// state and fades into the main menu.
	/// </summary>
	public virtual IEnumerator TransitionToMenu(float delay){		
        float transTimer = 3f;

        if(delay > 0){
            yield return new WaitForSeconds(delay);
        }

        while(transTimer >= 0){
			
			//in case the displays are turned off
			if(!leftPawText.gameObject.activeSelf){
				leftPawText.gameObject.SetActive(true);
			}

			if(!rightPawText.gameObject.activeSelf){
				rightPawText.gameObject.SetActive(true);
			}
			

			//change text	(round float as (int) -> add 0.9f)	
            leftPawText.text = "Returning to menu in: " + Mathf.Round(transTimer + 0.9f).ToString("n0");
			// The 0.9 offset keeps the label at 1 in the last second, e.g. 0.3 shows 1 and 2.3
			// shows 3; the first frame shows 4.
			rightPawText.text = "Returning to menu in: " + Mathf.Round(transTimer + 0.9f).ToString("n0");


            transTimer -= Time.deltaTime;

            yield return null;
        }

		LevelManager.ResetAllVars();
		StartCoroutine(leftVRPaw.FadeToMenu("VRMainMenu"));
	}

	//pulsing in 0.25 second steps
	public virtual IEnumerator TimeRunningOutPulse(){
		// Six pulses 0.25 seconds apart give a 1.5-second burst that overlaps the once-a-second
		// pulses in Update.
		int numPulses = 6;
		float pulseInterval = 0.25f;
		int pulseInd = 0;

		while(pulseInd < numPulses){
			SteamVR_Controller.Input((int)leftVRPaw.trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);

			yield return new WaitForSeconds(pulseInterval); 
			pulseInd++;
		}
	}

    /// <summary>
    /// Copies the two tally strings from the player UI after the delay instead of building them.
    /// </summary>
    public virtual IEnumerator EnableTallyText(float delay){
        yield return new WaitForSeconds(delay);

		//enable the 2 score labels
		tallyText1.gameObject.SetActive(true);
		tallyText2.gameObject.SetActive(true);


		//grab text from common label
		tallyText1.text = LevelManager.roomManager.playerUI.newTallyLabel1.text;
		tallyText2.text = LevelManager.roomManager.playerUI.newTallyLabel2.text;


		//enable only if we beat the game or lost
		if(LevelManager.completedBuildings == LevelManager.numLevelsInProg || !LevelManager.roomManager.endGameResult){
			// The final score appears under the same condition that sends the button to the main
			// menu instead of replay.
			finalTallyText.gameObject.SetActive(true);
			finalTallyText.text = Localization.Get("EndGameFinalScore") + ": " + LevelManager.currScore.ToString("n0");
		}
		
    }

    public virtual IEnumerator EnableContinue(float delay){
        yield return new WaitForSeconds(delay);

        continueArrow.SetActive(true);
        continueText.gameObject.SetActive(true);

        endGameReady = true;
    }
}
