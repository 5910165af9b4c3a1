namespace VALNEVIK.Common.Security
{
	/// <summary>
	/// ICollaborationServiceWrapper
	/// </summary>
	public interface ICollabService
	{
		/// <summary>
		/// The validate practice tokens.
		/// </summary>
		/// <param name="adminToken">
		/// The admin token.
		/// </param>
		/// <param name="employeeToken">
		/// The employee token.
		/// </param>
		/// <param name="practiceCode">
		/// The practice code.
		/// </param>
		/// <param name="practiceName">
		/// The practice name.
		/// </param>
		/// <returns>
		/// The result is a <see cref="bool"/>
		/// </returns>
		bool ValidatePracticeTokens(string adminToken, string employeeToken, string practiceCode, string practiceName);
	}
}
