using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRPaws : MonoBehaviour{

	public Text pawText;
	public Rigidbody thisRB;
	public BoxCollider thisCollider;								//used for player collision avoidance

	public SteamVR_TrackedObject trackedObj;

	public TrajectoryController trajectoryScript;

	public VRPaws otherPaw;

	[HideInInspector]
	public bool isFading;

	[HideInInspector]
	public bool isTransitioning;				//is WAITING to transition to menu; different from being faded into menu scene

	public GameObject fadeObject;
	private Material fadeMaterial;

	public float fadeTime = 1.0f;

	public bool allowMenuTransition = true;
	private float menuTransitionTimer;

	public Vector3 thisVel;
	public Vector3 thisAngVel;

	[Header("Meowing")]
	public AudioSource aSource;

	[Header("Cat Selecting")]
	public bool allowCatSelect;
	
	public VRCatSelectController catSelectControl;

	public MeshRenderer thisRend;
	public Image catThumb;
	public Text catName;

	private bool isSelectingCat;
	private float catSelectTimer;



	/// <summary>
	/// Collider off for half a second at spawn to avoid hitting the player on load.
	/// </summary>
	public virtual void Awake(){
		thisCollider.enabled = false;
		Invoke("ReenableCollider", 0.5f);
	}

	public virtual void Start(){
		fadeMaterial = ((MeshRenderer)fadeObject.GetComponent(typeof(MeshRenderer))).material;


		if(allowCatSelect){

			//Spriteize the thumbnail, hide it
			catThumb.gameObject.SetActive(false);
			catName.gameObject.SetActive(false);	

					
			catThumb.sprite = catSelectControl.catThumbSprites[catSelectControl.catSelectInd];
			catName.text = GameManager.FormatCatName(LevelManager.currCat.catName);
		}
	}

	public virtual void Update(){

		var device = SteamVR_Controller.Input((int)trackedObj.index);

		// Controller velocity is in tracking space; it is turned into world space through the
		// play-area origin when one exists.
		var origin = trackedObj.origin ? trackedObj.origin : trackedObj.transform.parent;
		if (origin != null)
		{
			thisVel = origin.TransformVector(device.velocity);
			thisAngVel = origin.TransformVector(device.angularVelocity);
		}
		else
		{
			thisVel = device.velocity;
			thisAngVel = device.angularVelocity;
		}



		//On pressing back button, count up to 3 seconds then return to main menu

		//menu transition check
		if(!isFading && allowMenuTransition && LevelManager.roomManager != null && !LevelManager.roomManager.gameOver){
			if(!otherPaw.isFading && !otherPaw.isTransitioning){
				if(trajectoryScript == null || !trajectoryScript.isFading){

					if(SteamVR_Controller.Input((int)trackedObj.index).GetPress(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu)){
						isTransitioning = true;


						//count up to 3 seconds
						menuTransitionTimer += Time.deltaTime;


						//display
						pawText.gameObject.SetActive(true);

						// Shows 3, 2, 1 as the timer rises, e.g. 0.6 seconds held rounds 2.4 to 2.
						pawText.text = "Returning to menu in: " + Mathf.Round(3f - menuTransitionTimer).ToString("n0");	//round clamps the float value to an int, still float type
					}
				}
			}

			if(SteamVR_Controller.Input((int)trackedObj.index).GetPressUp(Valve.VR.EVRButtonId.k_EButton_ApplicationMenu)){
				isTransitioning = false;

				menuTransitionTimer = 0;
				pawText.gameObject.SetActive(false);
			}
		}

		// After 3 seconds the fade starts once: the timer is reset, and isFading blocks new countdowns.
		if(menuTransitionTimer >= 3.0f){
			menuTransitionTimer = 0;
			StartCoroutine(FadeToMenu("VRMainMenu"));
		}

		
		//Meow!

		//meow a random audio clip if the current one isn't playing
		//audio meows are per-paw


		if(!aSource.isPlaying && !otherPaw.aSource.isPlaying){
			if(SteamVR_Controller.Input((int)trackedObj.index).GetPressDown(Valve.VR.EVRButtonId.k_EButton_Grip)){
				aSource.clip = LevelManager.currCat.meowAudios[UnityEngine.Random.Range(0, LevelManager.currCat.meowAudios.Count)];
				aSource.Play();

				//Update saveData meowCount
				GameManager.saveData.statInts["TotalMeows"]++;


				
				//Cat Gets Meowing
				if(GameManager.saveData.statInts["TotalMeows"] >= 100){
					// The saved flag keeps the local notification and cat unlock to once; the
					// Steam unlock is checked separately so it catches up when Steam becomes
					// available.
					if(GameManager.saveData.statInts["A_MEOW_100"] == 0){
						GameManager.saveData.statInts["A_MEOW_100"] = 1;

						//local
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[28]);

						//random cat unlock
						GameManager.UnlockRandomCat();
					}

					//steam
					if(SteamManager.Initialized){
						if(!SteamStatsManager.AchievementList[28].achievementAchieved){
							SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[28]);
						}
					}
				}
				
				
				
				//Cat Really Gets Meowing
				if(GameManager.saveData.statInts["TotalMeows"] >= 500){
					if(GameManager.saveData.statInts["A_MEOW_500"] == 0){
						GameManager.saveData.statInts["A_MEOW_500"] = 1;
						
						GameManager.CreateAchievementNotification(SteamStatsManager.AchievementList[29]);
					}

					if(SteamManager.Initialized){
						if(!SteamStatsManager.AchievementList[29].achievementAchieved){
							SteamStatsManager.UnlockAchievement(SteamStatsManager.AchievementList[29]);
						}
					}
				}
			}
		}


		
		//Cat Selector
		if(allowCatSelect){
			//allow the other hand to select, but while touching the cat you already choose
			if(!otherPaw.isSelectingCat && SteamVR_Controller.Input((int)trackedObj.index).GetPressDown(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad)){
				catSelectTimer = 3f;


				if(!isSelectingCat){
					//will allow user to scroll through the list of cat sprtes
					isSelectingCat = true;
					
					catThumb.gameObject.SetActive(true);
					catName.gameObject.SetActive(true);	
					
					catThumb.sprite = catSelectControl.catThumbSprites[catSelectControl.catSelectInd];
					catName.text = GameManager.FormatCatName(LevelManager.currCat.catName);
				}else{
					var catTouchpad = SteamVR_Controller.Input((int)trackedObj.index).GetAxis(Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);					


					//wrap around at either end of the array
					if(!(catTouchpad.x >= 0)){			//left
						// Wraps from the first cat to the last and from the last to the first.
						catSelectControl.catSelectInd = (catSelectControl.catSelectInd != 0)? catSelectControl.catSelectInd - 1 : catSelectControl.catList.catList.Length - 1;
					}else{								//right
						catSelectControl.catSelectInd = (catSelectControl.catSelectInd != catSelectControl.catList.catList.Length - 1)? catSelectControl.catSelectInd + 1 : 0;
					}


					LevelManager.currCat = catSelectControl.catList.catList[catSelectControl.catSelectInd];

					catThumb.sprite = catSelectControl.catThumbSprites[catSelectControl.catSelectInd];
					catName.text = GameManager.FormatCatName(LevelManager.currCat.catName);	


					//update paw AND otherpaw textures
					thisRend.material.mainTexture = LevelManager.currCat.pawTex;
					otherPaw.thisRend.material.mainTexture = LevelManager.currCat.pawTex;

				}
			}



			//count down
			if(catSelectTimer > 0){
				catSelectTimer -= Time.deltaTime;
			}else{
				catSelectTimer = 0;
				isSelectingCat = false;
				catThumb.gameObject.SetActive(false);
				catName.gameObject.SetActive(false);
			}

		}

	}

	/// <summary>
	/// Fades over fadeTime, then loads the scene; LevelManager is reset only when going to the main
	/// menu.
	/// </summary>
	public virtual IEnumerator FadeToMenu(string sceneToLoad){
		isFading = true;

		var fadeTimer = fadeTime;				

		fadeMaterial.SetFloat("_Transparency", 0f);
		fadeObject.SetActive(true);



		while(fadeTimer > 0){
			fadeTimer -= Time.deltaTime;

			// With fadeTime 1, transparency goes from -1 to 1 while fadeTimer goes from 1 to 0;
			// the shader appears to clamp it to the visible range.
			fadeMaterial.SetFloat("_Transparency", -2 * fadeTimer + 1);

			yield return null;
		}

		fadeMaterial.SetFloat("_Transparency", 1f);


		if(sceneToLoad == "VRMainMenu"){
			LevelManager.ResetAllVars();
		}

		Application.LoadLevel(sceneToLoad);
	}

	/// <summary>
	/// Paw rigidbodies follow the tracked controller velocity so collisions push objects with the
	/// hand's real motion.
	/// </summary>
	public virtual void FixedUpdate(){
		thisRB.velocity = thisVel;
		thisRB.angularVelocity = thisAngVel;
	}

	public virtual void OnCollisionEnter(Collision coll){
		if(coll.gameObject.layer == 11 || coll.gameObject.layer == 20){
			if(coll.rigidbody != null){

				if(coll.gameObject.layer == 11){
					coll.rigidbody.isKinematic = false;
				}
			}
		}

		//hit the floor, rumble like a boss
		if(coll.gameObject.layer == 29){
			SteamVR_Controller.Input((int)trackedObj.index).TriggerHapticPulse(2000, Valve.VR.EVRButtonId.k_EButton_SteamVR_Touchpad);
		}
	}




	public virtual void ReenableCollider(){
		thisCollider.enabled = true;
	}

}
