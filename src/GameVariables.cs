/*
 * Static selections and counters that outlive scene loads; GameController reads and resets them.
 */
using UnityEngine;

public static class GameVariables {
	public static string selectedCarName;
	public static string selectedCarPrefabName;
	public static int selectedGarageIndex = 0;
	
	public static int carsDestroyed = 0;
}
