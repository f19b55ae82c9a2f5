/*
 * Edits an existing product or creates a new one from a handheld form. On first load it fills the
 * supplier and department lists, accepts a local ReturnUrl, starts the task and prefills fields
 * from ProductId, or from LookupCode and SupplierId. Entering a code loads the matching product
 * into the form. Save finds or creates the product by lookup code, writes its fields and a
 * supplier link inside one data-access scope, then redirects back with the ProductId or clears the
 * form. returnUrl survives postbacks in a two-slot view-state array.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EVT.RetailFramework;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;

namespace HandheldApp
{
  public class EditProduct : TaskPage<EditProductTask>
  {
    /// <summary>
    /// Set only on first load, and only from a ReturnUrl that passes IsLocalUrl; carried across
    /// postbacks by SaveViewState and LoadViewState. When it is null the page runs on its own and
    /// Save clears the form instead of redirecting.
    /// </summary>
    string returnUrl;

    protected System.Web.UI.WebControls.TextBox idCodeText;
    protected System.Web.UI.WebControls.TextBox idItemText;
    protected System.Web.UI.WebControls.DropDownList idSupplierList;
    protected System.Web.UI.WebControls.DropDownList idDepartmentList;
    protected System.Web.UI.WebControls.DropDownList idCategoryList;
    protected System.Web.UI.WebControls.TextBox idPriceText;
    protected System.Web.UI.WebControls.TextBox idCostText;
    protected System.Web.UI.WebControls.TextBox idQuantityText;
    protected System.Web.UI.WebControls.Button idBackButton;
    protected System.Web.UI.WebControls.Button idSaveButton;
    protected System.Web.UI.WebControls.Button LookupButton;

    private void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack) 
      {
        PopulateDropDowns();
        // A ReturnUrl that fails IsLocalUrl is ignored, so both redirects to returnUrl go only to
        // relative paths. An accepted one switches the page to picker mode: the lookup button is
        // hidden and the buttons read Cancel and OK.
        if (Request["ReturnUrl"] != null && IsLocalUrl(Request["ReturnUrl"]))
        {
          returnUrl = Request["ReturnUrl"];
          LookupButton.Visible = false;
          idBackButton.Text = "Cancel";
          idSaveButton.Text = "    OK    ";
        }

        // The task is started before any prefill so that a loaded product's id can be recorded on
        // it below.
        EditProductTask task = StartTask(true);
        ClearFields();

        BusinessId productId = null;
        if (Request["ProductId"] != null)
        {
          // int.Parse throws FormatException for a non-numeric ProductId. An id with no stored
          // product leaves the fields cleared and task.ProductId unset.
          productId = new BusinessId(int.Parse(Request["ProductId"], System.Globalization.CultureInfo.InvariantCulture));
          Product prod = EntityContext<Product>.Load(productId);
          if (prod != null)
          {
            task.ProductId = productId;
            PopulateProductFields( prod );
          }
        }
        else
        {
          // These values only prefill a new entry. SupplierId selects an item only when one has
          // that exact value: for example, "7" selects the supplier whose value is "7", and an
          // unknown id leaves <None> selected.
          if (Request["LookupCode"] != null)
          {
            idCodeText.Text = Request["LookupCode"];
          }
          if (Request["SupplierId"] != null)
          {
            ListItem listItem = idSupplierList.Items.FindByValue(Request["SupplierId"]);
            if (listItem != null)
            {
              idSupplierList.SelectedIndex = idSupplierList.Items.IndexOf(listItem);
            }
          }
        }
      }
      // This runs on postbacks too, so focus returns to the code box after every request.
      SetFocus(idCodeText);
    }

    private static bool IsLocalUrl(string url)
    {
      if (string.IsNullOrEmpty(url))
        return false;
      if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
        return false;
      Uri uri;
      return Uri.TryCreate(url, UriKind.Relative, out uri);
    }

    /// <summary>
    /// The slot order must match LoadViewState: slot 0 holds returnUrl and slot 1 holds the base
    /// state.
    /// </summary>
    protected override object SaveViewState()
    {      
      Object[] arrViewState = new Object[2];
      arrViewState[0] = returnUrl;
      arrViewState[1] = base.SaveViewState();
      return arrViewState;
    }

    protected override void LoadViewState(object savedState)
    {
      Object[] arrViewState = (Object[]) savedState;
      returnUrl = (string) arrViewState[0];
      base.LoadViewState(arrViewState[1]);
    }

    protected void PopulateDropDowns()
    {
      // Items are appended without clearing, so this is safe to call only once; it runs only on
      // first load, and the items persist through view state. Each list starts with "<None>",
      // whose value is "0".
      ArrayList suppliers = DBEntityMapper.GetMapper<Supplier>().GetAll("Name");
      idSupplierList.Items.Add( new ListItem("<None>", "0"));
      foreach (Supplier sup in suppliers)
      {
        idSupplierList.Items.Add( new ListItem( sup.Name, sup.Id.Value.ToString()));
      }

      ArrayList deps = DBEntityMapper.GetMapper<Department>().GetAll("Name");
      idDepartmentList.Items.Add( new ListItem("<None>", "0"));
      foreach (Department dept in deps)
      {
        idDepartmentList.Items.Add( new ListItem( dept.Name, dept.Id.Value.ToString()));
      }
      PopulateCategoryDropDown();
    }

    /// <summary>
    /// The category list is rebuilt for whichever department is currently selected. With
    /// "&lt;None&gt;" selected, the search is run for DepartmentId "0".
    /// </summary>
    protected void PopulateCategoryDropDown()
    {
      idCategoryList.Items.Clear();

      ArrayList categories = DBEntityMapper.GetMapper<DepartmentCategory>().Search("DepartmentId", idDepartmentList.SelectedValue, "Name");
      idCategoryList.Items.Add( new ListItem("<None>", "0"));
      foreach (DepartmentCategory dp in categories)
      {
        idCategoryList.Items.Add( new ListItem( dp.Name, dp.Id.Value.ToString()));
      }
    }

    protected void idNewButton_Click(object sender, System.EventArgs e)
    {
      ClearFields();    
    }

    /// <summary>
    /// Passing false here and true in idCodeText_TextChanged selects different lookup behaviour. If
    /// no product matches, a new one is created carrying the typed code.
    /// </summary>
    protected void idSaveButton_Click(object sender, System.EventArgs eventArgs)
    {
      Product product = EntityHelper.GetProductByLookup(new BusinessString(idCodeText.Text), false);
      if (product == null)
      {
        product = BusinessRegistry.Factory.CreateEntity<Product>();
        product.LookupCode = new BusinessString(idCodeText.Text);
      }
      
      // Complete is reached only after both saves succeed. An exception from a Convert call or
      // from a save leaves the scope without it.
      using (DataAccess dataAccess = new DataAccess (DbTransactionScope.Base))
      {
        product.Name = new BusinessString(idItemText.Text);
        // A "<None>" selection converts to BusinessId(0).
        product.SupplierId = new BusinessId(Convert.ToInt32(idSupplierList.SelectedValue));
        product.DepartmentId = new BusinessId(Convert.ToInt32(idDepartmentList.SelectedValue));
        product.DeptCategoryId = new BusinessId(Convert.ToInt32(idCategoryList.SelectedValue));
        // Only the base price is edited here; the product's other price levels are kept.
        // Price and cost are read in the invariant culture they are shown in; Convert throws on
        // empty or malformed input.
        product.Price.Base = new BusinessMoney(Convert.ToDecimal(idPriceText.Text, CultureInfo.InvariantCulture));
        product.Cost  = new BusinessMoney(Convert.ToDecimal(idCostText.Text, CultureInfo.InvariantCulture));
        // Quantity is parsed in the server's current culture, unlike price and cost.
        product.Quantity = Convert.ToInt32(idQuantityText.Text);
        product.EntityMapper.Save(product);

        // The supplier link is made only when the product has none for this supplier yet.
        product.LoadAssociations();
        // The link is built after the product save, so it takes product.Id and the cost just
        // written.
        if (product.ProductSuppliers.Find(delegate(Entity e) { return ((ProductSupplier)e).SupplierId == product.SupplierId; }) == null)
        {
          ProductSupplier prodSupplier = BusinessRegistry.Factory.CreateEntity<ProductSupplier>();
          prodSupplier.SupplierId = product.SupplierId;
          prodSupplier.ProductId = product.Id;
          prodSupplier.Cost = product.Cost;
          prodSupplier.EntityMapper.Save(prodSupplier);
        }

        dataAccess.Complete();
      }

      // -- return to calling page
      if (!string.IsNullOrEmpty(returnUrl))
      {
        // Example: "List.aspx" becomes "List.aspx?ProductId=42", and "List.aspx?dept=3" becomes
        // "List.aspx?dept=3&ProductId=42".
        string sep = (returnUrl.Contains("?")) ? "&" : "?";
        // Response.Redirect(url) ends the response, so ClearFields below runs only in standalone
        // mode.
        Response.Redirect(String.Format("{0}{1}ProductId={2}", returnUrl, sep, (int)product.Id));
      }
      
      ClearFields();
    }

    protected void idDepartmentList_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      PopulateCategoryDropDown();
    }

    protected void idCodeText_TextChanged(object sender, System.EventArgs e)
    {
      // A match loads the product and records its id on the current task. With no match the form
      // is cleared but the typed code is kept, so a new product can be entered under it.
      Product product = EntityHelper.GetProductByLookup(new BusinessString(idCodeText.Text), true);
      if (product != null)
      {
        CurrentTask.ProductId = product.Id;
        PopulateProductFields( product );
      }
      else
      {
        string save = idCodeText.Text;
        ClearFields();
        idCodeText.Text = save;
      }
      SetFocus( idItemText);
    }

    /// <summary>
    /// Setting SelectedValue to a value that is not in the list throws ArgumentOutOfRangeException;
    /// each catch falls back to index 0 ("&lt;None&gt;"). The department must be selected before
    /// PopulateCategoryDropDown so that the category list matches the product.
    /// </summary>
    private void PopulateProductFields( Product product)
    {
      idCodeText.Text = product.LookupCode;
      idItemText.Text = product.Name;
      try
      {
        idSupplierList.SelectedValue = ((int) product.SupplierId).ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (ArgumentOutOfRangeException)
      {
        idSupplierList.SelectedIndex = 0;
      }

      try
      {
        idDepartmentList.SelectedValue = ((int) product.DepartmentId).ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      catch(ArgumentOutOfRangeException)
      {
        idDepartmentList.SelectedIndex = 0;
      }

      PopulateCategoryDropDown();
      
      try
      {
        idCategoryList.SelectedValue = ((int) product.DeptCategoryId).ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (ArgumentOutOfRangeException)
      {
        idCategoryList.SelectedIndex = 0;
      }
      
      idCodeText.Text = product.LookupCode;
      // Invariant culture gives "12.50" whatever the server culture is; the save path reads it the
      // same way.
      idCostText.Text = ((decimal) product.Cost).ToString(System.Globalization.CultureInfo.InvariantCulture);
      idPriceText.Text = ((decimal) product.Price.Base).ToString(System.Globalization.CultureInfo.InvariantCulture);
      idQuantityText.Text = product.Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The department is reset before categories are reloaded so that the category list matches
    /// "&lt;None&gt;". The "0.00" defaults parse under the invariant culture that Save uses.
    /// </summary>
    protected void ClearFields()
    {
      idCodeText.Text = "";
      idItemText.Text = "";
      idSupplierList.SelectedIndex = 0;
      idDepartmentList.SelectedIndex = 0;
      PopulateCategoryDropDown();
      idCategoryList.SelectedIndex = 0;
      idPriceText.Text = "0.00";
      idCostText.Text = "0.00";
      idQuantityText.Text = "0";
    }

    protected void idBackButton_Click(object sender, System.EventArgs e)
    {
      // In picker mode the task is cleared and the redirect ends the response, so CompleteTask
      // runs only in standalone mode.
      if (!string.IsNullOrEmpty(returnUrl))
      {
        ClearTask();
        Response.Redirect(returnUrl);
      }

      CompleteTask();
    }

    /// <summary>
    /// ItemLookup sends the user back here with ProductId appended, and first-load handling then
    /// loads the product that was picked.
    /// </summary>
    protected void LookupButton_Click(object sender, System.EventArgs e)
    {
      Response.Redirect("ItemLookup.aspx?ReturnUrl=EditProduct.aspx");
    }
  }
}
