/*
 * Runs one enemy car. It starts 100 units behind on a random side, weaves between x -5 and 5 once
 * it is 50 units ahead of the Player-tagged object, and is slowed when it gets 80 ahead. Speed
 * changes go through a CarMovement component on the same object, and collisions either clear
 * Traffic cars or destroy the enemy.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour
{

    [SerializeField]
    bool isMovingLeft;
    [SerializeField]
    bool isMovingRight;
    [SerializeField]
    bool isStartMovingOnX;
    int startingPosition;
    public GameObject fire;

    // Use this for initialization
    void Start()
    {
        // The integer range is -5 to 4. The five values 0..4 pick the right side and the five
        // values -5..-1 pick the left, an even split.
        int r = Random.Range(-5, 5);
        if (r >= 0)
        {
            startingPosition = 5;
        }
        else
        {
            startingPosition = -5;

        }
        transform.position = new Vector3(startingPosition, transform.position.y, transform.position.z - 100);
        isStartMovingOnX = true;
    }
    public void speedup()
    {
      
        GetComponent<CarMovement>().speed = 115;

    }
    void Update()
    {
        if (GameManager.Instance.LevelFailPanel.activeSelf == true)
        {
            Destroy(gameObject);
            print("eeeeeeeeeeeee");
        }
        // Clearing isStartMovingOnX here means the weave coroutine starts only once.
        if (transform.position.z > GameObject.FindGameObjectWithTag("Player").transform.position.z + 50 && isStartMovingOnX == true)
        {
            isStartMovingOnX = false;
            StartCoroutine(car_X_movement());
            print(isMovingLeft + ", " + isMovingRight);
        }
        if (isMovingLeft == true)
        {
            // MoveTowards shifts x at 5 units per second and stops at the ±5 target without
            // overshooting.
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(-5, transform.position.y, transform.position.z), Time.deltaTime * 5);
        }
        else if (isMovingRight == true)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(5, transform.position.y, transform.position.z), Time.deltaTime * 5);
        }

        if (transform.position.z > GameObject.FindGameObjectWithTag("Player").transform.position.z + 80)
        {
            // Every frame the car is past 80 ahead, speed is set back to 65 and another speedup
            // call is queued for 2.5 s later, which sets 115.
            GetComponent<CarMovement>().speed = 65;
            Invoke("speedup", 2.5f);
            print("enewmy destroyed");

        }
    }
    void OnCollisionEnter(Collision obj)
    {
        // A Traffic car gets its Animator enabled and its collider disabled, then is removed 1 s
        // later. Any tag other than road destroys this enemy instead.
        if (obj.collider.tag == "Traffic")
        {
            obj.transform.GetComponent<Animator>().enabled = true;
            obj.transform.GetComponent<BoxCollider>().enabled = false;
            Destroy(obj.gameObject, 1);
        }
        else if (obj.collider.tag != "road")
        {
            Destroy(gameObject);
            print("sunda der tang kaye");
        }

    }
    IEnumerator car_X_movement()
    {
        while (true)
        {
            isMovingLeft = true;
            isMovingRight = false;
            print("Ohh Yeah");
            // Integer Random.Range excludes the top value, so each phase lasts 5 or 6 seconds.
            yield return new WaitForSeconds(Random.Range(5, 7));
            isMovingLeft = false;
            isMovingRight = true;
            print("Ohh noooo");
            yield return new WaitForSeconds(Random.Range(5, 7));
        }
    }

}
