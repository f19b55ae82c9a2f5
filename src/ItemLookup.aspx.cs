/*
 * Browses products five to a page, filtered by department and category drop-downs; selecting a
 * grid row redirects to the return URL with that product's id. Changing the department reloads the
 * categories and then the grid. Changing the category or the page reloads only the grid. pageNum
 * and returnUrl survive postbacks in a three-slot view-state array, and paging is done in the
 * query rather than by the grid.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EVT.RetailFramework;
using EVT.RetailFramework.BusinessTypes;
using EVT.RetailFramework.DB;
using EVT.RetailFramework.Entities;
using EVT.RetailFramework.Logging;

namespace HandheldApp
{
  public class ItemLookup : AppPage
  {
    protected System.Web.UI.WebControls.DropDownList DepartmentDropDown;
    protected System.Web.UI.WebControls.DropDownList CategoryDropDown;
    protected System.Web.UI.WebControls.DataGrid ProductGrid;
    protected System.Web.UI.WebControls.Button BackButton;
    protected System.Web.UI.WebControls.Button PageBackButton;
    protected System.Web.UI.WebControls.Button PageNextButton;

    /// <summary>
    /// Zero-based page index passed to the search criteria. It is reset to 0 when a filter changes
    /// and clamped at 0 when going back, but it has no upper bound; the Next button is disabled
    /// instead when a page comes back short.
    /// </summary>
    int pageNum;
    string returnUrl;

    private void Page_Load(object sender, System.EventArgs e)
    {
      if (!IsPostBack) 
      {
        string requestedUrl = Request["ReturnUrl"];
        // A missing or non-local ReturnUrl is stored as null, and Back then goes to main.htm.
        returnUrl = IsLocalUrl(requestedUrl) ? requestedUrl : null;
        LoadDepartmentCombo();
        LoadCategoryCombo();
        LoadProductGrid(true);
      }
    }
        
    /// <summary>
    /// Same check as in EditProduct: rejects empty input and the "//", "/\" and "\" prefixes, then
    /// requires the string to parse as a relative Uri.
    /// </summary>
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
    /// The slot order must match LoadViewState: page number, return URL, then base state.
    /// </summary>
    protected override object SaveViewState()
    {      
      Object[] arrViewState = new Object[3];
      arrViewState[0] = pageNum;
      arrViewState[1] = returnUrl;
      arrViewState[2] = base.SaveViewState();
      return arrViewState;
    }

    protected override void LoadViewState(object savedState)
    {
      Object[] arrViewState = (Object[]) savedState;
      pageNum = (int) arrViewState[0];
      returnUrl = (string) arrViewState[1];
      base.LoadViewState(arrViewState[2]);
    }

    private void LoadDepartmentCombo()
    {
      DepartmentDropDown.Items.Add(new ListItem("<All Departments>", "0"));

      DataSet ds = DBEntityMapper.GetMapper<Department>().GetAll(new string[] { "Id", "Name" });
      DataRowCollection rows = ds.Tables[0].Rows;
      if (rows.Count > 0)
      {
        // The extra slot leaves room for the "<All Departments>" item added above.
        DepartmentDropDown.Items.Capacity = rows.Count+1;
        foreach (DataRow row in rows)
        {
          DepartmentDropDown.Items.Add( new ListItem( (string) row["Name"], row["Id"].ToString() ) );
        }
      }
    }

    private void LoadCategoryCombo()
    {
      CategoryDropDown.Items.Clear();
      CategoryDropDown.Items.Add(new ListItem("<All Categories>", "0"));

      // With "<All Departments>" selected, the search is run for DepartmentId "0".
      DataSet ds = DBEntityMapper.GetMapper<DepartmentCategory>().Search("DepartmentId", DepartmentDropDown.SelectedValue, new string[] { "Id", "Name" }, "Name");
      DataRowCollection rows = ds.Tables[0].Rows;
      if (rows.Count > 0)
      {
        CategoryDropDown.Items.Capacity = rows.Count+1;
        foreach (DataRow row in rows)
        {
          CategoryDropDown.Items.Add( new ListItem( (string) row["Name"], row["Id"].ToString() ) );
        }
      }
    }

    private DataSet GetProductDataSet(BusinessId departmentId, BusinessId categoryId)
    {
      string[] fieldNames = new string[] { "Id", "LookupCode", "Name", "Price.Base", "Quantity" };
      DBEntityMapper productMapper = DBEntityMapper.GetMapper<Product>();
      DBEntityMapCriteria criteria = null;
      // No department means no filter at all. A department without a category filters by
      // DepartmentId. A category filters by DeptCategoryId alone, ignoring the department, which
      // is consistent because the category list comes from that department. The filtered searches
      // are ordered by LookupCode.
      if (departmentId == null)
      {
        criteria = new DBEntityMapCriteria(productMapper);
      }
      else
      {
        if (categoryId == null)
        {
          criteria = new DBEntityMapCriteria(productMapper, "DepartmentId", (int) departmentId, "LookupCode");
        }
        else
        {
          criteria = new DBEntityMapCriteria(productMapper, "DeptCategoryId", (int) categoryId, "LookupCode");
        }
      }

      // -- Paging is handled by the criteria
      criteria.PageNum  = pageNum;
      // Must equal the 5 in LoadProductGrid's Next check.
      criteria.PageSize = 5;
      
      ArrayList prods = productMapper.Search( criteria );

      return EntitySupport.EntitiesToDataSet(prods, fieldNames);
    }

    private void LoadProductGrid(bool resetSelection)
    {
      BusinessId departmentId = null;
      BusinessId categoryId = null;
      if (resetSelection)
      {
        // The grid's own page index is kept at 0 because each bound page already holds only one
        // query page.
        ProductGrid.CurrentPageIndex = 0;
      }

      // "0" is the value of the "All" items and means no filter.
      if (DepartmentDropDown.SelectedValue != "0")
      {
        departmentId = new BusinessId(Convert.ToInt32(DepartmentDropDown.SelectedValue));
      }
      if (CategoryDropDown.SelectedValue != "0")
      {
        categoryId = new BusinessId(Convert.ToInt32(CategoryDropDown.SelectedValue));
      }

      DataSet ds = GetProductDataSet(departmentId, categoryId);
      if (ds == null)
      {
        return;
      }

      ProductGrid.DataKeyField = "Id";
      ProductGrid.DataSource = ds.Tables[0].DefaultView;
      ProductGrid.DataBind();

      PageBackButton.Enabled = (pageNum > 0);
      // A full page enables Next even when nothing follows. Example: 10 products give full pages 0
      // and 1, so page 2 comes back empty and disables Next.
      PageNextButton.Enabled = (ds.Tables[0].Rows.Count == 5);
    }

    protected void BackButton_Click(object sender, System.EventArgs e)
    {
      // Without a usable ReturnUrl, Back goes to the main menu.
      Response.Redirect(returnUrl ?? "main.htm");
    }

    protected void DepartmentDropDown_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      pageNum = 0;
      LoadCategoryCombo();
      LoadProductGrid(true);
    }

    protected void CategoryDropDown_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      pageNum = 0;
      LoadProductGrid(true);
    }

    protected void PageBackButton_Click(object sender, System.EventArgs e)
    {
      pageNum--;
      if ( pageNum < 0 )
      {
        pageNum = 0;
      }
      LoadProductGrid(false);
    }

    protected void PageNextButton_Click(object sender, System.EventArgs e)
    {
      pageNum++;
      LoadProductGrid(false);
    }

    protected void ProductGrid_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Cells[1] must be the grid column that shows the product Id, as laid out in the page
      // markup.
      Response.Redirect(String.Format("{0}?ProductId={1}", returnUrl, ProductGrid.SelectedItem.Cells[1].Text));
    }
  }
}
