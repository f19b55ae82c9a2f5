/*
 * First page of the customer registration flow. On the first request it starts the registration
 * task and shows the customer's name, email and phone. Next copies the fields into that customer
 * and goes to CustomerAddress.aspx. Finish copies the fields, saves the customer and completes the
 * task. Back completes the task without copying or saving. Next and Finish are enabled when both
 * names are filled in or an email is present, and this rule is checked again on every request.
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

	public class RegisterCustomer : TaskPage<RegistrationTask>
	{
		protected System.Web.UI.WebControls.TextBox idFirstText;
		protected System.Web.UI.WebControls.TextBox idLastText;
		protected System.Web.UI.WebControls.TextBox idEmailText;
		protected System.Web.UI.WebControls.TextBox idPhoneText;
		protected System.Web.UI.WebControls.RegularExpressionValidator EmailValidator;
		protected System.Web.UI.WebControls.Button idBackButton;
		protected System.Web.UI.WebControls.Button idNextButton;
		protected System.Web.UI.WebControls.Button idFinishButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				// The form is filled from the customer of the task that StartTask returns.
				RegistrationTask regTask = StartTask(true);
                Customer customer = regTask.Customer;
                idFirstText.Text = customer.FirstName;
                idLastText.Text = customer.LastName;
                idEmailText.Text = customer.EMail;
                idPhoneText.Text = customer.Phone;
            }
            // Evaluated on postbacks too, because typed text only arrives with one. For example,
            // first "Ann" with the last name and email empty gives false, while an email alone
            // gives true.
            bool nextButtonStatus = ((idFirstText.Text.Length != 0 && idLastText.Text.Length !=0) || idEmailText.Text.Length != 0);
            idNextButton.Enabled = nextButtonStatus;
            idFinishButton.Enabled = nextButtonStatus;
            SetFocus(idFirstText);
        }

		private void ClearFields()
		{
			idFirstText.Text = "";
			idLastText.Text = "";
			idEmailText.Text = "";
			idPhoneText.Text = "";
            //next and Finished buttons should be disabled
            //until the enter page fields have been entered
            idNextButton.Enabled = false;
            idFinishButton.Enabled = false;
            SetFocus(idFirstText);
		}

        protected void idBackButton_Click(object sender, EventArgs e)
        {
            // Back neither calls PopulateCustomer nor saves, so edits made on this page are not
            // written to the customer.
            CompleteTask();
        }

        /// <summary>
        /// Populate customer with information entered in form.
        /// </summary>
        /// <param name="customer">The customer object to be updated.</param>
		private void PopulateCustomer(Customer customer)
		{
			// The raw text is wrapped in the framework's business types before it is stored on the
			// customer.
			customer.FirstName = new BusinessString(idFirstText.Text);
			customer.LastName = new BusinessString(idLastText.Text);
			customer.EMail = new EmailAddress(idEmailText.Text);
			customer.Phone = new Phone(idPhoneText.Text);
		}

		protected void idNextButton_Click(object sender, System.EventArgs e)
		{
			Customer customer = CurrentTask.Customer;
			PopulateCustomer(customer);
			Response.Redirect("CustomerAddress.aspx");
		}

		protected void idFinishButton_Click(object sender, System.EventArgs e)
		{
			Customer customer = CurrentTask.Customer;
			PopulateCustomer(customer);
			// The save follows PopulateCustomer so the stored record holds this page's values;
			// Finish can save without the address page being visited.
			customer.EntityMapper.Save(customer);
            CompleteTask();
		}
	}
}
