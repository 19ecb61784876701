/*
 * Integer enums for analytics event parameters. In each enum, zero is Undefined, which is also the
 * default value of an unset field.
 */
namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType : int
	{
		Undefined = 0,
		Source = 1,
		Sink = 2,
	}

	public enum GAErrorSeverity : int
	{
		Undefined = 0,
		Debug = 1,
		Info = 2,
		Warning = 3,
		Error = 4,
		Critical = 5,
	}

	public enum GAProgressionStatus : int
	{
		Undefined = 0,
		Start = 1,
		Complete = 2,
		Fail = 3,
	}

	public enum GAGender : int
	{
		Undefined = 0,
		male = 1,
		female = 2,
	}
}
