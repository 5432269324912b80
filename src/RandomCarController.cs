/*
 * Makes an AI car change lanes at random intervals. After each switch it draws a new wait between
 * switchLaneIntervalMin and switchLaneIntervalMax, which is 5 to 15 seconds with the defaults.
 */
using UnityEngine;


/// <summary>
/// Class for a random enemy car movement
/// </summary>
public class RandomCarController : MonoBehaviour
{
    float switchLaneTimer;
    Car car;

    public float switchLaneIntervalMin = 5.0f;
    public float switchLaneIntervalMax = 15.0f;

    #region Unity lifecycle functions

    /// <summary>
    /// Setup reference variable and initial states
    /// </summary>
    void Start()
    {
        car = gameObject.GetComponent<Car>();
        switchLaneTimer = Random.Range(switchLaneIntervalMin, switchLaneIntervalMax);
    }

    /// <summary>
    /// Simulate car lane switching
    /// </summary>
    void Update()
    {
        switchLaneTimer -= Time.deltaTime;
        // The timer can run below zero while the car is busy, and the switch then happens on the
        // first frame the car is back in its idle state.
        if (switchLaneTimer < 0.0f && car.currState == car.idleState)
        {
            // In an edge lane the only possible move is inward. In any other lane, left and right
            // are equally likely.
            if (car.currLane == GameConstants.LaneMax)
            {
                car.SwitchToState(car.switchLeftState);
            }
            else if (car.currLane == GameConstants.LaneMin)
            {
                car.SwitchToState(car.switchRightState);
            }
            else if (Random.value > 0.5f)
            {
                car.SwitchToState(car.switchRightState);
            }
            else
            {
                car.SwitchToState(car.switchLeftState);
            }

            switchLaneTimer = Random.Range(switchLaneIntervalMin, switchLaneIntervalMax);
        }
    }

    #endregion
}
