/*
 * Edits the address of the registration task's customer as one step of a multi-page registration
 * flow. On the first request it copies the customer's address into the text boxes. Each button
 * first writes the text boxes back through UpdateCustomerData, so every exit carries the edits on
 * the shared customer object. Back then goes to RegisterCustomer.aspx and Next goes to
 * CustomerAddress's follow-on page CustomerGroups.aspx. Finish saves the customer and completes
 * the task.
 */
namespace HandheldApp
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;

	using EVT.RetailFramework;
	using EVT.RetailFramework.BusinessTypes;
	using EVT.RetailFramework.Entities;
	using EVT.RetailFramework.Logging;

	public class CustomerAddress : TaskPage<RegistrationTask>
	{
		protected System.Web.UI.WebControls.TextBox idAddressText1;
		protected System.Web.UI.WebControls.TextBox idAddressText2;
		protected System.Web.UI.WebControls.TextBox idCityText;
		protected System.Web.UI.WebControls.TextBox idStateText;
		protected System.Web.UI.WebControls.TextBox idZipText;
		protected System.Web.UI.WebControls.TextBox idCountryText;
		protected System.Web.UI.WebControls.Button idBackButton;
		protected System.Web.UI.WebControls.Button idNextButton;
		protected System.Web.UI.WebControls.Button idFinishButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Fill the boxes only on the first request. Refilling on a postback would overwrite
			// what the user typed before the click handlers read it.
			if (!IsPostBack)
			{
				Customer customer = CurrentTask.Customer;
				// A customer without an address leaves the boxes empty; UpdateCustomerData creates
				// the Address object later.
				if (customer.Address != null)
				{
					idAddressText1.Text = customer.Address.Address1;
					idAddressText2.Text = customer.Address.Address2;
					idCityText.Text = customer.Address.City;
					idStateText.Text = customer.Address.State;
					idZipText.Text = customer.Address.Zip;
					idCountryText.Text = customer.Address.Country;
				}
			}
		}
		
        /// <summary>
        /// Update customer with data entered on form.
        /// </summary>
        /// <param name="customer">customer object to be updated</param>
		private void UpdateCustomerData(Customer customer)
		{
			// Creates the address on demand so the six assignments below never dereference null,
			// for example for a new customer who clicks Next here.
			if (customer.Address == null)
			{
				customer.Address = new Address();
			}
			customer.Address.Address1 = idAddressText1.Text;
			customer.Address.Address2 = idAddressText2.Text;
			customer.Address.City = idCityText.Text;
			customer.Address.State = idStateText.Text;
			customer.Address.Zip = idZipText.Text;
			customer.Address.Country = idCountryText.Text;
		}

		protected void idBackButton_Click(object sender, System.EventArgs e)
		{
			Customer customer = CurrentTask.Customer;
			// The edits are copied first because Response.Redirect ends this request.
			UpdateCustomerData(customer);
			Response.Redirect("RegisterCustomer.aspx");
		}

		protected void idNextButton_Click(object sender, System.EventArgs e)
		{
			Customer customer = CurrentTask.Customer;
			UpdateCustomerData(customer);
			Response.Redirect("CustomerGroups.aspx");
		}

		protected void idFinishButton_Click(object sender, System.EventArgs e)
		{
			Customer customer = CurrentTask.Customer;
			UpdateCustomerData(customer);
			// The save comes after UpdateCustomerData so the stored record includes the address,
			// and CompleteTask runs only after the save returns.
			customer.EntityMapper.Save(customer);
			CompleteTask();
		}
	}
}
