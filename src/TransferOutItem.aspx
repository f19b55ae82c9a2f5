<%@ Page Language="C#" Inherits="HandheldApp.TransferOutItem" %>
<html>
<head><title>Transfer Out Item</title></head>
<body>
<form id="Form1" runat="server">
<asp:HiddenField id="supplierIdField" runat="server" />
<h3 id="TaskLabel" runat="server">Transfer Out Item</h3>
<table>
<tr><td>Code</td><td><asp:TextBox id="CodeText" runat="server" AutoPostBack="true" OnTextChanged="CodeText_TextChanged" /></td></tr>
<tr><td>Item</td><td><asp:TextBox id="DescriptionText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Supplier</td><td><asp:TextBox id="SupplierText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Cost</td><td><asp:TextBox id="CostText" runat="server" /></td></tr>
<tr><td>On hand</td><td><asp:TextBox id="OnHandText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Committed</td><td><asp:TextBox id="CommittedText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Ordered</td><td><asp:TextBox id="OrderedText" runat="server" /></td></tr>
</table>
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
<asp:Button id="AcceptButton" runat="server" Text="Accept" Enabled="false" OnClick="AcceptButton_Click" />
<asp:Button id="NewItemButton" runat="server" Text="New Item" style="display:none" OnClick="NewItemButton_Click" />
</form>
</body>
</html>
