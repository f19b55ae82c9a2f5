using EVT.RetailFramework.BusinessTypes;

namespace HandheldApp
{
	/// <summary>
	/// Task for editing a purchase order.
	/// </summary>
	public class PurchaseOrderTask : Task
	{
        /// <summary>
        /// Both base arguments name the purchase order selection page.
        /// </summary>
        public PurchaseOrderTask() : base(@"selectpo.aspx", @"selectpo.aspx") { }

        private BusinessId purchaseOrderId;
        /// <summary>
        /// Gets or sets the purchase order id, which represents the PO this
        /// task is currently editing.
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

        /// <summary>
        /// When this is null, the receive pages show "Not Specified" and default the quantity to
        /// one.
        /// </summary>
        private BusinessId supplierId;
        /// <summary>
        /// Gets or sets the id of the supplier for purchase order, which is used when
        /// getting more information on the products.
        /// </summary>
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
        /// A null value means no line is chosen; the receive pages clear it after saving or
        /// leaving, so the next scan is matched by product instead of by this line.
        /// </summary>
        private BusinessId selectedLineId;
        /// <summary>
        /// Gets or sets the SelectedLineId.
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
