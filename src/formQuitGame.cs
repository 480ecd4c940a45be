using UnityEngine;

public class formQuitGame : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void QuitGame() {
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit ();
	}


	public void CloseQuitGame() {
		Utils.CloseDialog (gameObject);
	}

	void OnDestroy() {
		print ("Script was destroyed");
	}

}
