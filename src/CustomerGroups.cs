/*
 * Lets a customer being registered pick subscriber groups and confirm an e-mail address, then
 * saves the choices. On the first load it fills the e-mail box from the task's customer and builds
 * a check box list from the Id and Name of every subscriber group, ticking the groups the customer
 * already belongs to. SaveGroups rebuilds the customer's memberships from the ticked boxes and is
 * shared by both buttons. Back keeps the choices only in memory on the task's customer and returns
 * to the address page. Finish, or a group table with no rows, saves the customer and its
 * memberships and completes the task.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using EVT.RetailFramework;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;

namespace HandheldApp
{
	/// <summary>
	/// Registration page for selecting the subscriber groups of a customer.
	/// </summary>
	public class CustomerGroups : TaskPage<RegistrationTask>
	{
		protected System.Web.UI.WebControls.TextBox idEmailText;
		protected System.Web.UI.WebControls.CheckBoxList idGroupCheckBoxList;
		protected System.Web.UI.WebControls.Button idBackButton;
		protected System.Web.UI.WebControls.Button idFinishButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				Customer customer = CurrentTask.Customer;

				if (!BusinessType.IsNull(customer.EMail))
				{
					idEmailText.Text = customer.EMail;
				}

				string[] fieldNames = { "Id", "Name" };
				// Only the Id and Name columns are requested, and the list is filled in the row
				// order that comes back.
				DataSet groupData = DBEntityMapper.GetMapper<SubscriberGroup>().GetDataSet(fieldNames, fieldNames[1]);
				if (groupData.Tables[0].Rows.Count == 0)
				{
					// With no groups there is nothing to choose, so the customer is saved and the
					// task completed at once; SaveGroups then leaves an empty membership
					// collection.
					SaveCustomer();
				}
				else
				{
					foreach (DataRow groupRow in groupData.Tables[0].Rows)
					{
						string groupName = groupRow[fieldNames[1]] as string;
						int groupId = Convert.ToInt32(groupRow[fieldNames[0]]);
						// Rows whose name is not a string or whose id is 0 get no check box.
						if (groupName != null && groupId != 0)
						{
							idGroupCheckBoxList.Items.Add(new ListItem(groupName, groupId.ToString()));
							if (IsGroupMember(customer, groupId))
							{
								ListItem item = idGroupCheckBoxList.Items.FindByValue(groupId.ToString());
								if (item != null)
									item.Selected = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A linear scan of the customer's memberships that skips entries without a GroupId and
		/// returns false when there is no collection at all.
		/// </summary>
		private bool IsGroupMember(Customer customer, int groupId)
		{
			if (customer.GroupMemberships != null)
			{
				foreach (GroupMembership membership in customer.GroupMemberships)
				{
					if (membership.GroupId != null && membership.GroupId.Value == groupId)
					{
						return true;
					}
				}
			}

			return false;
		}

		private void SaveGroups(Customer customer)
		{
			// The e-mail box is kept on the customer along with the choices.
			customer.EMail = new EmailAddress(idEmailText.Text);
			// The collection is replaced rather than edited, so unticked groups drop out: ticking
			// groups 3 and 7 gives exactly two memberships.
			customer.GroupMemberships = new EntityCollection();
			foreach (ListItem item in idGroupCheckBoxList.Items)
			{
				if (item.Selected)
				{
					GroupMembership newMembership = BusinessRegistry.Factory.CreateEntity<GroupMembership>();
					newMembership.PartyId = customer.Id;
					// The item value is the group id string written by Page_Load, so int.Parse
					// sees only numbers produced here.
					newMembership.GroupId = new BusinessId(int.Parse(item.Value));
					newMembership.MembershipState = MembershipState.Full;
					customer.GroupMemberships.Add(newMembership);
				}
			}
		}

		protected void idBackButton_Click(object sender, System.EventArgs e)
		{
			Customer customer = CurrentTask.Customer;
			SaveGroups(customer);
			Response.Redirect("CustomerAddress.aspx");
		}

		protected void idFinishButton_Click(object sender, System.EventArgs e)
		{
			SaveCustomer();
		}
		
		private void SaveCustomer()
		{
			Customer customer = CurrentTask.Customer;

			SaveGroups(customer);
			// The customer is saved before the memberships because the memberships were built with
			// the customer.Id read before this save; the loop copies the id again before saving
			// each one.
			customer.EntityMapper.Save(customer);

			foreach (GroupMembership membership in customer.GroupMemberships)
			{
				membership.PartyId = customer.Id;
				membership.EntityMapper.Save(membership);
			}

			CompleteTask();
		}
	}
}
