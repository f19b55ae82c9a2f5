namespace HandheldApp
{
    public partial class TransferInDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pageTitle;
        protected global::System.Web.UI.WebControls.DataGrid TransferGrid;
        protected global::System.Web.UI.WebControls.Button BackButton;
        protected global::System.Web.UI.WebControls.Button PageBackButton;
        protected global::System.Web.UI.WebControls.Button PageNextButton;
        protected global::System.Web.UI.WebControls.Button ScanButton;
        protected global::System.Web.UI.WebControls.Button EditButton;
        protected global::System.Web.UI.WebControls.Button ReceiveButton;
    }
}
