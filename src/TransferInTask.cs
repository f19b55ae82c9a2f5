using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.Entities;

namespace HandheldApp
{
    /// <summary>
    /// Session state for the transfer-in pages: the transfer (stored as a purchase order), its
    /// supplier, and the selected line.
    /// Holds the order, the supplier and the selected line for a transfer-in session; all start out
    /// null.
    /// </summary>
    public class TransferInTask : Task
    {
        /// <summary>
        /// The task goes back to the transfer-in selection page whether it completes or fails.
        /// </summary>
        public TransferInTask() : base("selecttransferin.aspx", "selecttransferin.aspx")
        {
        }

        private BusinessId purchaseOrderId;
        /// <summary>
        /// Id of the Purchase Order receiving onto.
        /// </summary>
        public BusinessId PurchaseOrderId
        {
            get { return purchaseOrderId; }
            set { purchaseOrderId = value; }
        }
        private BusinessId supplierId;
        public BusinessId SupplierId
        {
            get { return supplierId; }
            set { supplierId = value; }
        }
        /// <summary>
        /// A null id means the item page adds lines; the details page sets it for edit and receive.
        /// </summary>
        private BusinessId selectedLineId;
        /// <summary>
        /// Id of the Purchase Order line receiving onto.
        /// </summary>
        public BusinessId SelectedLineId
        {
            get { return selectedLineId; }
            set { selectedLineId = value; }
        }
    }
}
