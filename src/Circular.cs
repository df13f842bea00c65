/*
 * Spins its object about the z axis at 500 degrees per second.
 */
using UnityEngine;

public class Circular : MonoBehaviour
{
    private void FixedUpdate()
    {
        this.transform.Rotate(Vector3.forward * Time.deltaTime * 500);
    }
}
