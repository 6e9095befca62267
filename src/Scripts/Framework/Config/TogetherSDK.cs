namespace Together
{
	/// <summary>
	/// Together SDK enumerations
	/// </summary>
	public enum TGPayingUser
	{
		/// <summary>
		/// Ordered by payment size. TGNonPayingUser is 0, the default value.
		/// </summary>
		TGNonPayingUser,
		TGSmallPaymentUser,
		TGMediumPaymentUser,
		TGLargePaymentUser,
	}
}
