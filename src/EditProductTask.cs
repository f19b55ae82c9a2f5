using System.Web;
using EVT.RetailFramework.BusinessTypes;

namespace HandheldApp
{
	/// <summary>
	/// Task state for the product edit page; both of its base arguments point to the same page.
	/// </summary>
	public class EditProductTask : Task
	{
	   
	    public EditProductTask() : base(@"inventory.htm", @"inventory.htm")
	    {
        }

	    // The Id of the product that we're editing.  If the ProductId is null, then
        // we are adding a product
        private BusinessId productId;

        public BusinessId ProductId
        {
            get { return productId; }
            set { productId = value; }
        }
    }
}
