/*
 * Maps menu hits to actions: type 0 starts a normal game, 1 starts litterbox mode, 2 quits, as
 * does Escape. After the first start, startingGame makes later hits and calls do nothing while the
 * left paw fades into the generation scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



using UnityEngine.UI;



public class VRMainMenu : MonoBehaviour{

	[HideInInspector]
	public bool startingGame;

	public VRPaws leftPaw;

	public virtual void Update(){
		if(Input.GetKeyDown("escape")){
			QuitGame();
		}
	}

	public virtual void ObjectHit(int type){

		if(startingGame){
			return;
		}

		switch (type){
			case 0: StartGame(false); break;		//play game

			case 1: StartGame(true); break;			//litterbox

			case 2: QuitGame(); break;				//quit


			default: break;
		}
	}

	public virtual void StartGame(bool isLitterbox){
		if(startingGame){
			return;
		}

		LevelManager.doSetup = true;

		startingGame = true;

		LevelManager.isLitterbox = isLitterbox;

		StartCoroutine(leftPaw.FadeToMenu("ProceduralGeneration"));
	}

	public virtual void QuitGame(){
		Application.Quit();
	}
}
