/*
 * Spins the object about the world vertical axis at speed degrees per second and bobs it within
 * half of animationHeight of initialY, which is ±0.25 by default.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
    float initialY;
    float heightPingPong;
    public float animationHeight = 0.5f;
    public float speed = 360.0f;
    
    void Start()
    {
        initialY = transform.position.y;
    }
    
    void Update()
    {
        transform.RotateAround(transform.position, Vector3.up, speed * Time.deltaTime);
        
        heightPingPong = Mathf.PingPong(Time.time, animationHeight);
        
        Vector3 position = transform.position;
        position.y = initialY + heightPingPong - animationHeight / 2.0f;
        transform.position = position;
    }
}
