using UnityEngine;

/// <summary>
/// Drives the player forward each frame, as CarMovement.Move does for cars.
/// </summary>
public class fidgetcontrollers : MonoBehaviour
{
    public float forwardSpeed;

    void Update()
    {
        gameObject.transform.position += gameObject.transform.forward * forwardSpeed * Time.deltaTime;
    }
}
