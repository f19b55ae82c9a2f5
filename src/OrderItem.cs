/*
 * Adds a line to the task's purchase order or edits an existing line. The first load either opens
 * the selected line in edit mode, with the code box disabled, or fills the fields from a ProductId
 * in the request. Entering a code looks up the product and fills the fields from the order's
 * existing line for it, or else from the product and its record for the order's supplier. Unknown
 * codes get a browser prompt to create the product. Accept parses the typed values and saves the
 * line. The enabled state of the code box is the only mode flag: new lines clear the form for the
 * next entry, and edits return to the order details.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using EVT.RetailFramework;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;

namespace HandheldApp
{
	/// <summary>
	/// Page for adding or editing a purchase order line.
	/// </summary>
	public class OrderItem : TaskPage<PurchaseOrderTask>
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.HiddenField supplierIdField;
		protected System.Web.UI.HtmlControls.HtmlGenericControl TaskLabel;
		protected System.Web.UI.WebControls.TextBox CodeText;
		protected System.Web.UI.WebControls.TextBox DescriptionText;
		protected System.Web.UI.WebControls.TextBox SupplierText;
		protected System.Web.UI.WebControls.TextBox OrderedText;
		protected System.Web.UI.WebControls.TextBox ReceivedText;
		protected System.Web.UI.WebControls.TextBox CostText;
		protected System.Web.UI.WebControls.TextBox TaxRateText;
		protected System.Web.UI.WebControls.CheckBox SupplierMPQCheckBox;
		protected System.Web.UI.WebControls.Button BackButton;
		protected System.Web.UI.WebControls.Button AcceptButton;
		protected System.Web.UI.WebControls.Button NewItemButton;  
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// The supplier id is kept in a hidden field so the browser script in
				// DisplayNewItemPage can pass it on to the product editor.
				supplierIdField.Value = CurrentTask.SupplierId.Value.ToString();

				// If we're editing, need to load the existing record
				if (!BusinessId.NullId(CurrentTask.SelectedLineId))
				{
					// A disabled code box marks edit mode; AcceptButton_Click reads
					// CodeText.Enabled to decide where to go after saving.
					CodeText.Enabled = false;
					TaskLabel.InnerText = "Edit " + TaskLabel.InnerText;

					PurchaseOrderLine pol = BusinessRegistry.Factory.Load<PurchaseOrderLine>(CurrentTask.SelectedLineId);
					if (pol != null)
					{
						UpdateFieldsForPOLine(pol);
					}
					SetFocus(OrderedText);
				}
				else
				{
					// If our caller sent in a ProductId, initialize our fields with product data
					if (Request["ProductId"] != null)
					{
						SetFieldsForProductId(int.Parse(Request["ProductId"], CultureInfo.InvariantCulture));
					}
				}
			}
		}

		protected void BackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PODetails.aspx");
		}

		/// <summary>
		/// Finds the line of the given order that holds the given product; callers treat null as no
		/// such line.
		/// </summary>
		private PurchaseOrderLine GetPurchaseOrderLineByItemId(BusinessId purchaseOrderId, BusinessId itemId)
		{	
			IPurchaseOrderLineQuery po = BusinessRegistry.Factory.CreateEntity<PurchaseOrderLine>().Query;
			return (PurchaseOrderLine)po.QueryPurchaseOrderLineFromItemId(purchaseOrderId, itemId);
		}

		protected void AcceptButton_Click(object sender, System.EventArgs e)
		{
			BusinessId poId = CurrentTask.PurchaseOrderId;

			// A code that matches no product is reported as on a scan, and nothing is saved.
			Product product = EntityHelper.GetProductByLookup(new BusinessString(CodeText.Text), false);
			if (product == null)
			{
				ClearFields();
				DisplayNewItemPage();
				return;
			}

			// Purchase Order must exist already
			PurchaseOrder po = BusinessRegistry.Factory.Load<PurchaseOrder>(poId);

			// A product already on the order updates its existing line instead of adding a second
			// one, so its quantities, cost and tax are overwritten with the typed values.
			PurchaseOrderLine pol = this.GetPurchaseOrderLineByItemId(poId, product.Id);

			if (pol == null)
			{
				// This is a new POL item so we need to instantiate it
				pol = new PurchaseOrderLine();

				pol.ItemId = product.Id;
				pol.ItemDescription = product.Name;

				ProductSupplier productSupplier = GetProductSupplierFromProduct(product);

				pol.PurchaseOrderId = po.Id;

				if (productSupplier != null)
				{
					pol.OrderNumber = productSupplier.ReorderNumber;
				}
			}

			// badField and errorText are set before each parse, so the catch reports and focuses
			// the field that actually failed; keep each pair ahead of its conversion.
			Control badField = null;
			string errorText = "";

			try
			{
				// Record received amount
				badField = ReceivedText;
				errorText = "Quantity received is invalid.";
				pol.Received = Convert.ToInt32(ReceivedText.Text);						

				// Record ordered amount
				badField = OrderedText;
				errorText = "Quantity ordered is invalid.";
				pol.Ordered = Convert.ToInt32(OrderedText.Text);						

				// Record cost of purchase
				badField = CostText;
				errorText = "Cost is invalid.";

				// Correct the cost strings so they parse properly.
				string cost = Regex.Replace(CostText.Text, @"\s*\$?\s*(?<dollars>\d+)(?<cents>(.\d{1,2}))?", @"${dollars}${cents}");
				cost = Regex.Replace(cost, @",", "");

				// Text that still does not parse raises FormatException, which the catch turns
				// into the "Cost is invalid." alert.
				pol.Price = new BusinessMoney(Convert.ToDecimal(cost));
	
				// Save the tax rate
				badField = TaxRateText;
				errorText = "Tax rate is invalid.";
				// Removes a trailing percent sign and its spaces, so "7.25%" becomes "7.25" and
				// "8%" becomes "8"; text without a percent sign is parsed as typed.
				string rate = Regex.Replace(TaxRateText.Text, @"\s*(?<rate>\d+(.\d+))?\s*\%", @"${rate}");
				// The rate is stored as a percent number, which UpdateFieldsForPOLine divides by
				// 100 before showing it.
				pol.TaxRate = Convert.ToDouble(rate);
			}
			catch (Exception ex) when (ex is FormatException || ex is OverflowException)
			{ 
				DisplayAlert(errorText);
				SetFocus(badField);
				return;
			}

			pol.EntityMapper.Save(pol);

			// If user entered a new line, clear fields for the next log, otherwise
			// go back to the PODetails page with the updated information.
			if (CodeText.Enabled)
			{
				// Clearing the selected line and the code keeps the next scan from being treated
				// as an edit.
				CurrentTask.SelectedLineId = null;
				CodeText.Text = "";
				this.ClearFields();
			}
			else
			{
				// Edit mode reuses the Back handler to redirect to the order details.
				BackButton_Click(sender, e);
			}
		}
	
		private void UpdateFieldsForPOLine(PurchaseOrderLine pol)
		{
			if (pol != null)
			{
				AcceptButton.Enabled = true;
				CodeText.Text = pol.POProduct.LookupCode;
				DescriptionText.Text = pol.POProduct.Name;
				ProductSupplier supplier  = GetProductSupplierFromProduct(pol.POProduct);
				if (supplier != null)
				{
					SupplierText.Text = supplier.SupplierMember.Name;
				}
				// Note that the order multiple is NOT used for the POL item entry, use quantity ordered instead.
				CostText.Text = pol.Price.Value.ToString("C");
				// TaxRate is a percent and the "P" format multiplies by 100, so 7.25 becomes
				// 0.0725 and is shown as about 7.25 %.
				double taxPercent = (pol.TaxRate / 100.0);
				TaxRateText.Text = taxPercent.ToString("P");
				OrderedText.Text = pol.Ordered.ToString();
				ReceivedText.Text = pol.Received.ToString();
			}
			else // Blank the fields
			{
				ClearFields();
			}
		}

		private void ClearFields()
		{
			// Accept stays disabled until a product is loaded again; the code box is left as it
			// is, and callers clear it themselves when needed.
			AcceptButton.Enabled = false;
			DescriptionText.Text = "";
			OrderedText.Text = "";
			ReceivedText.Text = "";
			CostText.Text = "";
			SupplierText.Text = "";
			TaxRateText.Text = "";
		}
		
		protected void CodeText_TextChanged(object sender, System.EventArgs e)
		{
			SetFieldsForNewCode(CodeText.Text);
		}

		private void SetFieldsForNewCode(string lookupCode)
		{
			Product product = EntityHelper.GetProductByLookup(new BusinessString(lookupCode), true);

			if (product == null)
			{
				ClearFields();
				DisplayNewItemPage();
			}
			else
			{
				SetFieldsForProduct(product);
			}
		}

		private void SetFieldsForProductId(int productId)
		{
			// Load the product by id
			Product product = BusinessRegistry.Factory.Load<Product>(new BusinessId(productId));

			if (product == null)
			{
				ClearFields();
			}
			else
			{
				SetFieldsForProduct(product);
			}
		}

		private void SetFieldsForProduct(Product product)
		{
			// If the product is already in the PO, load that instead

			PurchaseOrderLine pol = this.GetPurchaseOrderLineByItemId(CurrentTask.PurchaseOrderId, product.Id);

			// An existing line takes precedence over the product and supplier defaults, so
			// rescanning a product already on the order shows its saved values.
			if (pol != null)
			{
				// PO record found, set the fields to the existing values.
				this.UpdateFieldsForPOLine(pol);
				return;
			}

			// New line item: init fields from the product.
			CodeText.Text = product.LookupCode;
			DescriptionText.Text = product.Name;
			ReceivedText.Text = "0";

			// Defaults
			double taxRate = 0;
			decimal cost = product.Cost.Value;
			int orderCount = 1;
			string supplierName = "";

			// Check the supplier record
			ProductSupplier supplier = GetProductSupplierFromProduct(product);

			if (supplier == null)
			{
				// The browser shows this as a confirm box; Cancel blanks the fields and disables
				// Accept on the client through the DisplayConfirm script.
				DisplayConfirm(string.Format("Warning: Product {0} - {1} not available from the supplier for this PO.", product.LookupCode, product.Name));
			}
			else
			{
				supplierName = supplier.SupplierMember.Name;
				if (SupplierMPQCheckBox.Checked)
				{
					// With the check box ticked, the suggested quantity is the supplier's master
					// pack quantity instead of 1.
					orderCount = supplier.MasterPackQuantity;
				}
				cost = supplier.Cost.Value;
				// For example, a supplier rate of 8 becomes 0.08 and is shown by "P" as about 8 %.
				taxRate = supplier.TaxRate / 100.0;  // convert from percent
			}
			SupplierText.Text = supplierName;
			OrderedText.Text = orderCount.ToString();
			CostText.Text = cost.ToString("C");
			TaxRateText.Text = taxRate.ToString("P");

			AcceptButton.Enabled = true;
			SetFocus(OrderedText);
		}

		private ProductSupplier GetProductSupplierFromProduct(Product product)
		{
			// When the task has no supplier, callers treat the product as not available from any
			// supplier.
			if (BusinessId.NullId(CurrentTask.SupplierId)) return null;

			// Associations are loaded before ProductSuppliers is read; the first supplier record
			// matching the task's supplier is returned.
			product.LoadAssociations();
			return (ProductSupplier)product.ProductSuppliers.Find(delegate(Entity e) 
				{ return ((ProductSupplier) e).SupplierId == CurrentTask.SupplierId; });
		}

		/// <summary>
		/// Makes text fit inside a single-quoted JavaScript string. Backslashes are doubled first
		/// so the escapes added later are not doubled again, and "&lt;" becomes \x3C so a message
		/// containing "&lt;/script&gt;" cannot end the script block.
		/// </summary>
		private static string EscapeForScript(string text)
		{
			if (text == null)
				return "";
			return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"")
				.Replace("\r", "\\r").Replace("\n", "\\n").Replace("<", "\\x3C");
		}

		private void DisplayAlert(string msg)
		{
			string javaScript = "<script language='javascript'> alert('" + EscapeForScript(msg) + "');</script>";
			// ASP.NET registers a given type and key only once per request, so a second alert in
			// the same request is not added.
			ClientScript.RegisterStartupScript(this.GetType(),"MessageBox", javaScript);
		}


		private void DisplayConfirm(string msg)
		{
			// Cancel blanks the fields and disables Accept in the browser, as ClearFields does on
			// the server; the element names must match the control IDs inside Form1.
			string javaScript = 
				"<script language='javascript'> if (!confirm('" + EscapeForScript(msg) + "'))" +
				"{document.forms.Form1.DescriptionText.value=\"\";" +
				"document.forms.Form1.SupplierText.value=\"\";" +
				"document.forms.Form1.OrderedText.value=\"\";" +
				"document.forms.Form1.ReceivedText.value=\"\";" +
				"document.forms.Form1.CostText.value=\"\";" +
				"document.forms.Form1.TaxRateText.value=\"\";" +
				"document.forms.Form1.AcceptButton.disabled=true;}</script>";

			ClientScript.RegisterStartupScript(this.GetType(),"ConfirmMessage", javaScript);
		}
	
		protected void DetailsButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("OrderItemDetails.aspx");
		}

		private void DisplayNewItemPage()
		{ 
			string javaScript = "<script language='javascript'> var ok=confirm('Product not found.  Press OK to create a new product.');" +
				"if (ok) window.location.assign('EditProduct.aspx?ReturnUrl=OrderItem.aspx&LookupCode=' + encodeURIComponent(document.forms.Form1.CodeText.value) + '&SupplierId=' + document.forms.Form1.supplierIdField.value);</script>";

			ClientScript.RegisterStartupScript(this.GetType(),"ConfirmationBox", javaScript);
		}
	
		protected void NewItemButton_Click(object sender, System.EventArgs e)
		{
			// Unlike the browser prompt, this redirect passes the code but no SupplierId.
			Response.Redirect("EditProduct.aspx?ReturnUrl=OrderItem.aspx&LookupCode=" + HttpUtility.UrlEncode(CodeText.Text));
		}
	}
}
