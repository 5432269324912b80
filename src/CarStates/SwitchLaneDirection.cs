namespace CarStates {
	/// <summary>
	/// Lane switch input of the player: none, a direction, or stop at the next lane.
	/// </summary>
	public enum SwitchLaneDirection {
		None,
		Left,
		Right,
		Stop
	}
}
