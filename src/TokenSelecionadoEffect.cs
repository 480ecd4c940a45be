/*
 * Pulses a tk2d sprite's scale between 1 and 1.1 at one unit per second, so each grow or shrink
 * takes about 0.1 second.
 */
using UnityEngine;

public class TokenSelecionadoEffect : MonoBehaviour {
    private bool Aumenta;

    private float scale;

    private tk2dSprite sprite;

    // Use this for initialization
    private void Start() {
        sprite = gameObject.GetComponent<tk2dSprite>();
        // Starts from the sprite's current x scale. Because Aumenta starts false, a value above
        // 1.1 first shrinks, and a value below 1 snaps to 1 on the first frame.
        scale = sprite.scale.x;
    }

    // Update is called once per frame
    private void Update() {
        if (Aumenta) {
            scale += Time.deltaTime;
            if (scale > 1.1f) {
                scale = 1.1f;
                Aumenta = false;
            }
            sprite.scale = new Vector3(scale, scale, scale);
        }
        else {
            scale -= Time.deltaTime;
            if (scale < 1) {
                scale = 1;
                Aumenta = true;
            }
            sprite.scale = new Vector3(scale, scale, scale);
        }
    }
}
