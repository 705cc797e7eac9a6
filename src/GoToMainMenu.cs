/*
 * Button handler that loads the main menu through the SceneController lazy singleton.
 */
using UnityEngine;

public class GoToMainMenu : MonoBehaviour {

	public void Go() {
		LazySingletonBehaviour<SceneController>.Instance.LoadMainMenu();
	}

}
