using System;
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
	/// Summary description for IssueTransferItem.
	/// </summary>
	public class IssueTransferItem : TaskPage<TransferOutTask>
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox CodeText;
		protected System.Web.UI.WebControls.TextBox DescriptionText;
		protected System.Web.UI.WebControls.TextBox SupplierText;
  		protected System.Web.UI.WebControls.TextBox QuantityText;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button NewItemButton;
		protected System.Web.UI.WebControls.Button LookupButton;
		protected System.Web.UI.WebControls.Button AcceptButton;
		private string returnUrl;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			if (!IsPostBack)
			{

				// See if we're being passed as a return url
				if(Request["ReturnUrl"] != null && IsLocalUrl(Request["ReturnUrl"]))
				{
					// Only a relative path reaches returnUrl, so the Back button never sends the
					// scanner off to another host; anything that fails IsLocalUrl is dropped
					// silently.
					returnUrl = Request["ReturnUrl"];
				}

				BusinessId productId = null;
				if (Request["ProductId"] != null)
				{
					// A ProductId in the query string takes priority over the selected line; a
					// value that is not an integer makes int.Parse throw here.
					productId = new BusinessId(int.Parse(Request["ProductId"], System.Globalization.CultureInfo.InvariantCulture));
				}
				else if (!BusinessId.NullId(CurrentTask.SelectedLineId))
				{
					// With no ProductId, the page is prefilled from the line chosen on the details
					// page, if one is set.
					PurchaseOrderLine poLine = BusinessRegistry.Factory.Load<PurchaseOrderLine>(
						CurrentTask.SelectedLineId);
					productId = poLine.ItemId;
				}

				if (!BusinessId.NullId(productId))
				{
					Product product = BusinessRegistry.Factory.Load<Product>(productId);
					if (product != null)
					{
						CodeText.Text = product.LookupCode;
						UpdateFieldsForProduct(product);
					}
				}

				SetFocus(CodeText);
			}
		}

		/// <summary>
		/// Returns true only for a non-empty relative URL: control characters, a leading "//", "/\"
		/// or "\", and any absolute URI are rejected, since a browser can read these as another
		/// host.
		/// </summary>
		private static bool IsLocalUrl(string url)
		{
			if (string.IsNullOrEmpty(url)) return false;
			foreach (char c in url)
			{
				if (char.IsControl(c)) return false;
			}
			string trimmed = url.Trim();
			// Trimming first stops leading spaces from hiding a protocol-relative prefix.
			if (trimmed.StartsWith("//") || trimmed.StartsWith("/\\") || trimmed.StartsWith("\\")) return false;
			Uri absolute;
			return !Uri.TryCreate(trimmed, UriKind.Absolute, out absolute);
		}

		/// <summary>
		/// returnUrl is read from the query string only on first load, so it is carried in view
		/// state to survive postbacks such as the Back click.
		/// </summary>
		protected override object SaveViewState() 
		{
			object[] allStates= new object[2];

			allStates[0] = returnUrl;

			allStates[1] = base.SaveViewState();

			return allStates;
		}

		protected override void LoadViewState(object savedState) 
		{
			// The layout must match SaveViewState: slot 0 is returnUrl, slot 1 is the base state.
			object[] allStates= (object[])savedState;
			returnUrl = (string)allStates[0];

            base.LoadViewState(allStates[1]);
		}


		/// <summary>
		/// Hande the Lookup button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void LookupButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ItemLookup.aspx?ReturnUrl=IssueTransferItem.aspx");
		}

		/// <summary>
		/// Hande the back button click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void BackButton_Click(object sender, System.EventArgs e)
		{
            // we don't want this referencing the selected line in the previous PO
            CurrentTask.SelectedLineId = null;
            
            // Response.Redirect ends the response by default, so the fallback redirect to
            // SelectTransferOut only runs when returnUrl is empty.
            if (!string.IsNullOrEmpty(returnUrl))
			{
				Response.Redirect(returnUrl);
			}
			Response.Redirect("SelectTransferOut.aspx");
		}

		private PurchaseOrderLine GetPurchaseOrderLineByItemId(BusinessId purchaseOrderId, BusinessId itemId)
		{
			IPurchaseOrderLineQuery query = BusinessRegistry.Factory.CreateEntity<PurchaseOrderLine>().Query;
			return (PurchaseOrderLine)query.QueryPurchaseOrderLineFromItemId(purchaseOrderId, itemId);
		}

		protected void AcceptButton_Click(object sender, System.EventArgs e)
		{
			// A lookup code that matches no product is reported as on a scan, and nothing is saved.
			Product product = EntityHelper.GetProductByLookup(new BusinessString(CodeText.Text), false);
			if (product == null)
			{
				UpdateFieldsForProduct(product);
				return;
			}
			PurchaseOrder po = EntityContext2.Load<PurchaseOrder>(CurrentTask.PurchaseOrderId);
			// At most one line per product is looked up, so scanning a product already on the
			// order adds to that line rather than making a new one.
			PurchaseOrderLine poLine = GetPurchaseOrderLineByItemId(po.Id, product.Id);

			try
			{
				if (poLine == null)
				{
					poLine = new PurchaseOrderLine();
					poLine.ItemId = product.Id;
					poLine.ItemDescription = product.Name;
					poLine.PurchaseOrderId = po.Id;
					poLine.Price = product.Cost;
					// A new line starts with Ordered equal to Received, so a transfer line records
					// what was actually issued.
					poLine.Received = Convert.ToInt32(QuantityText.Text);
					poLine.Ordered = poLine.Received;
				}
				else
				{
					// Each scan is cumulative: entering 2 then 3 for the same product leaves
					// Received at 5.
					poLine.Received += Convert.ToInt32(QuantityText.Text);
				}
			}
			catch(Exception ex) when (ex is FormatException || ex is OverflowException)
			{
				DisplayAlert("Quantity is invalid.");
				SetFocus(QuantityText);
				return;
			}

			// The save runs only after the quantity parses, so a bad quantity leaves the line
			// unsaved.
			poLine.EntityMapper.Save(poLine);

            // set the page up for the next product to be captured
            CurrentTask.SelectedLineId = null;
			CodeText.Text = "";
			DescriptionText.Text = "";
			SupplierText.Text = "";
			SupplierText.CssClass = "CssText";
			QuantityText.Text = "";
			// Accept stays disabled until a new code resolves to a product.
			AcceptButton.Enabled = false;

		}

		/// <summary>
		/// Update the page depending on whether or not a valid code has been entered
		/// </summary>
		/// <param name="id"></param>
		private void UpdateFieldsForProductId(BusinessId id)
		{
			Product product = BusinessRegistry.Factory.Load<Product>(id);
			UpdateFieldsForProduct(product);
		}

		/// <summary>
		/// Update the page depending on whether or not a valid product has been found
		/// </summary>
		/// <param name="lookupCode"></param>
		private void UpdateFieldsForProductLookup(BusinessString lookupCode)
		{
			// This lookup passes true where AcceptButton_Click passes false for the same helper.
			Product product = EntityHelper.GetProductByLookup(lookupCode,true);
			UpdateFieldsForProduct(product);
		}

		/// <summary>
		/// Update the page depending on whether or not a valid product has been found
		/// </summary>
		/// <param name="product"></param>
		private void UpdateFieldsForProduct(Product product)
		{
			string qtyText = "";
			if (product == null)
			{
				AcceptButton.Enabled = false;
				DescriptionText.Text = "Product not found";
				DescriptionText.CssClass = "CssErrorText";
				QuantityText.Text = "";
				SupplierText.Text = "";
				// The confirm script clicks NewItemButton by its client id, so it relies on that
				// button keeping the id "NewItemButton".
				DisplayNewItemPage();   // Ask the user if they want to create a new product
				return;
			}
			else
			{
				AcceptButton.Enabled = true;
				DescriptionText.CssClass = "CssText";
				CodeText.Text = product.LookupCode;
				DescriptionText.Text = product.Name;
				qtyText = "1";

				// Get the supplier related to the PO
				BusinessId supplierId = CurrentTask.SupplierId;
				// The supplier comes from the task, not from the product, so it shows which
				// supplier of this product matches the order's supplier.
				if (BusinessId.NullId(supplierId))
				{
					SupplierText.Text = "Not Specified";
					SupplierText.CssClass = "CssErrorText";
				}
				else
				{
					product.LoadAssociations();
					ProductSupplier productSupplier = (ProductSupplier)product.ProductSuppliers.Find(
						delegate(EVT.RetailFramework.Entity e) { return ((ProductSupplier) e).SupplierId == supplierId; } );
					if (productSupplier != null)
					{
						SupplierText.Text = productSupplier.SupplierMember.Name;
						SupplierText.CssClass = "CssText";
					}
					else
					{
						SupplierText.Text = "Supplier not found";
						SupplierText.CssClass = "CssErrorText";
					}
				}
			}
			QuantityText.Text = qtyText;
			SetFocus(QuantityText);
		}

		/// <summary>
		/// Update the page depending on whether or not a valid code has been entered
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void CodeText_TextChanged(object sender, System.EventArgs e)
		{
			UpdateFieldsForProductLookup(new BusinessString(CodeText.Text));
		}

		/// <summary>
		/// Display an alert message
		/// </summary>
		/// <param name="msg"></param>
		private void DisplayAlert(string msg)
		{
			String script;
			// msg is placed inside a single-quoted JavaScript string, so a message containing an
			// apostrophe would break the script.
			script = "<script language='javascript'> alert('" + msg + "');</script>";
			// The fixed key "MessageBox" means only one alert is registered for each response.
			ClientScript.RegisterStartupScript(GetType(), "MessageBox", script);
		}

		/// <summary>
		/// Display the new item page if the text box is left empty.
		/// </summary>
		private void DisplayNewItemPage()
		{	
			String script;
			script = "<script language='javascript'> var ok=confirm('Product not found.  Press OK to create a new product.');if (ok) document.getElementById('NewItemButton').click()</script>";
			ClientScript.RegisterStartupScript(GetType(), "ConfirmationBox", script);
		}

		/// <summary>
		/// Called when the New Item button is clicked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void NewItemButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("EditProduct.aspx?ReturnUrl=IssueTransferItem.aspx");
		}

	}
}
