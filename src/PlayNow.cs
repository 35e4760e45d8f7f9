/*
 * Loads the scene named Forest whenever the assigned button is clicked, registering the listener
 * once in Start.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class PlayNow : MonoBehaviour {

	public Button ButtonPlay;

    // Use this for initialization
    void Start () {
		ButtonPlay.onClick.AddListener(() => RetryGame());

	}

	void RetryGame() {
		
		SceneManager.LoadScene("Forest");
	}

}
