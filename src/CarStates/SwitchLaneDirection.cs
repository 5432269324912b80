namespace CarStates {
	/// <summary>
	/// Lane switch input of the player: none or a direction.
	/// </summary>
	public enum SwitchLaneDirection {
		None,
		Left,
		Right
	}
}
