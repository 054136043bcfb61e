/*
 * Spawns random prefabs ahead of the object it sits on, at most one per physics step, until the
 * furthest live spawn is far enough ahead. Start derives that look-ahead distance from the main
 * camera. FixedUpdate finds the furthest z in the list, and AddObject places the next prefab a
 * random gap beyond it on a side lane.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoinsGenerator : MonoBehaviour
{
    public GameObject[] availableObjects;
    public List<GameObject> objects;

    public float objectsMinDistance;
    public float objectsMaxDistance;
    public float objectsMinZ;
    public float objectsMaxZ;
    float screenWidthInPoints;
    public float objectsMinRotation = -45.0f;
    public float objectsMaxRotation = 45.0f;
    void AddObject(float lastObjectZ)
    {

        int randomIndex = Random.Range(0, availableObjects.Length);
        GameObject obj = Instantiate(availableObjects[randomIndex]);

        // The gap is drawn between objectsMinDistance and objectsMaxDistance. objectsMinZ and
        // objectsMaxZ bound the X position, not Z.
        float objectZ = lastObjectZ + Random.Range(objectsMinDistance, objectsMaxDistance);
        float randomX = Random.Range(objectsMinZ, objectsMaxZ);
        // X values inside (-1.5, 1.5) are pushed to ±3.5 by their sign, which keeps the middle
        // band clear. For example, 0.7 becomes 3.5 and -0.2 becomes -3.5.
        if (randomX > -1.5 && randomX < 0)
        {
            randomX = -3.5f;
        }
        else if (randomX < 1.5 && randomX >= 0)
        {
            randomX = 3.5f;
        }


        // The prefab keeps its own height. X is the side lane.
        obj.transform.position = new Vector3(randomX, obj.transform.position.y, objectZ);

        objects.Add(obj);
    }
    void GenerateObjectsIfRequired()
    {
        float playerZ = transform.position.z;
        float generateUntilZ = playerZ + screenWidthInPoints;
        float furthestObjectZ = 0.0f;
        foreach (GameObject obj in objects)
        {
            // Destroyed entries stay in the list and test false. With none alive, furthestObjectZ
            // stays 0 and placement restarts from z 0.
            if (obj)
            {
                float objectZ = obj.transform.position.z;
                furthestObjectZ = Mathf.Max(furthestObjectZ, objectZ);
            }
        }
        if (furthestObjectZ < generateUntilZ)
        {
            AddObject(furthestObjectZ);
        }
    }
    void Start()
    {
        // With orthographicSize 5 and aspect 2, the look-ahead is 5*5*2 = 50 units past the
        // spawner's z.
        float height = 5f * Camera.main.orthographicSize;
        screenWidthInPoints = height * Camera.main.aspect;
    }
    void FixedUpdate()
    {
        GenerateObjectsIfRequired();
    }
}
