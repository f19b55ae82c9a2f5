/*
 * Shows the lines of the session's transfer-in order in a paged grid, most recently updated first,
 * and passes the chosen line's id to the item pages through the task. On first load it titles the
 * page with the order number, binds the grid and selects its first row. Paging rebinds the grid,
 * while Add, Edit and Receive set the task's SelectedLineId and redirect. The line id is always
 * parsed from the text of cell 1 of the selected row, using the invariant culture.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.Service;
using System.Globalization;
using EVT.RetailFramework;

namespace HandheldApp
{
    public partial class TransferInDetails : TaskPage<TransferInTask>
    {
        private void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request; postbacks are left to the button and paging
            // handlers.
            if (!IsPostBack)
            {
                VSFFactory efactory = BusinessRegistry.Factory;
                PurchaseOrder purchaseOrder = efactory.Load<PurchaseOrder>(CurrentTask.PurchaseOrderId);
                // If the order does not load, the grid is never bound and no row is selected.
                if (purchaseOrder != null)
                {
                    pageTitle.InnerText = "Transfer# " + purchaseOrder.PONumber;
                    LoadTransferGrid();
                    if(TransferGrid.Items.Count>0){
                        // The grid is sorted newest first and starts on page 0, so this selects
                        // the most recently updated line; Edit and Receive then act on it without
                        // a tap.
                        TransferGrid.SelectedIndex=0;
                        CurrentTask.SelectedLineId =
                            new BusinessId(int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Queries every line of the order and projects it into a DataSet with the listed columns
        /// through EntitySupport.EntitiesToDataSet. It then sorts the table's default view by
        /// Updated, newest first; LoadTransferGrid binds that view.
        /// </summary>
        private DataSet GetPurchaseOrderLineDataSet(BusinessId purchaseOrderId)
        {
            String[] columns = new String[] {
                                "Id",
                                "POProduct.LookupCode",
                                "POProduct.Name",
                                "POProduct.Quantity", 
                                "POProduct.QuantityCommitted",
                                "Ordered",
                                "Received",
                                "Updated"
            };
            VSFFactory factory = BusinessRegistry.Factory;
            PurchaseOrderLine pol = factory.CreateEntity<PurchaseOrderLine>();
            IPurchaseOrderLineQuery query = pol.Query;
            ArrayList arrayList = query.QueryLinesForPurchaseOrderId(purchaseOrderId);
            DataSet ds = EntitySupport.EntitiesToDataSet(arrayList, columns);
            ds.Tables[0].DefaultView.Sort = "Updated DESC";
            return ds;
        }

        /// <summary>
        /// Requeries and rebinds the grid on each call. Paging handlers set CurrentPageIndex before
        /// calling it, so the paging buttons are enabled from the index as it stands after binding.
        /// </summary>
        private void LoadTransferGrid()
        {
            DataSet ds = GetPurchaseOrderLineDataSet(CurrentTask.PurchaseOrderId);
            // A null DataSet leaves the grid and all buttons as they were.
            if (ds == null)
                return;
            ds.Tables[0].DefaultView.Sort = "Updated DESC";
            TransferGrid.DataKeyField = "Id";
            TransferGrid.DataSource = ds.Tables[0].DefaultView;
            TransferGrid.DataBind();
            // For example, with 3 pages only Next is enabled on page 0, and only Back on page 2.
            PageBackButton.Enabled = TransferGrid.CurrentPageIndex != 0;
            PageNextButton.Enabled = TransferGrid.CurrentPageIndex < TransferGrid.PageCount - 1;
            // Edit and Receive act on the selected line, so they are disabled while there is none.
            EditButton.Enabled = ReceiveButton.Enabled = TransferGrid.Items.Count > 0;
        }

        protected void BackButton_Click(object sender, EventArgs e)
        {
            Response.Redirect("SelectTransferIn.aspx");
        }

        protected void TransferGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The grid's built-in pager supplies the new index; rebinding is needed for the new
            // rows to show.
            TransferGrid.CurrentPageIndex = e.NewPageIndex;
            LoadTransferGrid();
        }

        protected void PageBackButton_Click(object sender, EventArgs e)
        {
            // The bounds check keeps the index within 0 to PageCount-1 even when the button is
            // pressed on the first page; the grid is rebound either way.
            if (TransferGrid.CurrentPageIndex > 0)
                TransferGrid.CurrentPageIndex--;
            LoadTransferGrid();
        }

        protected void PageNextButton_Click(object sender, EventArgs e)
        {
            if (TransferGrid.CurrentPageIndex < (TransferGrid.PageCount - 1))
                TransferGrid.CurrentPageIndex++;
            LoadTransferGrid();
        }

        protected void AddButton_Click(object sender, EventArgs e)
        {
            // A null SelectedLineId makes TransferInItem open in add mode with an editable code
            // field.
            CurrentTask.SelectedLineId = null;
            Response.Redirect("TransferInItem.aspx");
        }

        protected void EditButton_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when no row is selected; Edit and Receive are disabled then.
            CurrentTask.SelectedLineId =
                 new BusinessId(int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
            Response.Redirect("TransferInItem.aspx");
        }

        protected void ReceiveButton_Click(object sender, EventArgs e)
        {
            // Receive sends the line to the receive page, passing this page as its ReturnUrl.
            CurrentTask.SelectedLineId =
                new BusinessId(int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
            Response.Redirect("ReceiveTransferItem.aspx?ReturnUrl=TransferInDetails.aspx");
        }
    }
}
