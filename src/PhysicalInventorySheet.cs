/*
 * Lists the entries of the task's inventory sheet in a DataGrid, one page at a time. The total
 * entry count sets the grid's VirtualItemCount. Each page load fetches every entry of the sheet
 * and keeps only the slice for the current page. The slice becomes a DataSet with the nested
 * product fields given flat column names. The first load also selects the first row and stores its
 * id in the task. The back and next buttons and the grid's page event change CurrentPageIndex and
 * rebind.
 */
using System;
using System.Globalization;
using EVT.RetailFramework;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;
using System.Collections;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace HandheldApp
{
	/// <summary>
	/// Page listing the counted lines of a physical inventory sheet.
	/// </summary>
	public class PhysicalInventorySheet : TaskPage<InventorySheetTask>
	{
		protected System.Web.UI.HtmlControls.HtmlGenericControl pageTitle;
		protected System.Web.UI.WebControls.DataGrid PhysInvGrid;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button PageBackButton;
		protected System.Web.UI.WebControls.Button PageNextButton;
		protected System.Web.UI.WebControls.Button idCountItemsButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				EVT.RetailFramework.Entities.PhysicalInventory physInv = BusinessRegistry.Factory.Load<EVT.RetailFramework.Entities.PhysicalInventory>(CurrentTask.InventorySheetId);

				if (physInv != null) 
				{
					pageTitle.InnerText = "Physical Inventory# " + physInv.Reference;

					// The total count is set before any page is bound, so the page buttons below
					// can compare against the grid's page count.
					LoadPhysInvGrid();

					// Select and display the first line
					if (PhysInvGrid.VirtualItemCount > 0)
					{
						LoadPhysInvGridPage();
						PhysInvGrid.SelectedIndex = 0;

						// Update the link to the selected physical inventory line...
						CurrentTask.SelectedLineId = new BusinessId(int.Parse(PhysInvGrid.SelectedItem.Cells[1].Text, CultureInfo.InvariantCulture));
					}
				}
			}
		}

		private int GetPhysInvLineCount(BusinessId physInvId)
		{
			IPhysicalInventoryEntryQuery entryQuery = BusinessRegistry.Factory.CreateEntity<PhysicalInventoryEntry>().Query;
			return entryQuery.QueryEntryCountForPhysicalInventoryId(physInvId);
		}

		private DataSet GetPhysInvLineDataSet(BusinessId physInvId, int pageNumber, int pageSize)
		{
			IPhysicalInventoryEntryQuery entryQuery = BusinessRegistry.Factory.CreateEntity<PhysicalInventoryEntry>().Query;
			// Every entry of the sheet is fetched here, and the requested page is cut out of this
			// list in memory.
			ArrayList entryList = entryQuery.QueryEntriesForPhysicalInventoryId(physInvId);

			string[] entryFieldNames = {
										  "Id", 
										  "PhysicalInventoryId", 
										  "LocationId", 
										  "ProductId", 
										  "BinLocation",
										  "Price", 
										  "Cost", 
										  "QuantityCounted", 
										  "InventoryProduct.LookupCode",
										  "InventoryProduct.Name",
										  "Updated", 
										  "Initials"};

			// Column names for the DataSet, listed in the same order as entryFieldNames, with the
			// two dotted product paths shortened to LookupCode and Name.
			string[] correctedFieldNames = {
											   "Id", 
											   "PhysicalInventoryId", 
											   "LocationId", 
											   "ProductId", 
											   "BinLocation",
											   "Price", 
											   "Cost", 
											   "QuantityCounted", 
											   "LookupCode",
											   "Name",
											   "Updated", 
											   "Initials"};

			ArrayList entryListPage = new ArrayList(pageSize);

			// Collect the entries of the requested page
			for (int index = pageNumber * pageSize; index < pageNumber * pageSize + pageSize && index < entryList.Count; index++)
			{
				entryListPage.Add(entryList[index]);
			}

			return EntitySupport.EntitiesToDataSet(entryListPage, entryFieldNames, correctedFieldNames);
		}

		private void LoadPhysInvGrid()
		{	
			PhysInvGrid.VirtualItemCount = GetPhysInvLineCount(CurrentTask.InventorySheetId);
		}

		private void LoadPhysInvGridPage()
		{
			DataSet physInvLineData = GetPhysInvLineDataSet(CurrentTask.InventorySheetId, PhysInvGrid.CurrentPageIndex, PhysInvGrid.PageSize);

			if (physInvLineData == null)
				return;

			PhysInvGrid.DataKeyField = "Id";
			PhysInvGrid.DataSource = physInvLineData.Tables[0].DefaultView;
			PhysInvGrid.DataBind();

			// Update the page buttons
			PageBackButton.Enabled = (PhysInvGrid.CurrentPageIndex != 0);
			PageNextButton.Enabled = (PhysInvGrid.CurrentPageIndex < PhysInvGrid.PageCount - 1);
		}

		protected void BackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PhysicalInventoryList.aspx");
		}

		protected void PhysInvGrid_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			PhysInvGrid.CurrentPageIndex = e.NewPageIndex;
			LoadPhysInvGridPage();
		}

		protected void PageBackButton_Click(object sender, System.EventArgs e)
		{
			// The guard keeps the index from going below 0; the page is rebound even when it does
			// not move.
			if (PhysInvGrid.CurrentPageIndex > 0)
			{
				PhysInvGrid.CurrentPageIndex --;
			}
			LoadPhysInvGridPage();
		}

		protected void PageNextButton_Click(object sender, System.EventArgs e)
		{
			if (PhysInvGrid.CurrentPageIndex < PhysInvGrid.PageCount - 1)
			{
				PhysInvGrid.CurrentPageIndex ++;
			}
			LoadPhysInvGridPage();
		}

		protected void idCountItemsButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PhysicalInventory.aspx");
		}
	}
}
