<%@ Page Language="C#" Inherits="HandheldApp.EditProduct" %>
<html>
<head><title>Edit Product</title></head>
<body>
<form id="Form1" runat="server">
<h3>Edit Product</h3>
<table>
<tr><td>Code</td><td><asp:TextBox id="idCodeText" runat="server" AutoPostBack="true" OnTextChanged="idCodeText_TextChanged" /></td></tr>
<tr><td>Item</td><td><asp:TextBox id="idItemText" runat="server" /></td></tr>
<tr><td>Supplier</td><td><asp:DropDownList id="idSupplierList" runat="server" /></td></tr>
<tr><td>Department</td><td><asp:DropDownList id="idDepartmentList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="idDepartmentList_SelectedIndexChanged" /></td></tr>
<tr><td>Category</td><td><asp:DropDownList id="idCategoryList" runat="server" /></td></tr>
<tr><td>Price</td><td><asp:TextBox id="idPriceText" runat="server" /></td></tr>
<tr><td>Cost</td><td><asp:TextBox id="idCostText" runat="server" /></td></tr>
<tr><td>Quantity</td><td><asp:TextBox id="idQuantityText" runat="server" /></td></tr>
</table>
<asp:Button id="idBackButton" runat="server" Text="Back" OnClick="idBackButton_Click" />
<asp:Button id="LookupButton" runat="server" Text="Lookup" OnClick="LookupButton_Click" />
<asp:Button id="idSaveButton" runat="server" Text="Save" OnClick="idSaveButton_Click" />
</form>
</body>
</html>
