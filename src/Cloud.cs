/*
 * Moves a cloud rightward at Speed units per second and wraps it back to LeftX once its x passes
 * RightX, keeping its y and z.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
    public int LeftX;
    public tk2dSprite sprite;
    public float Speed = 100;
    public int RightX;

    // Use this for initialization
    private void Start() {
        sprite = gameObject.GetComponent<tk2dSprite>();
    }

    // Update is called once per frame
    private void Update() {
        transform.Translate(new Vector3(Speed * Time.deltaTime, 0, 0));
        if (transform.position.x > RightX) transform.position = new Vector3(LeftX, transform.position.y, transform.position.z);
    }
}
