/*
 * Mortgage request states. Unknown is 0, which is the default of an unset field.
 */
namespace DorraVex.Core.Data.Enums
{
	public enum MortgageStatus
	{
		Unknown,
		InProgress,
		WaitingClientSign,
		Filling,
		ClientSigned,
		NeedCorrect, 
		Approved
	}
}
