/*
 * Numeric product identifiers; Init.GetProvisionedDatasetId embeds PracticeManagerOnline to filter
 * AF_OnlineProvisioning rows.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Constants
{
	public static class Products
	{
		public const int PracticeManagerOnline = 101;
	}
}
