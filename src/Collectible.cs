/*
 * When a Player-tagged collider enters, runs the subclass's OnCollect and then destroys this
 * object.
 */
using UnityEngine;

public abstract class Collectible : MonoBehaviour {
	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
			OnCollect(other.gameObject);
			Object.Destroy(this.gameObject);
		}
	}

	public abstract void OnCollect(GameObject other);
}
