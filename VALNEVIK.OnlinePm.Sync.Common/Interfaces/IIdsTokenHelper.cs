/*
 * Returns an IDS token as a string on each GetIdsToken call.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
	public interface IIdsTokenHelper
	{
		string GetIdsToken();
	}
}
