/*
 * Shows a product's name and its five price levels for a typed lookup code. Both the code box's
 * text-change event and the search button run FindPrices, which clears the price fields when the
 * code is empty or matches no product.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using EVT.RetailFramework;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.Logging;

namespace HandheldApp
{
	public class Pricing : TaskPage<PricingTask>
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox idCodeText;
		protected System.Web.UI.WebControls.TextBox idProductName;
		protected System.Web.UI.WebControls.TextBox idBasePriceText;
		protected System.Web.UI.WebControls.TextBox idPriceAText;
		protected System.Web.UI.WebControls.TextBox idPriceBText;
		protected System.Web.UI.WebControls.TextBox idPriceCText;
		protected System.Web.UI.WebControls.TextBox idMSRPText;
		protected System.Web.UI.WebControls.Button idBackButton;
		protected System.Web.UI.WebControls.Button idSearchButton;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{ 
				// Focus is set only on first load; later postbacks leave it where the browser put
				// it.
				SetFocus(idCodeText);
			}
		}

		protected void idBackButton_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("main.htm");
		}

		protected void ClearFields()
		{
			idProductName.Text = "";
			idBasePriceText.Text = "";
			idPriceAText.Text = "";
			idPriceBText.Text = "";
			idPriceCText.Text = "";
			idMSRPText.Text = "";
		}

		/// <summary>
		/// The code box is never cleared, so the user can correct what they typed and search again.
		/// </summary>
		protected void FindPrices()
		{
			if (idCodeText.Text.Length == 0)
			{
				ClearFields();
				return;
			}

			Product product = EntityHelper.GetProductByLookup(new BusinessString(idCodeText.Text), true);
			if (product == null)
			{
				ClearFields();
				return;
			}

			idProductName.Text = product.Name;
			// "C" formats in the server's current culture: for example, 12.5 shows as $12.50 under
			// en-US. These fields are only displayed and are never parsed back.
			idBasePriceText.Text = ((decimal) product.Price.Base).ToString("C");
			idPriceAText.Text = ((decimal) product.Price.Level1).ToString("C");
			idPriceBText.Text = ((decimal) product.Price.Level2).ToString("C");
			idPriceCText.Text = ((decimal) product.Price.Level3).ToString("C");
			idMSRPText.Text = ((decimal) product.Price.MSRP).ToString("C");
		}

		protected void idCodeText_TextChanged(object sender, System.EventArgs e)
		{
			FindPrices();
		}

		protected void idSearchButton_Click(object sender, System.EventArgs e)
		{
			FindPrices();
		}
	}
}
