using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.Logging;

namespace HandheldApp
{
	/// <summary>
	/// Summary description for SelectTransferOut.
	/// </summary>
	public class SelectTransferOut : TaskPage<TransferOutTask>
	{
		protected System.Web.UI.WebControls.DropDownList PONumberDropDown;
		protected System.Web.UI.HtmlControls.HtmlTableCell TitleText;
		protected System.Web.UI.HtmlControls.HtmlTableCell DateText;
		protected System.Web.UI.HtmlControls.HtmlTableCell TransferType;
		protected System.Web.UI.HtmlControls.HtmlTableCell ShipToText;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button ContentButton;
		protected System.Web.UI.WebControls.Button NextButton;

		/// <summary>
		/// On the initial entry into the page, load up the purchase order combo.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// On the initial entry into the page, load up the purchase order combobox
			if (!IsPostBack)
			{
				TransferOutTask task = StartTask(true);
				LoadReferenceCombo();

				//get the PO type for the selected PO
				try
				{
					if (!BusinessId.NullId(task.PurchaseOrderId))
					{
						// Setting SelectedValue throws if the order is no longer in the open list;
						// the catch below logs that and leaves the page blank.
						PONumberDropDown.SelectedValue = ((int)task.PurchaseOrderId).ToString(System.Globalization.CultureInfo.InvariantCulture);
						UpdatePageByPurchaseOrderId();

					}
					else
					{
						// With no order remembered, the first order in the sorted list is chosen
						// and stored in the task, so Next always has an order to work on.
						if (PONumberDropDown.Items.Count > 0)
						{
							PONumberDropDown.SelectedIndex = 0;
							CurrentTask.PurchaseOrderId = new BusinessId(Convert.ToInt32(PONumberDropDown.SelectedValue));
							UpdatePageByPurchaseOrderId();
						}
					}
				}
				catch (Exception ex)
				{
					Logger.LogException(LogCategory.Exception,ex,"SelectTransferOut.Page_Load");
				}
			}
		}

		
		/// <summary>
		/// Execute stored procedure using ADO.NET
		/// </summary>
		/// <returns></returns>
		private System.Data.DataSet GetPurchaseOrderListDataSet()
		{			
			// Execute the stored procedure
			string[] props = new string[] { "Id", "PONumber", "POType"};
			IPurchaseOrderQuery query = BusinessRegistry.Factory.CreateEntity<PurchaseOrder>().Query;
			return query.QueryOpenPurchaseOrders(props);
		}

		/// <summary>
		/// Load the combo box used to select purchase order numbers
		/// </summary>
		private void LoadReferenceCombo()
		{
			// Get the list of purchase order numbers from the database
			System.Data.DataSet ds = GetPurchaseOrderListDataSet();

			// Sort and load the combo
			if ((ds != null) && (ds.Tables.Count > 0))
			{
				DataView dv = ds.Tables[0].DefaultView;
				dv.Sort = "PONumber";
				// This page lists only orders whose POType is 3 or 5; SelectPO uses 0 and 1 on the
				// same query.
				dv.RowFilter = "POType=3 OR POType=5";
				// The DefaultView is bound, so the sort and filter set on dv apply to the
				// dropdown.
				PONumberDropDown.DataSource = ds.Tables[0].DefaultView;
				PONumberDropDown.DataTextField = "PONumber";
				PONumberDropDown.DataValueField = "Id";
				PONumberDropDown.DataBind();
			}
		}

		/// <summary>
		/// Update the page information depending on whether or not a valid code has been selected
		/// </summary>
		private void UpdatePageByPurchaseOrderId()
		{
			// Clear the selected fields
			string title = "";
			string date = ""; 
			string shipToText = "";
			bool enableButton = false;
			string transferType = "";

			if (PONumberDropDown.Items.Count > 0)
			{
				BusinessId id = CurrentTask.PurchaseOrderId;
				PurchaseOrder po = BusinessRegistry.Factory.Load<PurchaseOrder>(id);
				if (po != null)
				{
					title = po.POTitle;
					date = po.Created.ToShortDateString(); 
					// The item pages read the transfer's supplier from the task.
					CurrentTask.SupplierId = po.SupplierId;
					// Supplier is checked before OtherStoreId, so an order that has both is shown
					// as a supplier order.
					if (!BusinessType.IsNull(po.SupplierId))
					{
						transferType = "Supplier"; 
						Supplier s = BusinessRegistry.Factory.Load<Supplier>(po.SupplierId);
						if (s!=null)
						{
							shipToText = s.Name;
						}
						else
						{
							shipToText = "<Unknown Supplier>";
						}

					}
					else if (!BusinessType.IsNull(po.OtherStoreId))
					{
						transferType = "Inter-Store"; 
						Store s = BusinessRegistry.Factory.Load<Store>(po.OtherStoreId);
						if (s!=null)
						{
							shipToText = s.ToString();
						}
						else
						{
							shipToText = "<Unknown Store>";
						}
					}
					else
					{
						// Not receiving against a supplier or store.  Take just the
						// Ship TO information from the top of the screen.
						transferType = "Standard";
						shipToText = po.To;
						// Only the first line of the ship-to text is shown, cut at the first CR or
						// LF.
						char[] terminators = new char[]{'\n', '\r'};
						int index = shipToText.IndexOfAny(terminators);
						// An index of 0 means the text begins with a line break, and then the text
						// is left uncut.
						if (index > 0)
						{
							shipToText = shipToText.Substring(0,index);
						}
					}
					// Next is enabled only once the order actually loads.
					enableButton = true;
				}
			}

			TitleText.InnerText = title;
			DateText.InnerText = date;
			TransferType.InnerText = transferType;
			ShipToText.InnerText = shipToText;
			NextButton.Enabled = enableButton;
		}

		/// <summary>
		/// Event raised when the order combo has changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void PONumberDropDown_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CurrentTask.PurchaseOrderId = new BusinessId(Convert.ToInt32(PONumberDropDown.SelectedValue));
			UpdatePageByPurchaseOrderId();
		}
		/// <summary>
		/// Event raised when the next button is clicked.  Navigate to the
		/// issue transfer item page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void NextButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("IssueTransferItem.aspx?ReturnUrl=SelectTransferOut.aspx");
		}

		/// <summary>
		/// Navigate to the transfer details screen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ContentsButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("TransferOutDetails.aspx");
		}

		/// <summary>
		/// Return to the main menu page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void BackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("movement.htm");
		}
	}
}
