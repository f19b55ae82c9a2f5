/*
 * Shows the lines of the current transfer-out order in a paged grid sorted by Updated, descending,
 * and sends the operator on to add, edit, issue or receive a line. Each action on an existing line
 * first stores that line's id in the shared TransferOutTask's SelectedLineId, taken from the
 * selected row's second cell, then redirects. Add clears SelectedLineId instead. Page_Load titles
 * the page with the order number, fills the grid and selects the first row. Each paging action
 * re-queries and rebinds through LoadTransferGrid, which also sets the button states.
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
using System.Globalization;
using EVT.RetailFramework;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.Entities;

namespace HandheldApp
{
    public class TransferOutDetails : TaskPage<TransferOutTask>
    {
        protected HtmlGenericControl pageTitle;
        protected DataGrid TransferGrid;
        protected Button BackButton;
        protected Button PageBackButton;
        protected Button PageNextButton;
        protected Button ScanButton;
        protected Button EditButton;
        protected Button IssueButton;

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // If the task's order id loads no order, the title and grid stay as they are in
                // the markup.
                PurchaseOrder purchaseOrder = BusinessRegistry.Factory.Load<PurchaseOrder>(CurrentTask.PurchaseOrderId);
                if (purchaseOrder != null)
                {
                    pageTitle.InnerText = "Transfer# " + purchaseOrder.PONumber;
                    LoadTransferGrid();

                    // select the first item in the grid
                    if (TransferGrid.Items.Count > 0)
                    {
                        // Preselects the first row and copies its id to the task, so the line
                        // buttons have a target straight away; an empty grid leaves SelectedLineId
                        // unchanged.
                        TransferGrid.SelectedIndex = 0;
                        CurrentTask.SelectedLineId =
                            new BusinessId(
                                int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        private DataSet GetPurchaseOrderLineDataSet(BusinessId purchaseOrderId)
        {
            DataSet poLineDataSet;
            // Columns requested from EntitiesToDataSet; Id is the grid's data key, and Updated
            // drives the sort.
            string[] names =
                {
                    "Id", "POProduct.LookupCode", "POProduct.Name",
                    "POProduct.Quantity", "POProduct.QuantityCommitted", "Ordered", "Received", "Updated"
                };
            var qry = BusinessRegistry.Factory.CreateEntity<PurchaseOrderLine>().Query;
            ArrayList lines = qry.QueryLinesForPurchaseOrderId(purchaseOrderId);
            poLineDataSet = EntitySupport.EntitiesToDataSet(lines, names);
            // The sort is set on the table's DefaultView, which is the object the grid binds to.
            poLineDataSet.Tables[0].DefaultView.Sort = "Updated DESC";
            return poLineDataSet;
        }

        private void LoadTransferGrid()
        {
            DataSet poLineDataSet = GetPurchaseOrderLineDataSet(CurrentTask.PurchaseOrderId);

            // A null data set leaves the grid and the button states from the previous binding.
            if (poLineDataSet == null)
            {
                return;
            }

            poLineDataSet.Tables[0].DefaultView.Sort = "Updated DESC";
            TransferGrid.DataKeyField = "Id";
            TransferGrid.DataSource = poLineDataSet.Tables[0].DefaultView;
            TransferGrid.DataBind();

            // With 3 pages on index 2, Back is enabled and Next is disabled because 2 < 3 - 1
            // fails; a single page disables both.
            PageBackButton.Enabled = TransferGrid.CurrentPageIndex != 0;
            PageNextButton.Enabled = TransferGrid.CurrentPageIndex < TransferGrid.PageCount - 1;
            // Edit and Issue act on the selected line, so they are disabled while there is none.
            EditButton.Enabled = IssueButton.Enabled = TransferGrid.Items.Count > 0;
        }

        protected void BackButton_Click(object sender, EventArgs e)
        {
            Response.Redirect("SelectTransferOut.aspx");
        }

        /// <summary>
        /// The new index must be set before rebinding, or the grid shows the old page.
        /// </summary>
        protected void TransferGrid_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            TransferGrid.CurrentPageIndex = e.NewPageIndex;
            LoadTransferGrid();
        }

        protected void ReceiveButton_Click(object sender, EventArgs e)
        {
            CurrentTask.SelectedLineId = new BusinessId(
                int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
            // ReceiveItem.aspx reads the product from SelectedLineId and returns here through
            // ReturnUrl.
            Response.Redirect("ReceiveItem.aspx?ReturnUrl=TransferOutDetails.aspx");
        }

        protected void PageBackButton_Click(object sender, EventArgs e)
        {
            // Keeps the index within 0 to PageCount - 1; the grid is rebound either way, so a
            // click at either end only refreshes it.
            if (TransferGrid.CurrentPageIndex > 0)
            {
                TransferGrid.CurrentPageIndex--;
            }
            LoadTransferGrid();
        }

        protected void PageNextButton_Click(object sender, EventArgs e)
        {
            if (TransferGrid.CurrentPageIndex < TransferGrid.PageCount - 1)
            {
                TransferGrid.CurrentPageIndex++;
            }
            LoadTransferGrid();
        }

        protected void AddButton_Click(object sender, EventArgs e)
        {
            // Cleared so that no previously selected line carries over to TransferOutItem.aspx.
            CurrentTask.SelectedLineId = null;
            Response.Redirect("TransferOutItem.aspx");
        }

        protected void EditButton_Click(object sender, EventArgs e)
        {
            // Parses the same second-cell text as Page_Load, so a row must be selected; the
            // first-row preselection and the enable rule in LoadTransferGrid provide one.
            CurrentTask.SelectedLineId =
                new BusinessId(int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
            Response.Redirect("TransferOutItem.aspx");
        }

        protected void IssueButton_Click(object sender, EventArgs e)
        {
            CurrentTask.SelectedLineId =
                new BusinessId(int.Parse(TransferGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
            // IssueTransferItem.aspx gets this page as its return target.
            Response.Redirect("IssueTransferItem.aspx?ReturnUrl=TransferOutDetails.aspx");
        }
    }
}
