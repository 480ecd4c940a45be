/*
 * Fades a logo in and out while the "mainmenu" scene loads with activation held, and activates
 * that scene once the fade-out has finished and loading has started.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Splash : MonoBehaviour {

	public SpriteRenderer Logo;
	private AsyncOperation async;
	public bool PodeSair;
	
	// Use this for initialization
	void Start () {
		PodeSair=false;
		Logo.color=new Color(1,1,1,0);
		Logo.DOColor(new Color(1,1,1,1),1f).SetDelay(0.5f);
		// Both delays count from Start: the fade-in runs from 0.5 to 1.5 seconds and this fade-out
		// from 4 to 5 seconds.
		Logo.DOColor(new Color(1,1,1,0),1f).SetDelay(4).OnComplete(()=>{PodeSair=true;});
		
		StartCoroutine(LoadMainMenu());
	}
	
	// Update is called once per frame
	void Update () {
		if(PodeSair && async!=null){
			// Cleared so activation is requested only once.
			PodeSair=false;
			async.allowSceneActivation = true;
		}
	}
	
	IEnumerator LoadMainMenu() {
		yield return new WaitForSeconds(0.3f);
		async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("mainmenu");
		async.allowSceneActivation = false;
		
		yield return async;
	}
}
