<%@ Page Language="C#" Inherits="HandheldApp.PhysicalInventory" %>
<html>
<head><title>Count Items</title></head>
<body>
<form id="Form1" runat="server">
<h3>Count Items</h3>
<table>
<tr><td>Code</td><td><asp:TextBox id="idCodeText" runat="server" AutoPostBack="true" OnTextChanged="idCodeText_TextChanged" /></td></tr>
<tr><td>Item</td><td><asp:TextBox id="idDescriptionText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Quantity</td><td><asp:TextBox id="idQuantityText" runat="server" /></td></tr>
</table>
<asp:Button id="idBackButton" runat="server" Text="Back" OnClick="idBackButton_Click" />
<asp:Button id="idClearButton" runat="server" Text="Clear" OnClick="idClearButton_Click" />
<asp:Button id="idDisplaySheetButton" runat="server" Text="Display Sheet" OnClick="idDisplaySheetButton_Click" />
<asp:Button id="idSaveButton" runat="server" Text="Save" Enabled="false" OnClick="idSaveButton_Click" />
<asp:Button id="NewItemButton" runat="server" Text="New Item" style="display:none" OnClick="NewItemButton_Click" />
</form>
</body>
</html>
