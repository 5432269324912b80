using UnityEngine;

/// <summary>
/// Destroys its object once it falls behind the cleanup point of the ObstacleManager found on an
/// object named GameController.
/// </summary>
public class ObstacleCleanup : MonoBehaviour {

	ObstacleManager obstacleManager;
	
	// Use this for initialization
	void Start () {
		obstacleManager = GameObject.Find ("GameController").GetComponent<ObstacleManager>();
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.z < obstacleManager.cleanupTransform.position.z) {
			Destroy(gameObject);	
		}
	}
}
