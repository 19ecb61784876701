namespace Com.Google.Android.Gms.Common.Api
{
	using UnityEngine;

	/// <summary>
	/// Abstract translation of Android's com.google.android.gms.common.api.Result class.
	/// </summary>
	public interface Result
	{
		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <returns>The status.</returns>
		Status getStatus();
	}





	/// <summary>
	/// Abstract translation of Android's
	/// com.google.android.gms.common.api.ResultCallback interface.
	/// </summary>
	public interface ResultCallback<R> where R : Result
	{
		/// <summary>
		/// Callback to receive a Result.
		/// </summary>
		/// <param name="result">Result.</param>
		void onResult(R result);
	}
}
