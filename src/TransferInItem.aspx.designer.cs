namespace HandheldApp
{
    public partial class TransferInItem
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.HiddenField supplierIdField;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl TaskLabel;
        protected global::System.Web.UI.WebControls.TextBox CodeText;
        protected global::System.Web.UI.WebControls.TextBox DescriptionText;
        protected global::System.Web.UI.WebControls.TextBox SupplierText;
        protected global::System.Web.UI.WebControls.TextBox CostText;
        protected global::System.Web.UI.WebControls.TextBox OnHandText;
        protected global::System.Web.UI.WebControls.TextBox CommittedText;
        protected global::System.Web.UI.WebControls.TextBox OrderedText;
        protected global::System.Web.UI.WebControls.Button BackButton;
        protected global::System.Web.UI.WebControls.Button AcceptButton;
        protected global::System.Web.UI.WebControls.Button NewItemButton;
    }
}
