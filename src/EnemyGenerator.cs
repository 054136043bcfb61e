/*
 * Spawns a random enemy prefab from EnemyCars each time a countdown runs out; the countdown is
 * redrawn between MinTime and MaxTime after each spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyGenerator : MonoBehaviour
{
    public float MinTime;
    public float MaxTime;
    public float Timer = 10;

    public List<GameObject> EnemyCars;

    void Start()
    {
        Timer = Random.Range(MinTime, MaxTime);

    }

    void Update()
    {
        if (Timer > 0)
        {
            Timer -= Time.deltaTime;
        }
        else
        {
            Timer = Random.Range(MinTime, MaxTime);
            GeneratEnemy();
        }
    }

    public void GeneratEnemy()
    {
        GameObject g = Instantiate(EnemyCars[Random.Range(0, EnemyCars.Count)], transform.position, Quaternion.identity);
        // The spawn point is overridden to x 1, y 0, and 5 units behind the generator. EnemyCars
        // needs at least one entry.
        g.transform.position = new Vector3(1, 0, transform.position.z - 5);
    }
}
