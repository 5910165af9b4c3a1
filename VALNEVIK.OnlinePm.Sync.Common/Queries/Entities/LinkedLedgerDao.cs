/*
 * Row shape for a per-product linked-ledger count, with product id and name.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Queries.Entities
{
    public class LinkedLedgerDao
    {
        public int ProductId { get; set; }
        public int LinkedLedgerCount { get; set; }
        public string Product{ get; set; }
    }
}
