/*
 * Moves the object along its own forward axis at speed units per second and spins each wheel about
 * its local X by Wspeed degrees per frame. Once the level-fail panel shows, the whole root
 * hierarchy is destroyed.
 */
using UnityEngine;

public class CarMovement : MonoBehaviour
{
    public float speed;
    public Transform[] wheels;
    public bool istrain;
    [SerializeField]
    float Wspeed;
    void Start()
    {

    }
    void Update()
    {
        if (GameManager.Instance.LevelFailPanel.activeSelf == true)
        {
            Destroy(transform.root.gameObject);
            print("TYRRRR");
        }
        // With istrain set, trainMove and Move both run, so the object advances by twice speed
        // each second.
        if (istrain == true)
        {
            trainMove();
        }
        Move();
        foreach (Transform wheel in wheels)
        {
            wheel.Rotate(Wspeed, 0, 0);
        }
    }
    public void Move()
    {
        gameObject.transform.position += gameObject.transform.forward * speed * Time.deltaTime;
    }
    public void trainMove()
    {
        gameObject.transform.position += gameObject.transform.forward * speed * Time.deltaTime;
    }
}
