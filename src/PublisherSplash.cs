/*
 * Plays up to three splash images loaded from StreamingAssets, separated by fades of the Black
 * overlay, while the "splash" scene loads with activation held. Start launches the three loaders
 * and fades the overlay out; the first loader shows its image and begins the scene load. Update
 * advances once more than two seconds have passed since the last switch and the overlay is fully
 * clear. After the last image, it fades the overlay in and lets the loaded scene activate.
 */
using UnityEngine;
using System.Collections;

public class PublisherSplash : MonoBehaviour {

	public SpriteFadeInOut Black;
	public bool LoadingMain=true;
	public Sprite Splash1;
	private string Splash1File;
	public Sprite Splash2;
	public bool PodeSair;
	
	private string Splash2File;
	public Sprite Splash3;
	private string Splash3File;
	public int SplashNow=1;
	
	private AsyncOperation async;
	public SpriteRenderer SplashSprites;
	private float Delay;
	private bool Completed;
	
	// Use this for initialization
	void Start () {
		
		Splash1File=Application.streamingAssetsPath+"/splash1.jpg";
		Splash2File=Application.streamingAssetsPath+"/splash2.jpg";
		Splash3File=Application.streamingAssetsPath+"/splash3.jpg";
		
		
		StartCoroutine("LoadSplash1");
		StartCoroutine("LoadSplash2");
		StartCoroutine("LoadSplash3");
		
		Black.gameObject.SetActive(true);
		Black.FadeOut();
		
		LoadingMain=false;
	}
	
	IEnumerator LoadSplash1() {
		
	    // Paths with a URL scheme are fetched through WWW; plain paths are read from disk. If the
	    // file is missing or WWW yields no texture, Splash1 keeps its inspector value, which is
	    // still assigned to the renderer below.
	    if (Splash1File.Contains("://")){
	        var www = new WWW(Splash1File);
	        yield return www;
			if(www.texture){
		        Splash1= Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f), 1);
			}
	    }else{
	    	    	
			// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
			var _tex = new Texture2D(2, 2);
			if(System.IO.File.Exists(Splash1File)){
				
				_tex.LoadImage(System.IO.File.ReadAllBytes(Splash1File)); // Load the imported file
				
		        Splash1= Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f,0.5f), 1);
			}
				
		}
		
		
		SplashSprites.sprite=Splash1;
		
		// The scene load starts only after the first image is in place, so GoToMenu depends on
		// this coroutine having run to assign async.
		StartCoroutine(LoadSplash());
	}
	
	IEnumerator LoadSplash2() {
		
	    if (Splash2File.Contains("://")){
	        var www = new WWW(Splash2File);
	        yield return www;
			if(www.texture){
		        Splash2= Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f), 1);
			}
	    }else{
	    	    	
			var _tex = new Texture2D(2, 2);
			if(System.IO.File.Exists(Splash2File)){
				
				_tex.LoadImage(System.IO.File.ReadAllBytes(Splash2File)); // Load the imported file
				
		        Splash2= Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f,0.5f), 1);
			}
				
		}

	}
	
	IEnumerator LoadSplash3() {
		
	    if (Splash3File.Contains("://")){
	        var www = new WWW(Splash3File);
	        yield return www;
			if(www.texture){
		        Splash3= Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f,0.5f), 1);
			}
	    }else{
	    	    	
			var _tex = new Texture2D(2, 2);
			if(System.IO.File.Exists(Splash3File)){
				
				_tex.LoadImage(System.IO.File.ReadAllBytes(Splash3File)); // Load the imported file
				
		        Splash3= Sprite.Create(_tex, new Rect(0, 0, _tex.width, _tex.height), new Vector2(0.5f,0.5f), 1);
			}
				
		}

	}
	
	// Update is called once per frame
	void Update () {
		
		Delay+=Time.deltaTime;
		if(Delay>2 && !Completed){
			// The overlay reaches exactly zero alpha only when its fade-out finishes, so no switch
			// starts mid-fade.
			if(Black._spriteNative.color.a==0){
				
				Delay=0;
			    
				SplashNow++;
				// A null image ends the sequence at that point: if Splash2 is null when SplashNow
				// reaches 2, the else branch runs and Splash3 is never shown.
				if(SplashNow==2 && Splash2!=null){
					Black.FadeIn(ShowSplash2);
				}else if(SplashNow==3 && Splash3!=null){
					Black.FadeIn(ShowSplash3);
				}else {
					
					if(!LoadingMain){
						// Completed stops later frames from starting another fade.
						Completed=true;
						Black.FadeIn(GoToMenu);
					}else{
						Delay=3.5f;
					}
				}
			}
		}
	}
	
	void ShowSplash3(){
		SplashSprites.sprite=Splash3;
		Black.FadeOut();
	}
	
	void ShowSplash2(){
		SplashSprites.sprite=Splash2;
		Black.FadeOut();
	}
	
	public void GoToMenu(){
		async.allowSceneActivation = true;
	}
	
	 IEnumerator LoadSplash() {
		async = Application.LoadLevelAsync("splash");
		async.allowSceneActivation = false;
		
		// With activation held, this yield does not finish until GoToMenu allows activation, so
		// PodeSair is set only then.
		yield return async;
		 
		PodeSair=true;
	}
}
