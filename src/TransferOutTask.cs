/*
 * Session state for the transfer-out pages: order id, supplier id and selected line id, all null
 * until set. Both completion and errors lead to selecttransferout.aspx.
 */
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.Entities;

namespace HandheldApp
{
    public class TransferOutTask : Task
    {
        private BusinessId purchaseOrderId;
        private BusinessId supplierId;
        private BusinessId selectedLineId;

        public TransferOutTask()
            : base("selecttransferout.aspx", "selecttransferout.aspx")
        {
        }

        public BusinessId PurchaseOrderId
        {
            get { return purchaseOrderId; }
            set { purchaseOrderId = value; }
        }

        public BusinessId SupplierId
        {
            get { return supplierId; }
            set { supplierId = value; }
        }

        /// <summary>
        /// A null id opens TransferOutItem in add mode; a set one opens that line for editing.
        /// </summary>
        public BusinessId SelectedLineId
        {
            get { return selectedLineId; }
            set { selectedLineId = value; }
        }
    }
}
