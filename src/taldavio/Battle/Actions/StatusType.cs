namespace taldavio.Battle.Actions
{
	/// <summary>
	/// Status codes read by the CPU controllers.
	/// </summary>
	public static class StatusType
	{
		/// <summary>
		/// A player's unit partnered up is played by the AI while the status lasts; val2 holds the
		/// id of the partner's target.
		/// </summary>
		public const int PartnerUp = 103;
	}
}
