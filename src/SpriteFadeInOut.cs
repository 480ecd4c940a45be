/*
 * Fades the alpha of a tk2dSprite or SpriteRenderer on the same object between zero and the alpha
 * it had at Awake. FadeIn and FadeOut set the starting alpha and reset the timer. Update then
 * interpolates over FadeTime while keeping Main.main's UI blocked, and at the end fires the
 * optional one-shot callback. A finished fade-out also deactivates the object. Enabled instances
 * sit in a static list so FadeOutAll can start a fade-out on each of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpriteFadeInOut : MonoBehaviour {

    public tk2dSprite _sprite;
    public SpriteRenderer _spriteNative;
    public float FadeTime=1;
    /// <summary>
    /// Holds only enabled instances, through OnEnable and OnDisable.
    /// </summary>
    public static List<SpriteFadeInOut> SpriteListFadeInOut=new List<SpriteFadeInOut>();
    
    /// <summary>
    /// Target alpha for a full fade-in, captured in Awake from the component's authored alpha.
    /// </summary>
    public float MaxAlpha=0;
    
    private int status; // 0 = nothing, 1 = fade in , 2 = fade out
    
    private float FadeTickCount;

    void Awake() {
        _sprite = gameObject.GetComponent<tk2dSprite>();
        _spriteNative = gameObject.GetComponent<SpriteRenderer>();
        
        // tk2dSprite is preferred when both components are present; the object starts fully
        // transparent until a fade begins.
        if(_sprite){
        	MaxAlpha=_sprite.color.a;
            _sprite.color=new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b,0);
        }else{
        	MaxAlpha=_spriteNative.color.a;
            _spriteNative.color=new Color(_spriteNative.color.r,_spriteNative.color.g,_spriteNative.color.b,0);
        }

    }


    // Use this for initialization
    void Start () {
    }

    void OnEnable() {
        SpriteListFadeInOut.Add(this);
    }
    void OnDisable() {
        SpriteListFadeInOut.Remove(this);
    }


    // Update is called once per frame
    void Update () {
        
        if(status!=0) {
            
            if(Main.main){
                // Renewed every frame while fading and cleared to 0 when the fade ends.
                Main.main.SetBlockedUITickCount(1);
            }
            
            FadeTickCount+=Time.deltaTime;
            
            // Clamping makes the last frame land on exactly MaxAlpha or 0, which a check for an
            // alpha of 0 relies on. Example: FadeTime 1, MaxAlpha 0.8, 0.5 seconds in gives 0.4 in
            // either direction.
            if(FadeTickCount>FadeTime) {
                FadeTickCount=FadeTime;
            }
            if(status==1){
                if(_sprite){
                    _sprite.color=new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b,Mathf.Lerp(0,MaxAlpha,FadeTickCount/FadeTime));
                }
                if(_spriteNative){
                    _spriteNative.color=new Color(_spriteNative.color.r,_spriteNative.color.g,_spriteNative.color.b,Mathf.Lerp(0,MaxAlpha,FadeTickCount/FadeTime));
                }
                if(FadeTickCount>=FadeTime){
                    status=0;
                    if(Main.main){
                        Main.main.BlockedUITickCount=0;
                    }
                    
                    // Cleared before the call, so a callback that registers a new OnFadeIn through
                    // FadeIn(Action) keeps it.
                    if(OnFadeIn!=null) {
                            Action fadedIn=OnFadeIn;
                            OnFadeIn=null;
                            fadedIn();
                    }
                    
                    
                }
            }
            
            if(status==2){
                if(_sprite){
                     _sprite.color=new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b,Mathf.Lerp(MaxAlpha,0,FadeTickCount/FadeTime));
                }
                if(_spriteNative){
                     _spriteNative.color=new Color(_spriteNative.color.r,_spriteNative.color.g,_spriteNative.color.b,Mathf.Lerp(MaxAlpha,0,FadeTickCount/FadeTime));
                }
                if(FadeTickCount>=FadeTime){
                    status=0;
                    if(Main.main){
                        Main.main.BlockedUITickCount=0;
                    }
                     
                    if(OnFadeOut!=null) {
                            Action fadedOut=OnFadeOut;
                            OnFadeOut=null;
                            fadedOut();
                    }
                    
                   	// The callback runs before deactivation, and a fade that it starts keeps the object
                   	// active. Disabling removes this instance from SpriteListFadeInOut.
                   	if(status==0)
                   		gameObject.SetActive(false);
                }
            }
            
        }
        
        
        
    }
    
    /// <summary>
    /// Leaves OnFadeIn as it is, so a callback registered earlier and not yet fired still runs when
    /// this fade-in completes.
    /// </summary>
    public void FadeIn() {
        gameObject.SetActive(true);
       	// Restarting from alpha 0 makes a fade-in that interrupts a fade-out jump to transparent
       	// instead of reversing from the current alpha.
       	if(_sprite){
        	_sprite.color=new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b,0);
       	}
       	if(_spriteNative){
        	_spriteNative.color=new Color(_spriteNative.color.r,_spriteNative.color.g,_spriteNative.color.b,0);
       	}
        FadeTickCount=0;
        status=1;
    }
    
    public void FadeOut() {
        gameObject.SetActive(true);
       	if(_sprite){
        	_sprite.color=new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b,MaxAlpha);
       	}
       	if(_spriteNative){
        	_spriteNative.color=new Color(_spriteNative.color.r,_spriteNative.color.g,_spriteNative.color.b,MaxAlpha);
       	}
        FadeTickCount=0;
        status=2;
    }
   
   public static void FadeOutAll() {
   		foreach(SpriteFadeInOut fade in SpriteListFadeInOut) {
   			fade.FadeOut();
   		}
    }
   
    Action OnFadeIn;
    Action OnFadeOut;
    /// <summary>
    /// Only one callback is held per direction. A new one replaces any still pending, and it stays
    /// pending until a fade in that direction completes, even if a FadeOut interrupts this fade.
    /// </summary>
    public void FadeIn(Action exitNow) {
        OnFadeIn=exitNow;
        FadeIn();
    }
    
    public void FadeOut(Action exitNow) {
        OnFadeOut=exitNow;
        FadeOut();
    }
}
