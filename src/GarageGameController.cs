/*
 * Shows the selectable cars in a row and animates choosing one. Awake creates every prefab under
 * carsTransform, spaced carsOffset apart along -x, dims all cars but the stored index and stops
 * their spinning, then shifts the row so the chosen car sits at x 0. MoveSelection and ConfirmCar
 * start coroutines that set the shared moving flag, and while it is set both methods ignore calls.
 * ConfirmCar's animation ends by saving the choice in GameVariables and loading the Preloader
 * scene.
 */
using UnityEngine;
using System.Collections;

public class GarageGameController : MonoBehaviour {

	public GameObject[] carPrefabs;
	public Transform carsTransform;
	
	public float carsOffset = 2.0f;
	public float transitionTime = 1.0f;
	public float dimAmount = 0.2f;
	
	GameObject[] carList;
	int currCarIndex;
		
	bool moving;
	
	public GameObject CurrentCar{		
		get { return carList[currCarIndex]; }		
	}
	
	void Awake(){
		// This must be a valid index into carPrefabs, because CurrentCar and the row offset both
		// use it.
		currCarIndex = GameVariables.selectedGarageIndex;
		
		carList = new GameObject[carPrefabs.Length];
		
		Vector3 currPos = Vector3.zero;
		for (int i = 0; i < carPrefabs.Length; i++) {
			GameObject newCar = Instantiate (carPrefabs [i]) as GameObject;
			carList [i] = newCar;
			newCar.transform.parent = carsTransform;
			newCar.transform.position = currPos;
			
			// Car i sits at x = -i * carsOffset, so with offset 2 the third car (i = 2) is at -4.
			currPos += carsOffset * Vector3.left;
			Spin spin = newCar.AddComponent<Spin> ();
			spin.rotateSpeed = new Vector3 (0, 30, 0);
			if (i != currCarIndex) {
				spin.enabled = false;
				foreach (Renderer r in newCar.GetComponentsInChildren<Renderer>()) {
					// Setting r.material gives each renderer its own material instance, so dimming
					// leaves the prefab's shared material unchanged.
					r.material.color = new Color (dimAmount, dimAmount, dimAmount);
				}				
			}
		}
		// Brings the selected car to x 0: index 2 with offset 2 shifts the row +4, moving that car
		// from -4 to 0.
		carsTransform.Translate (currCarIndex * carsOffset, 0, 0);
	}

	public void ConfirmCar(){
		if (moving) {
			return;
		}
		GameObject selected = carList [currCarIndex];
		// Unparented so that the forward drive moves only this car and not the row.
		selected.transform.parent = null;
		selected.GetComponent<Spin>().enabled = false;
		StartCoroutine (ConfirmCar(selected, transitionTime));	
	}
	
	IEnumerator ConfirmCar(GameObject selected, float duration){
		moving = true;		
		float fromAngle = selected.transform.eulerAngles.y;
		// Turns to 0 or 360, whichever is nearer, to face forward: 300 goes to 360 (60 degrees)
		// and 100 goes to 0.
		float toAngle = fromAngle > 180 ? 360 : 0;
		Vector3 tempRot = selected.transform.eulerAngles;
		
		float timer = duration;
		while (timer > 0) {
			// t rises from 0 toward 1 as timer runs down; the loop stops once timer reaches 0, so
			// the last frame can fall just short of 1.
			float t = 1 - timer / duration;
			tempRot.y = Mathf.SmoothStep (fromAngle, toAngle, t);
			selected.transform.eulerAngles = tempRot;
			timer -= Time.deltaTime;
			yield return null;
		}
		
		Vector3 tempPos = selected.transform.position;
		timer = duration;
		while (timer > 0) {
			float t = 1 - timer / duration;
			// z eases from 0 to 5, the cars having been placed at z 0.
			tempPos.z = Mathf.SmoothStep (0, 5, t);
			selected.transform.position = tempPos;
			timer -= Time.deltaTime;
			yield return null;
		}
		
		PrepareCarAndStartGame (selected);
	}
	
	void PrepareCarAndStartGame(GameObject selected){
		PlayerCarDetail selectedDetail = selected.GetComponent<PlayerCarDetail>();
		// Stored so that the next Awake reopens on this car.
		GameVariables.selectedGarageIndex = currCarIndex;
		GameVariables.selectedCarName = selectedDetail.carName;
		GameVariables.selectedCarPrefabName = selectedDetail.carPrefabName;
		
		PlayerProfile.Instance.SaveDown();
		Application.LoadLevel ("Preloader");		
	}

	public void MoveSelection(int sign){		//can specify left or right
		
		if (moving) {
			return;
		}
	
		// Only single steps inside the list are accepted, so +1 on the last car does nothing. The
		// new car starts spinning at once, and the old one stops at the end of the coroutine.
		if ((sign == 1 || sign == -1) && (currCarIndex + sign < carList.Length) && (currCarIndex + sign >= 0)) {
			currCarIndex += sign;
			carList[currCarIndex].GetComponent<Spin>().enabled = true;
			StartCoroutine (MoveCarsCoroutine (sign, transitionTime));
		}
	}
	
	IEnumerator MoveCarsCoroutine(int sign, float duration){
		moving = true;
		Vector3 tempPos = carsTransform.position;
		float fromX = carsTransform.position.x;
		// Each +1 step moves the row +carsOffset, cancelling the -x spacing so the next car slides
		// to where the previous one was.
		float toX = fromX + sign * carsOffset;
		
		Renderer[] selectedRenderers = carList[currCarIndex].GetComponentsInChildren<Renderer>();
		// currCarIndex has already moved, so subtracting sign gives the previous car.
		Renderer[] previousRenderers = carList[currCarIndex - sign].GetComponentsInChildren<Renderer>();
		
		float timer = duration;
		while (timer > 0) {			
			float t = 1 - timer / duration;
			tempPos.x = Mathf.SmoothStep (fromX, toX, t);
			carsTransform.position = tempPos;
			
			// Cross-fade: the new car brightens from dimAmount to 1 while the previous car darkens
			// from 1 to dimAmount.
			float selectedShade = Mathf.SmoothStep(dimAmount, 1.0f, t);
			Color selectedColor = new Color(selectedShade, selectedShade, selectedShade);
			foreach(Renderer r in selectedRenderers){
				r.material.color = selectedColor;
			}
			
			float previousShade = Mathf.SmoothStep(1.0f, dimAmount, t);
			Color previousColor = new Color(previousShade, previousShade, previousShade);
			foreach(Renderer r in previousRenderers){
				r.material.color = previousColor;
			}
			
			timer -= Time.deltaTime;			
			yield return null;
		}
		
		carList[currCarIndex - sign].GetComponent<Spin>().enabled = false;
		// Cleared only after the slide and fade finish, and new moves or confirms are accepted
		// from here on.
		moving = false;
	}
}
