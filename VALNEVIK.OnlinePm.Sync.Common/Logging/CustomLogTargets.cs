/*
 * Names custom log targets; LogCentral is the only one defined.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
	public static class CustomLogTargets
	{
		public const string LogCentral = "LogCentral";
	}
}
