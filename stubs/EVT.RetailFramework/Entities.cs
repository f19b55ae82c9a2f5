// Stand-in for the maker's EVT.RetailFramework: the entities that src/ uses, each stored as a table of the same name.
using System;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Service;

namespace EVT.RetailFramework.Entities
{
    public static class BusinessRegistry
    {
        public static readonly VSFFactory Factory = new VSFFactory();
    }

    public class Product : Entity
    {
        public BusinessString LookupCode { get; set; }
        public BusinessString Name { get; set; }
        public BusinessId SupplierId { get; set; }
        public BusinessId DepartmentId { get; set; }
        public BusinessId DeptCategoryId { get; set; }
        public Price Price { get; set; } = new Price();
        public BusinessMoney Cost { get; set; }
        public int Quantity { get; set; }
        public int QuantityCommitted { get; set; }

        public EntityCollection ProductSuppliers { get; private set; } = new EntityCollection();

        /// <summary>Fills ProductSuppliers with the product's ProductSupplier rows.</summary>
        public void LoadAssociations()
        {
            ProductSuppliers = new EntityCollection(DBEntityMapper.GetMapper<ProductSupplier>().Search("ProductId", Id, "Id"));
        }
    }

    public class ProductAlias : Entity
    {
        public BusinessString Alias { get; set; }
        public BusinessId ProductId { get; set; }
    }

    public class ProductSupplier : Entity
    {
        public BusinessId ProductId { get; set; }
        public BusinessId SupplierId { get; set; }
        public BusinessMoney Cost { get; set; }
        public BusinessString ReorderNumber { get; set; }
        public int MasterPackQuantity { get; set; }

        /// <summary>A percent: 8.25 is 8.25 %.</summary>
        public double TaxRate { get; set; }

        public Supplier SupplierMember
        {
            get { return BusinessRegistry.Factory.Load<Supplier>(SupplierId); }
        }
    }

    public class Supplier : Entity
    {
        public BusinessString Name { get; set; }
    }

    public class Department : Entity
    {
        public BusinessString Name { get; set; }
    }

    public class DepartmentCategory : Entity
    {
        public BusinessString Name { get; set; }
        public BusinessId DepartmentId { get; set; }
    }

    public class SubscriberGroup : Entity
    {
        public BusinessString Name { get; set; }
    }

    public class Store : Entity
    {
        public BusinessString Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Address
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
    }

    public class Customer : Entity
    {
        public BusinessString FirstName { get; set; }
        public BusinessString LastName { get; set; }
        public EmailAddress EMail { get; set; }
        public Phone Phone { get; set; }
        public Address Address { get; set; }

        /// <summary>Not stored with the customer: each membership is saved on its own.</summary>
        public EntityCollection GroupMemberships { get; set; }
    }

    public enum MembershipState
    {
        Full = 1,
    }

    public class GroupMembership : Entity
    {
        public BusinessId PartyId { get; set; }
        public BusinessId GroupId { get; set; }
        public MembershipState MembershipState { get; set; }
    }

    public class PurchaseOrder : Entity
    {
        public BusinessString PONumber { get; set; }
        public BusinessString POTitle { get; set; }
        public DateTime Created { get; set; }

        /// <summary>"Open" for an order that can still be received.</summary>
        public BusinessString POStatus { get; set; }

        /// <summary>0 and 1 purchase orders, 2 and 4 transfers in, 3 and 5 transfers out.</summary>
        public int POType { get; set; }
        public BusinessId SupplierId { get; set; }
        public BusinessId OtherStoreId { get; set; }
        public BusinessString To { get; set; }

        public IPurchaseOrderQuery Query
        {
            get { return new Queries(); }
        }
    }

    public class PurchaseOrderLine : Entity
    {
        public BusinessId PurchaseOrderId { get; set; }
        public BusinessId ItemId { get; set; }
        public BusinessString ItemDescription { get; set; }
        public BusinessString OrderNumber { get; set; }
        public double Ordered { get; set; }
        public double Received { get; set; }
        public double ReceivedToDate { get; set; }
        public BusinessMoney Price { get; set; }

        /// <summary>A percent: 8.25 is 8.25 %.</summary>
        public double TaxRate { get; set; }

        public Product POProduct
        {
            get { return BusinessRegistry.Factory.Load<Product>(ItemId); }
        }

        public IPurchaseOrderLineQuery Query
        {
            get { return new Queries(); }
        }
    }

    public class PhysicalInventory : Entity
    {
        public BusinessString Reference { get; set; }
        public BusinessString Description { get; set; }
        public DateTime OpenedDate { get; set; }

        /// <summary>"Open" for a sheet that can still be counted.</summary>
        public BusinessString Status { get; set; }

        public IPhysicalInventoryQuery Query
        {
            get { return new Queries(); }
        }
    }

    public class PhysicalInventoryEntry : Entity
    {
        public BusinessId PhysicalInventoryId { get; set; }
        public BusinessId ProductId { get; set; }
        public BusinessId LocationId { get; set; }
        public BusinessString BinLocation { get; set; }
        public BusinessMoney Price { get; set; }
        public BusinessMoney Cost { get; set; }
        public int QuantityCounted { get; set; }
        public BusinessString Initials { get; set; }

        public Product InventoryProduct
        {
            get { return BusinessRegistry.Factory.Load<Product>(ProductId); }
        }

        public IPhysicalInventoryEntryQuery Query
        {
            get { return new Queries(); }
        }
    }
}
