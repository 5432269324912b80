/*
 * Keeps a fixed number of track pieces laid end to end along +z. Start spawns groundsNum pieces
 * from initPosZ. Update destroys the front piece once its far end is behind cleanupTransform and
 * adds one at the back, so the list length stays constant. InstantiateNextGround repeats one
 * prefab for a random section length and then switches to a different prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GroundManager : MonoBehaviour
{
    public int groundsNum = 5;

    public Transform trackTransform;
    public Transform cleanupTransform;

    public float initPosZ;

    public int sectionMin = 5,
               sectionMax = 10;

    public GameObject[] groundPrefabs;

    LinkedList<Ground> groundList;
    /// <summary>
    /// The z where the next piece starts, advanced by each piece's groundLength.
    /// </summary>
    Vector3 currSpawn = Vector3.zero;

    int currSectionCount = 0;
    int currPrefabIdx = -1;

    void Start()
    {
        currSpawn = new Vector3(0, 0, initPosZ);
        groundList = new LinkedList<Ground>();
        for (int i = 0; i < groundsNum; i++)
        {
            InstantiateNextGround();
        }
    }

    void Update()
    {
        Ground firstGround = groundList.First.Value;
        // At most one piece is recycled per frame.
        if (firstGround.transform.position.z + firstGround.groundLength < cleanupTransform.position.z)
        {
            Destroy(firstGround.gameObject);
            groundList.RemoveFirst();
            InstantiateNextGround();
        }
    }

    void InstantiateNextGround()
    {
        // A new section of N spawns once and then counts down through N-1 further calls, giving N
        // pieces; N = 3 gives three of the same prefab.
        if (currSectionCount > 1)
        {
            currSectionCount--;
        }
        else
        {
            int nextIdx = Random.Range(0, groundPrefabs.Length);
            // A repeat is pushed to the next index, so with 4 prefabs a roll of 3 after 3 becomes
            // 0; with only one prefab it wraps back to the same one.
            if (nextIdx == currPrefabIdx)
            {
                nextIdx = (nextIdx + 1) % groundPrefabs.Length;
            }
            currPrefabIdx = nextIdx;
            // The integer Random.Range excludes its maximum, hence the + 1.
            currSectionCount = Random.Range(sectionMin, sectionMax + 1);
        }

        Ground nextGround = (Instantiate(groundPrefabs[currPrefabIdx]) as GameObject).GetComponent<Ground>();
        nextGround.transform.parent = trackTransform;
        nextGround.transform.position = currSpawn;
        currSpawn.z += nextGround.groundLength;
        groundList.AddLast(nextGround);


    }
}
