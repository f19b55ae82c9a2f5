/*
 * Lets the user pick an open physical inventory sheet, view its description and opening date,
 * enter initials, choose whether to add to the worksheet, and move on to counting. On the first
 * request it starts the task, fills the dropdown from the open-inventory query, and restores the
 * earlier selection, check box and initials from the InventorySheetTask. Postback handlers write
 * each change back to that task, and Page_Load reads it again on later first loads. The Count
 * button proceeds only when initials are stored on the task.
 */
namespace HandheldApp
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using System.Globalization;

	using EVT.RetailFramework;
	using EVT.RetailFramework.BusinessTypes;
	using EVT.RetailFramework.Entities;
	using EVT.RetailFramework.Logging;

	public class PhysicalInventoryList : TaskPage<InventorySheetTask>
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.HtmlControls.HtmlTable formTable;
		protected System.Web.UI.WebControls.DropDownList idReferenceDropDown;
		protected System.Web.UI.WebControls.TextBox idOpenedText;
		protected System.Web.UI.WebControls.TextBox idDescriptionText;
		protected System.Web.UI.WebControls.TextBox idInitialsText;
		protected System.Web.UI.WebControls.CheckBox idAddToWorkSheetCheck;
		protected System.Web.UI.HtmlControls.HtmlGenericControl nosheet;
		protected System.Web.UI.WebControls.Button idCancelButton;
		protected System.Web.UI.WebControls.Button idDisplayWorksheetButton;
		protected System.Web.UI.WebControls.Button idCountButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Setup runs on the first request only; on postbacks the dropdown keeps its items
			// through view state.
			if (!IsPostBack)
			{
				// The task is started before CurrentTask is read below.
				this.StartTask(true);
				LoadReferenceCombo();
				// An empty dropdown means no open sheets, so the form and the Count and Display
				// buttons are hidden and the nosheet message is shown.
				if (idReferenceDropDown.Items.Count == 0)
				{
					nosheet.Visible = true;
					formTable.Visible = false;
					idCountButton.Visible = false;
					idDisplayWorksheetButton.Visible = false;
				}
				try
				{
					// Unknown is the task constructor's default, so a fresh task defaults to
					// adding to the worksheet, while an explicit True or False chosen earlier is
					// kept.
					if (CurrentTask.AddToWorkSheet == TriState.Unknown)
					{
						CurrentTask.AddToWorkSheet = TriState.True;
					}
					idAddToWorkSheetCheck.Checked = (CurrentTask.AddToWorkSheet == TriState.True);
					BusinessId inventorySheetId = CurrentTask.InventorySheetId;
					// With no sheet stored yet, the first item, which has the lowest Reference, is
					// taken. For example, items "A-1" with Id 7 and "B-2" with Id 3 store 7.
					if ((BusinessId.NullId(inventorySheetId)) && (idReferenceDropDown.Items.Count > 0))
					{
						idReferenceDropDown.SelectedIndex = 0;
						CurrentTask.InventorySheetId = new BusinessId(Int32.Parse(idReferenceDropDown.SelectedValue, CultureInfo.InvariantCulture));
					}
					if (!BusinessId.NullId(CurrentTask.InventorySheetId))
					{
						// The stored id is turned into an invariant string to match the Id values
						// bound in LoadReferenceCombo, and that item is reselected.
						idReferenceDropDown.SelectedIndex = idReferenceDropDown.Items.IndexOf(idReferenceDropDown.Items.FindByValue(((int)CurrentTask.InventorySheetId).ToString(CultureInfo.InvariantCulture)));
						UpdatePageByPhysicalInventoryId(CurrentTask.InventorySheetId);
					}
					if (CurrentTask.Initials != null)
					{
						idInitialsText.Text = CurrentTask.Initials.ToString();
					}
				}
				catch (Exception exc)
				{
					// Any failure during setup is logged and the task is cleared rather than left
					// half-initialised.
					Logger.LogException(LogCategory.UserInterface, exc, "PhysicalInventoryList.Page_Load");

					ClearTask();
				}
			}
		}

		private System.Data.DataSet GetPhysicalInventoryListDataSet()
		{
			// These column names must include the Reference and Id fields that LoadReferenceCombo
			// binds as text and value.
			string[] headers = new String[] { "Id", "Reference", "Description", "OpenedDate" };

			IPhysicalInventoryQuery query =
				BusinessRegistry.Factory.CreateEntity<EVT.RetailFramework.Entities.PhysicalInventory>().Query;
			return query.QueryOpenPhysicalInventories(headers, 0, 25);
		}

		private void LoadReferenceCombo()
		{
			DataSet ds = GetPhysicalInventoryListDataSet();
			// A null or tableless result leaves the dropdown empty, which Page_Load treats as no
			// open sheets.
			if ((ds != null) && (ds.Tables.Count > 0))
			{
				DataView dv = ds.Tables[0].DefaultView;
				// Sorting by Reference fixes the item order that index 0 in Page_Load relies on.
				dv.Sort = "Reference";
				idReferenceDropDown.DataSource = dv;
				idReferenceDropDown.DataTextField = "Reference";
				idReferenceDropDown.DataValueField = "Id";
				idReferenceDropDown.DataBind();
			}
		}

		private void UpdatePageByPhysicalInventoryId(BusinessId inventorySheetId)
		{
			String description = "";
			String opened = "";
			bool countEnabled = false;
			//Get the physical inventory record for the selected ID
			EVT.RetailFramework.Entities.PhysicalInventory physInv = BusinessRegistry.Factory.Load<EVT.RetailFramework.Entities.PhysicalInventory>(inventorySheetId);
			// When physInv is null, the fields stay blank and Count is disabled; only a loaded
			// sheet enables counting.
			if (physInv != null)
			{
				description = physInv.Description;
				opened = Convert.ToString(physInv.OpenedDate);
				countEnabled = true;
			}
			//Update the page fields
			idDescriptionText.Text = description;
			idOpenedText.Text = opened;
			idCountButton.Enabled = countEnabled;
		}

		protected void idReferenceDropDown_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stores the new choice on the task so a later first load reselects it.
			CurrentTask.InventorySheetId = new BusinessId(Int32.Parse(idReferenceDropDown.SelectedValue));
			UpdatePageByPhysicalInventoryId(CurrentTask.InventorySheetId);
		}

		protected void idCountButton_Click(object sender, System.EventArgs e)
		{
			//If the user has not entered their initials, they are not allowed to continue
			if (String.IsNullOrEmpty(CurrentTask.Initials))
			{
				// The check reads the task's Initials, which only idInitialsText_TextChanged sets,
				// not the text box itself.
				DisplayAlert("Please enter your initials.");
				this.SetFocus(this.idInitialsText);
			}
			else
			{
				Response.Redirect("PhysicalInventory.aspx");
			}
		}

		protected void idCancelButton_Click(object sender, System.EventArgs e)
		{
			this.ClearTask();
			// Cancel and ImageButton1 behave the same: the task is cleared and the user returns to
			// inventory.htm.
			Response.Redirect("inventory.htm");
		}

		protected void ImageButton1_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			this.ClearTask();
			Response.Redirect("inventory.htm");
		}

		protected void idAddToWorkSheetCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			// An explicit True or False is stored so Page_Load's Unknown default never overrides
			// the user's choice.
			if (idAddToWorkSheetCheck.Checked)
			{
				CurrentTask.AddToWorkSheet = TriState.True;
			}
			else
			{
				CurrentTask.AddToWorkSheet = TriState.False;
			}
		}

		protected void idDisplayWorksheetButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("PhysicalInventorySheet.aspx");
		}

		protected void idInitialsText_TextChanged(object sender, System.EventArgs e)
		{
			CurrentTask.Initials = idInitialsText.Text;
		}

		private void DisplayAlert(String msg)
		{
			String csname = "MessageBox";
			// The message is placed inside a single-quoted alert call. Registering a second script
			// under the same type and "MessageBox" key in one request has no further effect.
			String javascript = "<script language='javascript'> alert('" + msg + "');</script>";
			ClientScript.RegisterStartupScript(GetType(), csname, javascript);
		}
	}
}
