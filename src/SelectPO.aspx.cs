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
	/// Summary description for SelectPO.
	/// </summary>
	public class SelectPO : TaskPage<PurchaseOrderTask>
	{
		protected System.Web.UI.WebControls.DropDownList PONumberDropDown;
		protected System.Web.UI.HtmlControls.HtmlTableCell TitleText;
		protected System.Web.UI.HtmlControls.HtmlTableCell DateText;
		protected System.Web.UI.HtmlControls.HtmlTableCell StatusText;
		protected System.Web.UI.HtmlControls.HtmlTableCell SupplierText;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button ContentsButton;
		protected System.Web.UI.WebControls.Button NextButton;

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
				PurchaseOrderTask task = StartTask(true);
				LoadReferenceCombo();

				//get the PO type for the selected PO
				try
				{
					if (!BusinessId.NullId(task.PurchaseOrderId))
					{
						PONumberDropDown.SelectedValue = ((int)task.PurchaseOrderId).ToString(System.Globalization.CultureInfo.InvariantCulture);
						UpdatePageByPurchaseOrderId();

					}
					else
					{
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
					Logger.LogException(LogCategory.Exception,ex,"SelectPO.Page_Load");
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
				// Receiving lists only orders whose POType is 0 or 1.
				dv.RowFilter = "POType=0 OR POType=1";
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
			string status = "";
			bool enableButton = false;
			string supplier = "";

			if (PONumberDropDown.Items.Count > 0)
			{
				BusinessId id = CurrentTask.PurchaseOrderId;
				PurchaseOrder po = BusinessRegistry.Factory.Load<PurchaseOrder>(id);
				if (po != null)
				{
					title = po.POTitle;
					date = po.Created.ToShortDateString(); 
					status = po.POStatus.ToString(); 
					BusinessId supplierId = po.SupplierId;
					if (!BusinessId.NullId(supplierId))
					{
						Supplier s = BusinessRegistry.Factory.Load<Supplier>(supplierId);
						if (s!=null)
						{
							supplier = s.Name;
						}
					}
					// The supplier is stored even when it is null; ReceiveItem reads it from the
					// task to match product suppliers.
					CurrentTask.SupplierId = supplierId;
					enableButton = true;
				}
			}

			TitleText.InnerText = title;
			DateText.InnerText = date;
			StatusText.InnerText = status;
			SupplierText.InnerText = supplier;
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
		/// receive item page.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void NextButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ReceiveItem.aspx?ReturnUrl=SelectPO.aspx");
		}

		/// <summary>
		/// Navigate to the purchase order details screen
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ContentsButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PODetails.aspx");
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
