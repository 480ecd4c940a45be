/*
 * Moves a cloud sideways at Speed units per second and, once its world x passes MaxX, snaps it
 * back to MinX, so it loops endlessly across the map.
 */
using UnityEngine;

public class MapCloud : MonoBehaviour
{
    public int MinX;
    public GameObject Cloud;

    // Use this for initialization
    void Start()
    {
        CloudY = Cloud.transform.localPosition.y;
    }

    public float CloudY;

    public float Speed = 100;
    public int MaxX = 250;

    // Update is called once per frame
    void Update()
    {
        transform.Translate((Speed * Time.deltaTime), 0, 0);
        if (transform.position.x > MaxX)
        {
            transform.position = new Vector3(MinX, transform.position.y, transform.position.z);
        }
    }
}
