/*
 * Spawns obstacles, powerups, coins and checkpoints along the track, one z step at a time. Start
 * pre-fills from spawnStart up to spawnTransform, and Update then advances currSpawnZ to follow
 * spawnTransform in spawnUnit steps. Each spawner keeps its own skip counter, re-rolled between
 * its min and max after each spawn, so items appear at irregular gaps. Obstacles are added only
 * while the player's speed exceeds minSpeedCarSpawn, and every spawned object is parented to
 * trackTransform.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ObstacleManager : MonoBehaviour
{
    public Transform trackTransform;
    public Transform spawnTransform, cleanupTransform;

    public float 	 spawnStart = 10f,
    			     spawnUnit = 1f;

    public int 		 obstacleSpawnSkipMin = 2,
    				 obstacleSpawnSkipMax = 5;
    public float     carAccelRandomRange = 0.5f;

    public int coinSpawnSkipMin = 5;
    public int coinSpawnSkipMax = 10;
    public int coinStripMin = 2;
    public int coinStripMax = 5;
    public float coinsInAirProb = 0.25f;
    public float coinsInAirHeight = 0.75f;

    public int powerupSpawnSkipMin = 50;
    public int powerupSpawnSkipMax = 100;

    public GameObject[] obstaclePrefabs;
    public GameObject coinPrefab;
    public GameObject[] powerupPrefabs;
    public GameObject checkPointPrefab;

    public float minSpeedCarSpawn = 10f;

	float currSpawnZ;
	int   currObstacleSkip,
    	  currPowerupSkip,
          currCoinSkip,
          currCoinStrip;

    float currCoinStripY;

    int lastCoinPosX;
    float lastCheckPointZ;

    /// <summary>
    /// The distance over which checkpoints raise the top speed from initTopSpeed to maxTopSpeed;
    /// with (30 - 20) / 2 * 100 it is 500, and no checkpoints appear past it.
    /// </summary>
    float checkpointMaxDist;

    GameController gc;

    void Start()
    {
        gc = GameObject.FindWithTag("GameController").GetComponent<GameController>();
        currSpawnZ = spawnStart;
        currObstacleSkip = Random.Range(obstacleSpawnSkipMin, obstacleSpawnSkipMax + 1);
        currPowerupSkip = Random.Range(powerupSpawnSkipMin, powerupSpawnSkipMax + 1);
        currCoinSkip = Random.Range(coinSpawnSkipMin, coinSpawnSkipMax + 1);

        // The pre-fill steps by 1 whatever spawnUnit is, and it places no checkpoints and makes no
        // speed check.
        while (currSpawnZ < spawnTransform.position.z)
        {
            SpawnObstacle(currSpawnZ);
            SpawnPowerup(currSpawnZ);
            SpawnCoin(currSpawnZ);
            currSpawnZ += 1f;
        }

        checkpointMaxDist = (gc.maxTopSpeed - gc.initTopSpeed) / gc.checkpointTopSpeedAdded * gc.checkpointDist;
    }

    void Update()
    {
		if (spawnTransform.position.z - currSpawnZ >= spawnUnit) {
			float distToSpawn = spawnTransform.position.z - currSpawnZ;
			// The loop runs while any gap is left, so it can overshoot by up to one unit: a gap of
			// 2.5 with unit 1 takes three steps and ends 0.5 past spawnTransform.
			while(distToSpawn > 0) {

                if (gc.player.car.CurrentSpeed > minSpeedCarSpawn)
                {
                    SpawnObstacle(currSpawnZ);
                }
                SpawnPowerup(currSpawnZ);
                SpawnCoin(currSpawnZ);
				//only checkpoint in maximum distance
                SpawnCheckPoint(currSpawnZ);

				distToSpawn -= spawnUnit;
				currSpawnZ += spawnUnit;				
			}
		}
    }
    //main spawning methods
    void SpawnObstacle(float posZ)
	{
		if (currObstacleSkip > 0) {
			currObstacleSkip --;
		}
		else {
			int idx = Random.Range(0, obstaclePrefabs.Length);
            // The + 1 makes LaneMax itself a possible lane.
            int posX = Random.Range(GameConstants.LaneMin, GameConstants.LaneMax + 1);
            
			GameObject obstacle = Instantiate(obstaclePrefabs[idx],
                            new Vector3(posX, 0f, posZ), Quaternion.identity) as GameObject;
            obstacle.transform.parent = trackTransform;

			//give the obstacles random accelleration
			Car obstacleCar = obstacle.GetComponent<Car>();
			// Scales acceleration by a factor drawn from [1 - r/2, 1 + r/2], which for r = 0.5 is
			// 0.75 to 1.25.
			obstacleCar.acceleration *= 1f + Random.value * carAccelRandomRange - carAccelRandomRange / 2;
			obstacleCar.initSpeed = obstacleCar.topSpeed;

			currObstacleSkip = Random.Range(obstacleSpawnSkipMin, obstacleSpawnSkipMax + 1);
		}
	}

    void SpawnPowerup(float posZ)
    {
        if (currPowerupSkip > 0)
        {
            currPowerupSkip--;
        }
        else
        {
            int idx = Random.Range(0, powerupPrefabs.Length);
            int posX = Random.Range(GameConstants.LaneMin, GameConstants.LaneMax + 1);
			
            GameObject powerup = Instantiate(powerupPrefabs[idx],
                new Vector3(posX, 0f, posZ), Quaternion.identity) as GameObject;
            powerup.transform.parent = trackTransform;

            currPowerupSkip = Random.Range(powerupSpawnSkipMin, powerupSpawnSkipMax + 1);
        }
    }

    void SpawnCoin(float posZ)
    {
        // The else branch places a strip's first coin and sets its length N, and this branch adds
        // N - 1 more in the same lane and at the same height. The skip countdown begins after the
        // strip.
        if (currCoinStrip > 1)
        {
            GameObject coin = Instantiate(coinPrefab,
                new Vector3(lastCoinPosX, currCoinStripY, posZ), Quaternion.identity) as GameObject;
            coin.transform.parent = trackTransform;
            // The shadow is kept just above the ground under the coin, even when the coin is in
            // the air.
            coin.transform.FindChild("ShadowQuad").transform.position = new Vector3(lastCoinPosX, 0.01f, posZ);
            currCoinStrip--;
        }
        else if (currCoinSkip > 0)
        {
            currCoinSkip--;
        }
        else
        {
            // With probability coinsInAirProb the strip floats at coinsInAirHeight, and otherwise
            // it lies on the ground.
            currCoinStripY = Random.value > coinsInAirProb ? 0 : coinsInAirHeight;
            lastCoinPosX = Random.Range(GameConstants.LaneMin, GameConstants.LaneMax + 1);

            GameObject coin = Instantiate(coinPrefab,
                            new Vector3(lastCoinPosX, currCoinStripY, posZ), Quaternion.identity) as GameObject;
            coin.transform.parent = trackTransform;
            coin.transform.FindChild("ShadowQuad").transform.position = new Vector3(lastCoinPosX, 0.01f, posZ);

            currCoinStrip = Random.Range(coinStripMin, coinStripMax + 1);
            currCoinSkip = Random.Range(coinSpawnSkipMin, coinSpawnSkipMax + 1);
        }
    }

    void SpawnCheckPoint(float posZ)
    {
        // lastCheckPointZ advances by exactly checkpointDist rather than jumping to posZ, so with
        // spacing 100 the checkpoints land at about 100, 200 and so on, until checkpointMaxDist is
        // passed.
        if (posZ <= checkpointMaxDist && posZ - lastCheckPointZ >= gc.checkpointDist)
        {
            GameObject checkpoint = Instantiate(checkPointPrefab, new Vector3(0, 0, posZ), Quaternion.identity) as GameObject;
            checkpoint.transform.parent = trackTransform;

            lastCheckPointZ += gc.checkpointDist;
        }
    }
}
