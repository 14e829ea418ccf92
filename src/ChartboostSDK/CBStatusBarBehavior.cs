namespace ChartboostSDK {
	/// <summary>
	/// Defines the Status Bar visibility behavior when a Chartboost view is shown.
	/// </summary>
	public enum CBStatusBarBehavior {
		/// <summary>
		/// Ignore all status bar visibility changes caused by Chartboost view presentations
		/// (Android only)
		/// </summary>
		Ignore,
		
		/// <summary>
		/// Respect the Status Bar visibility request only when the user clicks on a native button
		/// (More GIFs) on the Chartboost view. Ignore it in all other cases.
		/// (Android only)
		/// </summary>
		RespectButtons,
		
		/// <summary>
		/// Fully respect the Status Bar behavior in all state changes of Chartboost views.
		/// </summary>
		Respect
	}
}
