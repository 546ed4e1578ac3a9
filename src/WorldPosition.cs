/*
 * Copies the transform's world position into the public Position field every frame.
 */
using UnityEngine;

public class WorldPosition : MonoBehaviour
{
    public Vector3 Position;
    
    void Start()
    {
        
    }

    void Update()
    {
        Position = this.transform.position;
    }
}
