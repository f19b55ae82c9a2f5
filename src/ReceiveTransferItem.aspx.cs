/*
 * Receives items for a transfer-in task in the same way the purchase order receive page does. A
 * code typed, scanned or passed in as ProductId is resolved to a product, and the description,
 * supplier and a suggested quantity are shown. Accept adds the quantity to the order line for that
 * product, or creates a new line. Lines are found and saved as PurchaseOrderLine entities under
 * the task's PurchaseOrderId. Unlike the purchase order page, there is no master pack option, and
 * the suggested quantity is always 1.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;

namespace HandheldApp
{
    /// <summary>
    /// CurrentTask is the shared TransferInTask; its PurchaseOrderId, SupplierId and SelectedLineId
    /// are read here, and SelectedLineId is cleared after each save or on Back.
    /// </summary>
    public class ReceiveTransferItem : TaskPage<TransferInTask>
    {
        // Url of the page to return to
        private string returnUrl;

        protected HtmlForm Form1;
        protected TextBox CodeText;
        protected TextBox DescriptionText;
        protected TextBox SupplierText;
        protected TextBox QuantityText;
        protected Button BackButton;
        protected Button NewItemButton;
        protected Button LookupButton;
        protected Button AcceptButton;

        // Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Setup happens only on the first request; later postbacks rely on view state for the
            // controls and returnUrl.
            if (!IsPostBack)
            {
                // Only a URL that passes IsLocalUrl is kept; otherwise Back goes to
                // SelectTransferIn.aspx.
                if (Request["ReturnUrl"] != null && IsLocalUrl(Request["ReturnUrl"]))
                {
                    returnUrl = Request["ReturnUrl"];
                }

                BusinessId productId = null;
                if (Request["ProductId"] != null)
                {
                    // A ProductId query value wins over the selected line and must be an integer
                    // in invariant format, or int.Parse throws.
                    productId = new BusinessId(int.Parse(Request["ProductId"],
                                                         CultureInfo.InvariantCulture));
                }
                else if (!BusinessId.NullId(CurrentTask.SelectedLineId))
                {
                    // Without ProductId, a selected line from the task supplies the product
                    // through its ItemId.
                    PurchaseOrderLine poLine =
                        BusinessRegistry.Factory.Load<PurchaseOrderLine>(CurrentTask.SelectedLineId);
                    productId = poLine.ItemId;
                }

                // If the id loads no product, the fields stay blank and no not-found prompt
                // appears.
                if (!BusinessId.NullId(productId))
                {
                    Product product = BusinessRegistry.Factory.Load<Product>(productId);
                    if (product != null)
                    {
                        CodeText.Text = product.LookupCode;
                        UpdateFieldsForProduct(product, false);
                    }
                }

                SetFocus(CodeText);
            }
        }

        private static bool IsLocalUrl(string url)
        {
            string value = url.Trim();
            if (value.Length == 0)
            {
                return false;
            }
            foreach (char c in value)
            {
                if (Char.IsControl(c))
                {
                    return false;
                }
            }
            if ((value[0] == '/' || value[0] == '\\') &&
                value.Length > 1 && (value[1] == '/' || value[1] == '\\'))
            {
                return false;
            }
            Uri uri;
            return Uri.TryCreate(value, UriKind.Relative, out uri);
        }

        /// <summary>
        /// returnUrl would otherwise be lost on postback, since it is read from the query only on
        /// the first request; index 0 is returnUrl and index 1 the base state.
        /// </summary>
        protected override object SaveViewState()
        {
            return new object[] { returnUrl, base.SaveViewState() };
        }

        protected override void LoadViewState(object savedState)
        {
            // Must unpack the same two-element layout SaveViewState produced.
            object[] savedValues = (object[])savedState;
            returnUrl = (string)savedValues[0];
            base.LoadViewState(savedValues[1]);
        }

        protected void LookupButton_Click(object sender, System.EventArgs e)
        {
            // ItemLookup returns here; a ProductId value on that request is handled by Page_Load.
            Response.Redirect("ItemLookup.aspx?ReturnUrl=ReceiveTransferItem.aspx");
        }

        protected void BackButton_Click(object sender, System.EventArgs e)
        {
            // Clear the selected line id, because we're not doing anything with it.
            CurrentTask.SelectedLineId = null;

            // Response.Redirect(string) ends the response, so the fallback redirect below runs
            // only when returnUrl is empty.
            if (!String.IsNullOrEmpty(returnUrl))
            {
                Response.Redirect(returnUrl);
            }

            Response.Redirect("SelectTransferIn.aspx");
        }

        /// <summary>
        /// Null means the product has no line on this order yet.
        /// </summary>
        private PurchaseOrderLine GetPurchaseOrderLineByItemId(BusinessId purchaseOrderId, BusinessId itemId)
        {
            var qry = BusinessRegistry.Factory.CreateEntity<PurchaseOrderLine>().Query;
            return (PurchaseOrderLine)qry.QueryPurchaseOrderLineFromItemId(purchaseOrderId, itemId);
        }

        protected void AcceptButton_Click(object sender, System.EventArgs e)
        {
            // Try to determine the product based on the code
            Product product = EntityHelper.GetProductByLookup(new BusinessString(CodeText.Text), false);
            // A code that matches no product is reported as on a scan, and nothing is saved.
            if (product == null)
            {
                UpdateFieldsForProduct(product, false);
                return;
            }

            // Get the purchase order and determine if the product already exists on the PO
            PurchaseOrder purchaseOrder = EntityContext2.Load<PurchaseOrder>(CurrentTask.PurchaseOrderId);
            // Matching is by product, so receiving a product already on the order increases that
            // line instead of adding another.
            PurchaseOrderLine poLine = GetPurchaseOrderLineByItemId(purchaseOrder.Id, product.Id);

            try
            {
                // A blank or non-numeric quantity throws FormatException, and a value beyond the
                // int range throws OverflowException; both are handled below.
                if (poLine == null)
                {
                    // This PO doesn't have this product on it yet, so create the PurchaseOrderLine
                    poLine = new PurchaseOrderLine();
                    poLine.ItemId = product.Id;
                    poLine.ItemDescription = product.Name;
                    poLine.PurchaseOrderId = purchaseOrder.Id;
                    poLine.Price = product.Cost;
                    poLine.Received = Convert.ToInt32(QuantityText.Text);
                    // A new line gets Ordered equal to Received, so entering 6 gives 6 for both.
                    poLine.Ordered = poLine.Received;
                }
                else
                {
                    // Just add the quantity to the existing record
                    poLine.Received += Convert.ToInt32(QuantityText.Text);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                // The exception comes before any field of an existing line is changed, so nothing
                // is altered or saved.
                DisplayAlert("Quantity is invalid.");
                SetFocus(QuantityText);
                return;
            }

            // Saved only after a valid quantity, whether the line is new or updated.
            poLine.EntityMapper.Save(poLine);

            // Clear this value so that the next entry will create a new PO line rather
            // than overwriting this one.
            CurrentTask.SelectedLineId = null;

            // Clears the form for the next item; Accept is re-enabled only when
            // UpdateFieldsForProduct shows a product.
            CodeText.Text = "";
            DescriptionText.Text = "";
            SupplierText.Text = "";
            SupplierText.CssClass = "CssText";
            QuantityText.Text = "";
            AcceptButton.Enabled = false;
        }

        private void UpdateFieldsForProductId(BusinessId id, bool useMPQ)
        {
            Product product = BusinessRegistry.Factory.Load<Product>(id);
            UpdateFieldsForProduct(product, useMPQ);
        }

        private void UpdateFieldsForProductLookup(BusinessString lookupCode, bool useMPQ)
        {
            // The text-changed path passes true to the lookup, while AcceptButton_Click passes
            // false.
            Product product = EntityHelper.GetProductByLookup(lookupCode, true);
            UpdateFieldsForProduct(product, useMPQ);
        }

        /// <summary>
        /// A null product disables Accept and offers to create a product; otherwise the fields are
        /// filled and Accept is enabled.
        /// </summary>
        private void UpdateFieldsForProduct(Product product, bool useMPQ)
        {
            string receive = "";

            if (product == null)
            {
                AcceptButton.Enabled = false;
                DescriptionText.Text = "Product not found";
                DescriptionText.CssClass = "CssErrorText";

                QuantityText.Text = "";

                SupplierText.Text = "";

                DisplayNewItemPage();

                return;
            }

            AcceptButton.Enabled = true;

            DescriptionText.CssClass = "CssText";

            CodeText.Text = product.LookupCode;
            DescriptionText.Text = product.Name;

            // Quantity 1 is the only value suggested on this page; no branch below changes it.
            receive = "1";

            // The supplier comes from the task; a null id shows "Not Specified" in the error
            // style.
            BusinessId supplierId = CurrentTask.SupplierId;
            if (BusinessId.NullId(supplierId))
            {
                SupplierText.Text = "Not Specified";
                SupplierText.CssClass = "CssErrorText";
            }
            else
            {
                // Associations are loaded before ProductSuppliers is searched for the first entry
                // whose SupplierId equals the task's.
                product.LoadAssociations();
                var supplier = (ProductSupplier)product.ProductSuppliers.Find(e => ((ProductSupplier)e).SupplierId == supplierId);
                if (supplier != null)
                {
                    SupplierText.Text = supplier.SupplierMember.Name;
                    SupplierText.CssClass = "CssText";
                }
                else
                {
                    SupplierText.Text = "Supplier not found";
                    SupplierText.CssClass = "CssErrorText";
                }
            }

            QuantityText.Text = receive;

            // Focus moves to the quantity box so it can be confirmed or changed before Accept.
            SetFocus(QuantityText);
        }

        protected void CodeText_TextChanged(object sender, System.EventArgs e)
        {
            UpdateFieldsForProductLookup(new BusinessString(CodeText.Text), false);
        }

        //This function Displays a JavaScript Alert Message.
        void DisplayAlert(string msg)
        {
            // The text ends up inside a single-quoted JavaScript string, so an apostrophe in msg
            // would break the script.
            string script = "<script language='javascript'> alert('" + msg + "');</script>";
            ClientScript.RegisterStartupScript(GetType(), "MessageBox", script);
        }

        private void DisplayNewItemPage()
        {
            
            // Relies on the button rendering with client id NewItemButton; OK posts back through
            // NewItemButton_Click.
            string script =
                "<script language='javascript'> var ok=confirm('Product not found.  Press OK to create a new product.');if (ok) document.getElementById('NewItemButton').click()</script>";
            ClientScript.RegisterStartupScript(GetType(), "ConfirmationBox", script);
        }

        protected void NewItemButton_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("EditProduct.aspx?ReturnUrl=ReceiveTransferItem.aspx");
        }
    }
}
