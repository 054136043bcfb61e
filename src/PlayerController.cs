using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;
    // Set by a pickup; GameManager times them out.
    public bool isMagnet;
    public bool iSPower;

    void Awake()
    {
        Instance = this;
    }
}
