/*
 * Lets the user pick an open purchase order of type 2 or 4 to receive as a transfer-in, and shows
 * its title, date, transfer type and destination. On first load it starts the task, binds the
 * list, then selects the order already on the task or else the first one in the list, storing its
 * id on the task. Any failure there is logged and the page is left as bound. Changing the
 * selection updates the task's PurchaseOrderId and SupplierId, which the following pages read.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EVT.RetailFramework;
using EVT.RetailFramework.Logging;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;

namespace HandheldApp
{
	public class SelectTransferIn : TaskPage<TransferInTask>
	{
		protected System.Web.UI.WebControls.DropDownList PONumberDropDown;
		protected System.Web.UI.HtmlControls.HtmlTableCell TitleText;
		protected System.Web.UI.HtmlControls.HtmlTableCell DateText;
		protected System.Web.UI.HtmlControls.HtmlTableCell TransferType;
		protected System.Web.UI.HtmlControls.HtmlTableCell ShipToText;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button ContentsButton;
		protected System.Web.UI.WebControls.Button NextButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				TransferInTask task = StartTask(true);
				LoadReferenceCombo();
				try
				{
					// Setting SelectedValue throws when the task's order is not among the listed
					// items. The catch logs the exception and leaves the detail cells blank.
					if (!BusinessId.NullId(task.PurchaseOrderId))
					{
						PONumberDropDown.SelectedValue = ((int)task.PurchaseOrderId).ToString(System.Globalization.CultureInfo.InvariantCulture);
						UpdatePageByPurchaseOrderId();
					}
					else  if (PONumberDropDown.Items.Count > 0)
					{
						PONumberDropDown.SelectedIndex = 0;
						CurrentTask.PurchaseOrderId = new BusinessId(Convert.ToInt32(PONumberDropDown.SelectedValue));
						UpdatePageByPurchaseOrderId();
					}
				}
				catch (Exception exp)
				{
					Logger.LogException(LogCategory.HandledException, exp, "SelectTransferIn.Page_Load");
				}
			}
		}

		private DataSet GetPurchaseOrderListDataSet()
		{
			string[] fieldNames = new string[] { "Id", "PONumber", "POType" };

			PurchaseOrder purchaseOrder = BusinessRegistry.Factory.CreateEntity<PurchaseOrder>();
			IPurchaseOrderQuery query = purchaseOrder.Query;
			return query.QueryOpenPurchaseOrders(fieldNames);
		}

		private void LoadReferenceCombo()
		{
			DataSet dataSet = GetPurchaseOrderListDataSet();      
			if (dataSet != null && dataSet.Tables.Count > 0)
			{
				DataView view = dataSet.Tables[0].DefaultView;
				view.Sort = "PONumber";
				// Sort and filter are applied to DefaultView, the same view bound below, so the
				// list shows only types 2 and 4, ordered by PONumber.
				view.RowFilter = "POType=2 OR POType=4";
				PONumberDropDown.DataSource = dataSet.Tables[0].DefaultView;
				PONumberDropDown.DataTextField = "PONumber";
				PONumberDropDown.DataValueField = "Id";
				PONumberDropDown.DataBind();
			}
		}

		private void UpdatePageByPurchaseOrderId()
		{
			string title = "";
			string date = "";
			string comment = "";
			bool nextEnabled = false;
			string transferType = "";
			// With an empty list, every cell is blanked and Next stays disabled.
			if (PONumberDropDown.Items.Count > 0)
			{
				BusinessId poId = CurrentTask.PurchaseOrderId;
				PurchaseOrder purchaseOrder = BusinessRegistry.Factory.Load<PurchaseOrder>(poId);
				if (purchaseOrder != null)
				{
					title = purchaseOrder.POTitle;
					date = purchaseOrder.Created.ToShortDateString();
					// The item pages read the transfer's supplier from the task.
					CurrentTask.SupplierId = purchaseOrder.SupplierId;
					// Supplier takes precedence over another store; an order with neither is shown
					// as a standard transfer.
					if (!BusinessType.IsNull(purchaseOrder.SupplierId))
					{
						transferType = "Supplier";
						Supplier supplier = BusinessRegistry.Factory.Load<Supplier>(purchaseOrder.SupplierId);
						if (supplier != null)
						{
							comment = supplier.Name;
						}
						else
						{
							comment = "<Unknown Supplier>";
						}
					}
					else if (!BusinessType.IsNull(purchaseOrder.OtherStoreId))
					{
						transferType = "Inter-Store";
						Store store = BusinessRegistry.Factory.Load<Store>(purchaseOrder.OtherStoreId);
						if (store != null)
						{
							comment = store.ToString();
						}
						else
						{
							comment = "<Unknown Store>";
						}
					}
					else
					{
						transferType = "Standard";
						comment = purchaseOrder.To;
						// Only the first line of To is shown: "Main St\r\nTown" shows "Main St".
						// The check is pos > 0, so text that starts with a line break is kept
						// whole.
						char[] chars = {'\r', '\n'};
						int pos = comment.IndexOfAny(chars);
						if (pos > 0)
						{
							comment = comment.Substring(0, pos);
						}
					}
					nextEnabled = true;
				}
			}

			TitleText.InnerText = title;
			DateText.InnerText = date;
			TransferType.InnerText = transferType;
			ShipToText.InnerText = comment;
			NextButton.Enabled = nextEnabled;
		}

		protected void PONumberDropDown_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			CurrentTask.PurchaseOrderId = new BusinessId(Convert.ToInt32(PONumberDropDown.SelectedValue));
			UpdatePageByPurchaseOrderId();
		}

		protected void NextButton_Click(object sender, System.EventArgs e)
		{
			// Passing ReturnUrl lets the item page come back to this selection.
			Response.Redirect("ReceiveTransferItem.aspx?ReturnUrl=SelectTransferIn.aspx");
		}

		protected void ContentsButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("TransferInDetails.aspx");
		}

		protected void BackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("movement.htm");
		}
	}
}
