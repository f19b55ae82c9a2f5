using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVT.RetailFramework;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.Logging;

namespace HandheldApp
{
	/// <summary>
	/// Summary description for PODetails.
	/// </summary>
	public class PODetails : TaskPage<PurchaseOrderTask>
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl pageTitle;
		protected System.Web.UI.WebControls.DataGrid PurchaseOrderGrid;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button PageBackButton;
		protected System.Web.UI.WebControls.Button PageNextButton;
		protected System.Web.UI.WebControls.Button ScanButton;
		protected System.Web.UI.WebControls.Button EditButton;
		protected System.Web.UI.WebControls.Button ReceiveButton;

		/// <summary>
		/// On the initial entry into the page, load up the purchase order combobox;
		/// Only load the activated purchase orders to receive
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// On the initial entry into the page, load up the purchase order combobox
			if (!IsPostBack)
			{
				// Load the title into the PO data
				PurchaseOrder po = BusinessRegistry.Factory.Load<PurchaseOrder>(CurrentTask.PurchaseOrderId);
				if (po != null)
				{
					pageTitle.InnerText = "PO# " + po.PONumber;

					// Load the grid of PO Lines for the Purchase Order
					LoadPurchaseOrderGrid();

					// Default to the first selected item in the list
					if (PurchaseOrderGrid.Items.Count > 0)
					{
						PurchaseOrderGrid.SelectedIndex = 0;
						// Cells[1] must hold the line Id, so reordering the grid columns breaks
						// this parse, and the same parse in Receive and Edit.
						CurrentTask.SelectedLineId = new BusinessId(int.Parse(
							PurchaseOrderGrid.SelectedItem.Cells[1].Text,System.Globalization.CultureInfo.InvariantCulture));
					}
				}

			}
		}


		/// <summary>
		/// Execute stored procedure using ADO.NET
		/// </summary>
		/// <param name="purchaseOrderId"></param>
		/// <returns></returns>
		private System.Data.DataSet GetPurchaseOrderLineDataSet(BusinessId purchaseOrderId)
		{			
			// Utility function to convert entities to a data set
			string[] propertyNames = new string[] { 
								  "Id", 
								  "POProduct.LookupCode", 
								  "POProduct.Name", 
								  "Ordered", 
								  "Received",
								  "ReceivedToDate",
								  "Updated"
							  };

			// Execute the stored procedure
			IPurchaseOrderLineQuery query = BusinessRegistry.Factory.CreateEntity<PurchaseOrderLine>().Query;
			ArrayList ar = query.QueryLinesForPurchaseOrderId(purchaseOrderId);
			DataSet ds = EntitySupport.EntitiesToDataSet(ar,propertyNames);
			// Newest lines are listed first, so a line that was just updated appears on the first
			// page.
			ds.Tables[0].DefaultView.Sort = "Updated DESC";
			return ds;
		}

		/// <summary>
		/// Update the order item grid with the most recent information
		/// </summary>
		private void LoadPurchaseOrderGrid()
		{
			// Get the latest data for the grid
			DataSet ds = GetPurchaseOrderLineDataSet(CurrentTask.PurchaseOrderId);

			// EntitiesToDataSet's result is used above without a null check, so this guard only
			// helps if that never throws.
			if (ds == null) return;
			ds.Tables[0].DefaultView.Sort = "Updated DESC";
			PurchaseOrderGrid.DataKeyField = "Id";
			PurchaseOrderGrid.DataSource = ds.Tables[0].DefaultView;
			PurchaseOrderGrid.DataBind();

			// Enable/disable buttons depending on whether we have a non-empty PO
			if (PurchaseOrderGrid.Items.Count > 0)
			{
				ReceiveButton.Enabled = true;
				EditButton.Enabled = true;
			}
			else
			{
				ReceiveButton.Enabled = false;
				EditButton.Enabled = false;
			}

			// Take care of the page back and next buttons.  They are initially disabled
			// each time the page is called to reload it.
			PageBackButton.Enabled = (PurchaseOrderGrid.CurrentPageIndex != 0);
			// When PageCount is 1, both paging buttons are disabled.
			PageNextButton.Enabled = (PurchaseOrderGrid.CurrentPageIndex < PurchaseOrderGrid.PageCount-1);
		}

		/// <summary>
		/// Handle the back button click event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void BackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("SelectPO.aspx");
		}

		/// <summary>
		/// Handle the Next Page button click - this just ensures that the next button in
		/// the pagination works correctly.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		protected void PurchaseOrderGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			PurchaseOrderGrid.CurrentPageIndex = e.NewPageIndex;
			LoadPurchaseOrderGrid();
		}

		/// <summary>
		/// Handle the Receive button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ReceiveButton_Click(object sender, System.EventArgs e)
		{
			// SelectedItem is null if the grid is empty; Receive and Edit are disabled then.
			CurrentTask.SelectedLineId = new BusinessId(int.Parse(
				PurchaseOrderGrid.SelectedItem.Cells[1].Text,System.Globalization.CultureInfo.InvariantCulture));
			Response.Redirect("ReceiveItem.aspx?ReturnUrl=PODetails.aspx");
		}

		/// <summary>
		/// Handle the Page-up button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void PageBackButton_Click(object sender, System.EventArgs e)
		{
			if (PurchaseOrderGrid.CurrentPageIndex > 0)
			{
				PurchaseOrderGrid.CurrentPageIndex-=1;
			}
			LoadPurchaseOrderGrid();
		}

		/// <summary>
		/// Handle the Page-down button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void PageNextButton_Click(object sender, System.EventArgs e)
		{
			if (PurchaseOrderGrid.CurrentPageIndex < PurchaseOrderGrid.PageCount-1)
			{
				PurchaseOrderGrid.CurrentPageIndex+=1;
			}
			LoadPurchaseOrderGrid();
		}

		/// <summary>
		/// Handle the add button click event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void AddButton_Click(object sender, System.EventArgs e)
		{
			// Clearing the selected line makes OrderItem start a new line instead of editing one.
			CurrentTask.SelectedLineId = null;
			Response.Redirect("OrderItem.aspx");
		}

		protected void EditButton_Click(object sender, System.EventArgs e)
		{
			CurrentTask.SelectedLineId = new BusinessId(int.Parse(PurchaseOrderGrid.SelectedItem.Cells[1].Text,System.Globalization.CultureInfo.InvariantCulture));
			Response.Redirect("OrderItem.aspx");
		}
	}
}
