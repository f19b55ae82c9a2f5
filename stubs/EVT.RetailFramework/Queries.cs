// Stand-in for the maker's EVT.RetailFramework: the entities' queries over the store.
using System.Collections;
using System.Data;
using System.Linq;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;

namespace EVT.RetailFramework.Entities
{
    public interface IPurchaseOrderQuery
    {
        DataSet QueryOpenPurchaseOrders(string[] columns);
    }

    public interface IPurchaseOrderLineQuery
    {
        PurchaseOrderLine QueryPurchaseOrderLineFromItemId(BusinessId purchaseOrderId, BusinessId itemId);
        ArrayList QueryLinesForPurchaseOrderId(BusinessId purchaseOrderId);
    }

    public interface IPhysicalInventoryQuery
    {
        DataSet QueryOpenPhysicalInventories(string[] columns, int start, int count);
    }

    public interface IPhysicalInventoryEntryQuery
    {
        PhysicalInventoryEntry QueryPhysicalInventoryEntryFromLookupCode(BusinessId physicalInventoryId, BusinessString lookupCode);
        PhysicalInventoryEntry QueryPhysicalInventoryEntryFromAlias(BusinessId physicalInventoryId, BusinessString alias);
        int QueryEntryCountForPhysicalInventoryId(BusinessId physicalInventoryId);
        ArrayList QueryEntriesForPhysicalInventoryId(BusinessId physicalInventoryId);
    }

    internal class Queries : IPurchaseOrderQuery, IPurchaseOrderLineQuery, IPhysicalInventoryQuery, IPhysicalInventoryEntryQuery
    {
        private const string Open = "Open";

        public DataSet QueryOpenPurchaseOrders(string[] columns)
        {
            return DBEntityMapper.GetMapper<PurchaseOrder>().Search("POStatus", Open, columns, "Id");
        }

        public PurchaseOrderLine QueryPurchaseOrderLineFromItemId(BusinessId purchaseOrderId, BusinessId itemId)
        {
            return QueryLinesForPurchaseOrderId(purchaseOrderId).Cast<PurchaseOrderLine>()
                .FirstOrDefault(line => line.ItemId == itemId);
        }

        public ArrayList QueryLinesForPurchaseOrderId(BusinessId purchaseOrderId)
        {
            return DBEntityMapper.GetMapper<PurchaseOrderLine>().Search("PurchaseOrderId", purchaseOrderId, "Id");
        }

        public DataSet QueryOpenPhysicalInventories(string[] columns, int start, int count)
        {
            DBEntityMapper mapper = DBEntityMapper.GetMapper<PhysicalInventory>();
            return mapper.ToDataSet(mapper.Rows("Status", Open, "Id").Skip(start).Take(count), columns);
        }

        public PhysicalInventoryEntry QueryPhysicalInventoryEntryFromLookupCode(BusinessId physicalInventoryId, BusinessString lookupCode)
        {
            return EntryForProduct(physicalInventoryId, BusinessRegistry.Factory.Find<Product>("LookupCode", lookupCode)?.Id);
        }

        public PhysicalInventoryEntry QueryPhysicalInventoryEntryFromAlias(BusinessId physicalInventoryId, BusinessString alias)
        {
            return EntryForProduct(physicalInventoryId, BusinessRegistry.Factory.Find<ProductAlias>("Alias", alias)?.ProductId);
        }

        public int QueryEntryCountForPhysicalInventoryId(BusinessId physicalInventoryId)
        {
            return QueryEntriesForPhysicalInventoryId(physicalInventoryId).Count;
        }

        public ArrayList QueryEntriesForPhysicalInventoryId(BusinessId physicalInventoryId)
        {
            return DBEntityMapper.GetMapper<PhysicalInventoryEntry>().Search("PhysicalInventoryId", physicalInventoryId, "Id");
        }

        private PhysicalInventoryEntry EntryForProduct(BusinessId physicalInventoryId, BusinessId productId)
        {
            if (BusinessId.NullId(productId))
                return null;
            return QueryEntriesForPhysicalInventoryId(physicalInventoryId).Cast<PhysicalInventoryEntry>()
                .FirstOrDefault(entry => entry.ProductId == productId);
        }
    }
}
