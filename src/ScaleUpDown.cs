/*
 * Pulses an object's scale between MinValue and MaxValue at Speed units per second. It writes to a
 * tk2dSprite's scale when one is attached and to the transform otherwise.
 */
using UnityEngine;

public class ScaleUpDown : MonoBehaviour {

	public float MinValue=0.9f;
	public float MaxValue=1f;
	public bool Active=true;	
	private int UpDown;
	public bool PadraoMin=false;
	public float Speed=1;
	
    public tk2dSprite sprite;
    
    public Vector3 Scale;
    
    void Awake() {
        sprite = gameObject.GetComponent<tk2dSprite>();
        if(sprite!=null){
            Scale=sprite.scale;
        }else{
        	Scale=transform.localScale;
        }
    }

    // Update is called once per frame
    void Update () {

		// When inactive, Scale is reset to the chosen bound every frame before the step below
		// runs, so the object stays within one frame's step of that bound.
		if(!Active){
			if(PadraoMin){
				Scale=new Vector3(MinValue,MinValue,MinValue);
			}else{
				Scale=new Vector3(MaxValue,MaxValue,MaxValue);
			}
		} 
		
		// Only x is tested against the bounds, and each component moves by the same amount; at
		// Speed 1, a pass from 0.9 to 1 takes 0.1 seconds.
		if(UpDown==0){
			Scale=new Vector3(Scale.x+Time.deltaTime*Speed,Scale.y+Time.deltaTime*Speed,Scale.z+Time.deltaTime*Speed);
			if(Scale.x>MaxValue){
				Scale=new Vector3(MaxValue,MaxValue,MaxValue);
				UpDown=1;
			}
		}else{
			Scale=new Vector3(Scale.x-Time.deltaTime*Speed,Scale.y-Time.deltaTime*Speed,Scale.z-Time.deltaTime*Speed);
			if(Scale.x<MinValue){
				Scale=new Vector3(MinValue,MinValue,MinValue);
				UpDown=0;
			}
		}
		
		if(sprite!=null){
        	sprite.scale=Scale;
        }else{
        	transform.localScale=Scale;
        }
    }
}
