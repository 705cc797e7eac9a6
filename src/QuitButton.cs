/*
 * Button handler that returns to the main menu through the SceneController lazy singleton.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {

	public void Quit() {
		LazySingletonBehaviour<SceneController>.Instance.LoadMainMenu();
	}

}
