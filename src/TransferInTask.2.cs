using EVT.RetailFramework.BusinessTypes;

namespace HandheldApp {
    /// <summary>
    /// Holds the order, the supplier and the selected line for a transfer-in session; all start out
    /// null.
    /// </summary>
    public class TransferInTask : Task
    {
		private BusinessId purchaseOrderId;
		private BusinessId supplierId;
		private BusinessId selectedLineId;

		public TransferInTask() : base("selecttransferin.aspx", "selecttransferin.aspx") {
		}

		/// <summary>
		/// Id of the Purchase Order receiving onto.
		/// </summary>
		public BusinessId PurchaseOrderId 
		{
			get
			{
				return purchaseOrderId;
			}
			set
			{
				purchaseOrderId = value;
			}
		}

		public BusinessId SupplierId 
		{
			get
			{
				return supplierId;
			}
			set
			{
				supplierId = value;
			}
		}

		/// <summary>
		/// Id of the Purchase Order line receiving onto.
		/// </summary>
		public BusinessId SelectedLineId
		{
			get
			{
				return selectedLineId;
			}
			set
			{
				selectedLineId = value;
			}
		}
	}
}
