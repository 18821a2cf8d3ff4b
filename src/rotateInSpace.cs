/*
 * Spins the object each frame by the per-axis rates, scaled by frame time into degrees per second.
 */
using UnityEngine;

public class rotateInSpace : MonoBehaviour
{
    public float rotateX;
    public float rotateY;
    public float rotateZ;


    // Update is called once per frame
    void Update()
    {
       Vector3 rotateValue = new Vector3(rotateX, rotateY, rotateZ);
       transform.Rotate(rotateValue * Time.deltaTime);
    }
}
