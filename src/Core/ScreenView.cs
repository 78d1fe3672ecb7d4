namespace Core
{
	/// <summary>
	/// Visibility state passed to HandleEvent.
	/// </summary>
	public enum ScreenView
	{
		/// <summary>
		/// Zero is the default value of the enum.
		/// </summary>
		Normal = 0,
		Covered = 1,
		Dimmed = 2,
	}
}
