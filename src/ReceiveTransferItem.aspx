<%@ Page Language="C#" Inherits="HandheldApp.ReceiveTransferItem" %>
<html>
<head><title>Receive Transfer Item</title></head>
<body>
<form id="Form1" runat="server">
<h3>Receive Transfer Item</h3>
<table>
<tr><td>Code</td><td><asp:TextBox id="CodeText" runat="server" AutoPostBack="true" OnTextChanged="CodeText_TextChanged" /></td></tr>
<tr><td>Item</td><td><asp:TextBox id="DescriptionText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Supplier</td><td><asp:TextBox id="SupplierText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Quantity</td><td><asp:TextBox id="QuantityText" runat="server" /></td></tr>
</table>
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
<asp:Button id="LookupButton" runat="server" Text="Lookup" OnClick="LookupButton_Click" />
<asp:Button id="AcceptButton" runat="server" Text="Accept" Enabled="false" OnClick="AcceptButton_Click" />
<asp:Button id="NewItemButton" runat="server" Text="New Item" style="display:none" OnClick="NewItemButton_Click" />
</form>
</body>
</html>
