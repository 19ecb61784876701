// Stand-in for the PlayFab SDK's PlayFab.PlayFabError and PlayFab.PlayFabErrorCode (game backend
// SDK): the error a call hands to its error callback. Stand-in, not the vendor's code.
using System.Text;

namespace PlayFab
{
	/// <summary>The error codes the game checks, plus those this stand-in raises itself.</summary>
	public enum PlayFabErrorCode
	{
		Unknown,
		NotAuthenticated,
		InvalidParams,
		AccountNotFound,
		AccountNotLinked,
		LinkedAccountAlreadyClaimed,
		ServiceUnavailable,
		FacebookAPIError,
		LeaderboardVersionNotAvailable,
		UserisNotValid,
		InvalidReceipt,
		ReceiptAlreadyUsed
	}

	public class PlayFabError
	{
		public PlayFabErrorCode Error;
		public string ErrorMessage;
		public object CustomData;

		/// <summary>One line naming the code and the message.</summary>
		public string GenerateErrorReport()
		{
			StringBuilder report = new StringBuilder();
			report.Append("PlayFab error ").Append(Error);
			if (!string.IsNullOrEmpty(ErrorMessage))
			{
				report.Append(": ").Append(ErrorMessage);
			}
			return report.ToString();
		}
	}
}
