/*
 * Adds or edits one line of the session's transfer-out order. When the task has a selected line,
 * the code box is locked and that line's values are loaded. Otherwise a code change, or a
 * ProductId in the query string, fills the fields. They come from the order's existing line for
 * the product, or from the product with the task supplier's cost when a link exists. Accept
 * validates quantity and cost and saves the line, then either clears the form for another code or
 * goes back to TransferOutDetails. A code that matches no product brings a browser prompt that can
 * open the product editor.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.Service;
using System.Text.RegularExpressions;
using System.Globalization;
using EVT.RetailFramework;

namespace HandheldApp
{
    public partial class TransferOutItem : TaskPage<TransferOutTask>
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The hidden field carries the task's supplier id for the client-side script that
                // opens the product editor.
                supplierIdField.Value = ((int)CurrentTask.SupplierId).ToString();
                // Edit mode is marked by disabling CodeText; AcceptButton_Click checks that state
                // after saving to decide whether to return to the details page.
                if (!BusinessId.NullId(CurrentTask.SelectedLineId))
                {
                    CodeText.Enabled = false;
                    TaskLabel.InnerText = "Edit " + TaskLabel.InnerText;
                    VSFFactory efactory = BusinessRegistry.Factory;
                    PurchaseOrderLine purchaseOrderLine = efactory.Load<PurchaseOrderLine>(CurrentTask.SelectedLineId);
                    if (purchaseOrderLine != null)
                        UpdateFieldsForPOLine(purchaseOrderLine);
                    SetFocus(OrderedText);
                }
                else
                {
                    // A ProductId query value prefills the form for that product; a non-numeric
                    // value makes int.Parse throw.
                    if (Request["ProductId"] != null)
                    {
                        int productId = int.Parse(Request["ProductId"], CultureInfo.InvariantCulture);
                        SetFieldsForProductId(productId);
                    }
                }
            }
        }

        protected void BackButton_Click(object sender, EventArgs e)
        {
            Response.Redirect("TransferOutDetails.aspx");
        }


        /// <summary>
        /// Finds the line this order already has for the item, or null. Both prefilling and Accept
        /// use it, so a product appears on the order at most once through this page.
        /// </summary>
        private PurchaseOrderLine GetPurchaseOrderLineByItemId(BusinessId purchaseOrderId,
                                                           BusinessId itemId)
        {
            VSFFactory factory = BusinessRegistry.Factory;
            PurchaseOrderLine pol = factory.CreateEntity<PurchaseOrderLine>();
            IPurchaseOrderLineQuery query = pol.Query;
            return query.QueryPurchaseOrderLineFromItemId(purchaseOrderId, itemId) as PurchaseOrderLine;
        }

        /// <summary>
        /// Looks up the product by the code text and takes the order's line for it, creating one if
        /// needed. It then reads quantity and price from the form and saves.
        /// </summary>
        protected void AcceptButton_Click(object sender, EventArgs e)
        {
            BusinessId purchaseOrderId = CurrentTask.PurchaseOrderId;
            VSFFactory efactory = BusinessRegistry.Factory;

            //Get our product
            Product prod = EntityHelper.GetProductByLookup(new BusinessString(CodeText.Text), false);
            // A code that matches no product is reported as on a scan, and nothing is saved.
            if (prod == null)
            {
                ClearFields();
                DisplayNewItemPage();
                return;
            }
            //Get our current purchase order
            PurchaseOrder purchaseOrder = efactory.Load<PurchaseOrder>(purchaseOrderId);

            PurchaseOrderLine purchaseOrderLine =
                GetPurchaseOrderLineByItemId(purchaseOrderId, prod.Id);

            ProductSupplier ps;
            // A new line starts from the product's id and name. It gets the reorder number only
            // when the product is linked to the task's supplier.
            if (purchaseOrderLine == null)
            {
                purchaseOrderLine = new PurchaseOrderLine();
                purchaseOrderLine.ItemId = prod.Id;
                purchaseOrderLine.ItemDescription = prod.Name;
                ps = GetProductSupplierFromProduct(prod);
                purchaseOrderLine.PurchaseOrderId = purchaseOrder.Id;
                if (ps!=null)
                    purchaseOrderLine.OrderNumber = ps.ReorderNumber;
            }

            // Each conversion is preceded by its own message and focus target, so the catch block
            // can name the field that failed. For example, an empty cost box alerts "Cost is
            // invalid." and focuses CostText, and the line is not saved.
            Control errorFocus = null;
            string errorMsg = "";
            try
            {
                errorFocus = OrderedText;
                errorMsg = "Quantity ordered is invalid.";
                purchaseOrderLine.Ordered = Convert.ToInt32(OrderedText.Text);

                errorFocus = CostText;
                errorMsg = "Cost is invalid.";
                // Ensure that dollar and cents are properly formatted.
                string cost = Regex.Replace(CostText.Text, @"\s*\$?\s*(?<dollars>\d+)(?<cents>(.\d{1,2}))?", "${dollars}${cents}");
                // Remove commas.
                cost = Regex.Replace(cost, @",", "");
                purchaseOrderLine.Price = new BusinessMoney(Convert.ToDecimal(cost));
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException)
            {
                DisplayAlert(errorMsg);
                SetFocus(errorFocus);
                return;
            }
            // The only write. In add mode the form is then reset for another code; in edit mode
            // the user is sent back to the details page.
            purchaseOrderLine.EntityMapper.Save(purchaseOrderLine);
            if (CodeText.Enabled)
            {
                // Keeps SelectedLineId null so the next Accept also adds or updates by code.
                CurrentTask.SelectedLineId = null;
                CodeText.Text = "";
                ClearFields();
            }
            else
                BackButton_Click(sender, e);
        }

        /// <summary>
        /// Fills the form from an order line: product code, name and stock from POProduct; cost and
        /// quantity from the line. The supplier name is shown only if the product is linked to the
        /// task's supplier. A null line clears the form.
        /// </summary>
        private void UpdateFieldsForPOLine(PurchaseOrderLine pol)
        {
            if (pol != null)
            {
                AcceptButton.Enabled = true;
                CodeText.Text = pol.POProduct.LookupCode;
                DescriptionText.Text = pol.POProduct.Name;
                ProductSupplier productSupplier = GetProductSupplierFromProduct(pol.POProduct);
                if (productSupplier != null)
                    SupplierText.Text = productSupplier.SupplierMember.Name;
                CostText.Text = pol.Price.Value.ToString("C");
                OnHandText.Text = pol.POProduct.Quantity.ToString();
                CommittedText.Text = pol.POProduct.QuantityCommitted.ToString();
                OrderedText.Text = pol.Ordered.ToString();
            }
            else ClearFields();
        }

        /// <summary>
        /// The code box is not cleared, so the entered code stays on screen; Accept is disabled
        /// until a product is loaded again.
        /// </summary>
        private void ClearFields()
        {
            AcceptButton.Enabled = false;
            DescriptionText.Text = "";
            CostText.Text = "";
            OnHandText.Text = "";
            CommittedText.Text = "";
            OrderedText.Text = "";
            SupplierText.Text = "";
        }

        /// <summary>
        /// Triggered when the posted code differs from the previous one, such as after a scan; it
        /// reloads the fields for that code.
        /// </summary>
        protected void CodeText_TextChanged(object sender, EventArgs e)
        {
            SetFieldsForNewCode(CodeText.Text);
        }
        private void SetFieldsForNewCode(string lookupCode)
        {
            Product product = EntityHelper.GetProductByLookup(new BusinessString(lookupCode), true);
            if (product == null)
            {
                // Product not found.
                ClearFields();
                DisplayNewItemPage();
            }
            else
            {
                // Product was found.
                SetFieldsForProduct(product); 
            }
        }
        /// <summary>
        /// An id that loads no product just clears the fields; no create-product prompt is shown.
        /// </summary>
        private void SetFieldsForProductId(int productId)
        {
            VSFFactory factory = BusinessRegistry.Factory;
            Product product = factory.Load<Product>(new BusinessId(productId));
            if (product == null)
            {
                // Product not found.
                ClearFields();
                return;
            }
            SetFieldsForProduct(product);
        }
        /// <summary>
        /// An existing order line for the product takes priority. Otherwise the product's cost and
        /// stock are shown with a quantity of 1, and a matching supplier link replaces cost and
        /// supplier name.
        /// </summary>
        private void SetFieldsForProduct(Product product)
        {

            PurchaseOrderLine purchaseOrderLine =
                GetPurchaseOrderLineByItemId(CurrentTask.PurchaseOrderId, product.Id);

            if (purchaseOrderLine != null)
            {
                // Update the fields with the existing PO line.
                UpdateFieldsForPOLine(purchaseOrderLine);
            }
            else
            {
                // Product was found... show some of its attributes.
                CodeText.Text = product.LookupCode;
                DescriptionText.Text = product.Name;
                decimal cost = product.Cost.Value;
                int onHand = Convert.ToInt32(product.Quantity);
                int committed = Convert.ToInt32(product.QuantityCommitted);
                int ordered = 1;
                string supplier = "";

                // With no supplier on the task the lookup returns null and no warning is shown.
                // SupplierText is always written: blank unless a supplier link was found.
                ProductSupplier ps = GetProductSupplierFromProduct(product);
                if (ps == null && !BusinessId.NullId(CurrentTask.SupplierId))
                {
                    // Cancelling the confirm blanks the fields and disables Accept in the browser.
                    // Confirming keeps the product's own cost with no supplier name.
                    DisplayConfirm(
                        String.Format("Warning: Product {0} - {1} not available from the supplier for this Transfer.",
                        product.LookupCode, product.Name));
                }
                else if (ps != null)
                {
                    supplier = ps.SupplierMember.Name;
                    cost = ps.Cost.Value;
                }

                SupplierText.Text = supplier;
                OnHandText.Text = onHand.ToString();
                CommittedText.Text = committed.ToString();
                OrderedText.Text = ordered.ToString();
                CostText.Text = cost.ToString("C");
                AcceptButton.Enabled = true;
                SetFocus(OrderedText);
            }
        }

        /// <summary>
        /// Returns the product's ProductSupplier entry for the task's supplier, or null.
        /// Associations are loaded before the search, and nothing is loaded when the task has no
        /// supplier id.
        /// </summary>
        private ProductSupplier GetProductSupplierFromProduct(Product product)
        {
            if (!BusinessId.NullId(CurrentTask.SupplierId))
            {
                product.LoadAssociations();
                return product.ProductSuppliers.Find(delegate(Entity e)
                {
                    return ((ProductSupplier)e).SupplierId == CurrentTask.SupplierId;
                }) as ProductSupplier;
            }
            return null;
        }
        /// <summary>
        /// Shows an alert once the page loads in the browser. A second registration under the same
        /// key in one response is not added.
        /// </summary>
        private void DisplayAlert(string msg)
        {
            String script = "<script language='javascript'> alert('" + msg + "');</script>";
            ClientScript.RegisterStartupScript(this.GetType(), "MessageBox", script);
        }
        /// <summary>
        /// Declining the confirm empties the product fields and disables Accept client-side. The
        /// script relies on the rendered form being named Form1 and on these control names.
        /// </summary>
        private void DisplayConfirm(string msg)
        {
            // The message carries the product's name, so it is encoded as a script string.
            string safeMsg = HttpUtility.JavaScriptStringEncode(msg);
            String script = "<script language='javascript'> if (!confirm('" + safeMsg + "'))" +
                                "{" +
                                "document.forms.Form1.DescriptionText.value=\"\";" +
                                "document.forms.Form1.SupplierText.value=\"\";" +
                                "document.forms.Form1.OrderedText.value=\"\";" +
                                "document.forms.Form1.CostText.value=\"\";" +
                                "document.forms.Form1.AcceptButton.disabled=true;" +
                        "}</script>";
            ClientScript.RegisterStartupScript(this.GetType(), "ConfirmMessage", script);
        }

        protected void DetailsButton_Click(object sender, EventArgs e)
        {
            Response.Redirect("TransferOutDetails.aspx");
        }
        
        /// <summary>
        /// Confirming opens EditProduct with TransferOutItem.aspx as ReturnUrl, the current code
        /// text, and the supplier id taken from the hidden field.
        /// </summary>
        private void DisplayNewItemPage()
        {
            // The lookup code and supplier id are read from the form on the client; the code is
            // encoded for the query string.
            String script = "<script language='javascript'> var ok=confirm('Product not found.  Press OK to create a new product.');" +
                                "if (ok) window.location.assign('EditProduct.aspx?ReturnUrl=TransferOutItem.aspx&LookupCode=' + encodeURIComponent(document.forms.Form1.CodeText.value) + '&SupplierId=' + document.forms.Form1.supplierIdField.value);" +
                            "</script>";
            ClientScript.RegisterStartupScript(this.GetType(), "ConfirmationBox", script);
        }
        /// <summary>
        /// Sends the current code as LookupCode; no SupplierId is passed.
        /// </summary>
        protected void NewItemButton_Click(object sender, EventArgs e)
        {
            Response.Redirect("EditProduct.aspx?ReturnUrl=TransferOutItem.aspx&LookupCode=" + HttpUtility.UrlEncode(CodeText.Text));
        }
    }
}
