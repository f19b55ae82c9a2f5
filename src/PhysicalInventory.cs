/*
 * Records counted quantities against the task's physical inventory sheet. Entering a code looks
 * the product up, shows its name with a quantity of 1 and enables Save; an unknown code prompts in
 * the browser to create the product. Save finds the sheet entry by lookup code and then by alias.
 * When no entry matches and the task allows it, Save builds a new entry from the product row. Save
 * then adds the typed quantity to the stored count, stamps the task's initials and saves. Each
 * outcome is logged with the initials, and the form is cleared only after a successful save.
 */
using System;
using EVT.RetailFramework;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.Logging;
using EVT.RetailFramework.BusinessTypes;
using System.Data;
using System.Web.UI;

namespace HandheldApp
{
	/// <summary>
	/// Page for counting products against a physical inventory sheet.
	/// </summary>
	public class PhysicalInventory : TaskPage<InventorySheetTask>
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox idCodeText;
		protected System.Web.UI.WebControls.TextBox idDescriptionText;
		protected System.Web.UI.WebControls.TextBox idQuantityText;
		protected System.Web.UI.WebControls.Button idBackButton;
		protected System.Web.UI.WebControls.Button idClearButton;
		protected System.Web.UI.WebControls.Button idDisplaySheetButton;
		protected System.Web.UI.WebControls.Button idSaveButton;
		protected System.Web.UI.WebControls.Button NewItemButton;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
				SetFocus(idCodeText);
		}

		private void ClearFields()
		{
			idCodeText.Text = "";
			idQuantityText.Text = "";
			idDescriptionText.Text = "";
			idSaveButton.Enabled = false;
			SetFocus(idCodeText);
		}

		protected void idClearButton_Click(object sender, System.EventArgs e)
		{
			ClearFields();
		}

		protected void idBackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PhysicalInventoryList.aspx");
		}

		/// <summary>
		/// Tries the sheet entry by lookup code first and then by alias with the same text; returns
		/// null when neither matches.
		/// </summary>
		private PhysicalInventoryEntry GetPhysicalInventoryEntryForLookupCode(BusinessId physicalInventoryId, BusinessString lookupCode, bool addNewEntry)
		{
			PhysicalInventoryEntry entry;

			IPhysicalInventoryEntryQuery entryQuery = BusinessRegistry.Factory.CreateEntity<PhysicalInventoryEntry>().Query;

			// First attempt to locate by lookup code, and failing that by alias
			entry = (PhysicalInventoryEntry)entryQuery.QueryPhysicalInventoryEntryFromLookupCode(physicalInventoryId, lookupCode);

			if (entry == null)
			{
				entry = (PhysicalInventoryEntry)entryQuery.QueryPhysicalInventoryEntryFromAlias(physicalInventoryId, lookupCode);
			}
			return entry;
		}

		protected void idSaveButton_Click(object sender, System.EventArgs e)
		{
			BusinessId physicalInventoryId = CurrentTask.InventorySheetId;
			Logger.LogTrace(LogCategory.Task, "Save Physical Inventory Entry", string.Format("{0}: Called save for item {1}", CurrentTask.Initials, idCodeText.Text));
			PhysicalInventoryEntry entry = GetPhysicalInventoryEntryForLookupCode(physicalInventoryId, new BusinessString(idCodeText.Text), true);

			// Entry not on the worksheet yet: add it if allowed
			if (entry == null)
			{
				// Only TriState.True allows adding; any other value rejects products that are not
				// already on the sheet.
				if (CurrentTask.AddToWorkSheet == TriState.True)
				{
					string[] fields = new string[] { "Id", "Base", "Cost" };
					// Only the Id, Base and Cost columns are fetched, and the first returned row
					// supplies the new entry.
					DataSet productData = DBEntityMapper.GetMapper<Product>().Search("LookupCode", idCodeText.Text, fields, "LookupCode");

					// Covers a null result, a result without tables and an empty table with the
					// same "not found" path.
					if (productData == null || productData.Tables.Count == 0 || productData.Tables[0].Rows.Count == 0) 
					{
						DisplayAlert(string.Format("Product {0} was not found.", idCodeText.Text));
						SetFocus(idCodeText);
						Logger.LogTrace(LogCategory.Task, "Save Physical Inventory Entry", string.Format("{0}: Save failed. Product {1} not found in item table", CurrentTask.Initials, idCodeText.Text));
						return;
					}

					entry = BusinessRegistry.Factory.CreateEntity<PhysicalInventoryEntry>();

					entry.PhysicalInventoryId = physicalInventoryId;
					entry.ProductId = new BusinessId(Convert.ToInt32(productData.Tables[0].Rows[0][fields[0]]));
					// The Base column becomes the entry's price and the Cost column its cost.
					entry.Price = new BusinessMoney(Convert.ToDecimal(productData.Tables[0].Rows[0][fields[1]]));
					entry.Cost  = new BusinessMoney(Convert.ToDecimal(productData.Tables[0].Rows[0][fields[2]]));
					entry.LocationId = new BusinessId(0);
					// A new entry starts at location 0 with a count of 0, so the addition below
					// leaves exactly the typed quantity.
					entry.QuantityCounted = 0;
					Logger.LogTrace(LogCategory.Task, "Save Physical Inventory Entry", string.Format("{0}: Product {1} not on worksheet, adding.", CurrentTask.Initials, idCodeText.Text));
				}
				else
				{
					DisplayAlert(string.Format("Product {0} is not available on this worksheet.", idCodeText.Text));
					SetFocus(idCodeText);
					Logger.LogTrace(LogCategory.Task, "Save Physical Inventory Entry", string.Format("{0}: Save failed. Product {1} not on worksheet, add disabled.", CurrentTask.Initials, idCodeText.Text));
					return;
				}
			}

			// Update the counted quantity and save
			if (entry != null)
			{
				// Record count
				int newQuantityCounted;

				if (int.TryParse(idQuantityText.Text, out newQuantityCounted))
				{
					// Counts accumulate instead of being replaced: an entry at 5 with 3 typed
					// becomes 8. A signed value such as -2 also parses and lowers the count.
					entry.QuantityCounted += newQuantityCounted;
				}
				else
				{
					DisplayAlert("Quantity is invalid");
					SetFocus(idQuantityText);
					Logger.LogTrace(LogCategory.Task, "Save Physical Inventory Entry", string.Format("{0}: Product {1} not added, invalid quantity ({2}).", CurrentTask.Initials, idCodeText.Text, idQuantityText.Text));
					return;
				}

				// A failed save is logged and shown, and the fields are kept so the user can
				// retry.
				try
				{
					entry.Initials = new BusinessString(CurrentTask.Initials);
					entry.EntityMapper.Save(entry);
					Logger.LogTrace(LogCategory.Task, "Save Physical Inventory Entry", string.Format("{0}: Product {1} saved with count of {2}.", CurrentTask.Initials, idCodeText.Text, entry.QuantityCounted));
				}
				catch (Exception ex)
				{
					Logger.LogException(LogCategory.Task, ex, "Unable to save physical inventory entry");
					DisplayAlert(string.Format("Unable to save entry: {0}", ex.Message));
					SetFocus(idQuantityText);
					return;   
				}
			}

			// Clear fields for the next entry
			ClearFields();
		}

		protected void idCodeText_TextChanged(object sender, System.EventArgs e)
		{
			// A new product code has been entered.

			if (idCodeText.Text.Length == 0)
			{
				idSaveButton.Enabled = false;
				return;
			}

			// The "not found" text and the disabled Save stay unless the lookup below succeeds.
			idDescriptionText.Text = "Product not found";
			idSaveButton.Enabled = false;


			// See if product exists using its lookup code... if not, try to find product with matching alias
			Product product = EntityHelper.GetProductByLookup(new BusinessString(idCodeText.Text), true);

			if (product != null)
			{
				// Product found, put info up on the screen
				idCodeText.Text = product.LookupCode;
				idDescriptionText.Text = product.Name;
				idQuantityText.Text = "1";
				idSaveButton.Enabled = true;
			}
			else 
			{
				// Confirmation for entry... 
				DisplayNewItemPage();
			}
		}

		/// <summary>
		/// Backslashes are escaped first, then quotes and line breaks, so the message fits inside a
		/// single-quoted script string; "&lt;" becomes \x3C so "&lt;/script&gt;" cannot end the
		/// block.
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
			ClientScript.RegisterStartupScript(this.GetType(),"MessageBox", javaScript);
		}

		private void DisplayNewItemPage()
		{ 
			string javaScript = "<script language='javascript'> var ok=confirm('Product not found.  Press OK to create a new product.');" +
				"if (ok) document.getElementById('NewItemButton').click()</script>";

			ClientScript.RegisterStartupScript(this.GetType(),"ConfirmationBox", javaScript);
		}

		protected void NewItemButton_Click(object sender, System.EventArgs e)
		{
			// The typed code is not passed on, so the product editor opens empty and returns here
			// afterwards.
			Response.Redirect("EditProduct.aspx?ReturnUrl=PhysicalInventory.aspx");
		}

		protected void idDisplaySheetButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PhysicalInventorySheet.aspx");
		}
	}
}
