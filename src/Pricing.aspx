<%@ Page Language="C#" Inherits="HandheldApp.Pricing" %>
<html>
<head><title>Pricing</title></head>
<body>
<form id="Form1" runat="server">
<h3>Pricing</h3>
<table>
<tr><td>Code</td><td><asp:TextBox id="idCodeText" runat="server" AutoPostBack="true" OnTextChanged="idCodeText_TextChanged" /></td></tr>
<tr><td>Name</td><td><asp:TextBox id="idProductName" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Base</td><td><asp:TextBox id="idBasePriceText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>A</td><td><asp:TextBox id="idPriceAText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>B</td><td><asp:TextBox id="idPriceBText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>C</td><td><asp:TextBox id="idPriceCText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>MSRP</td><td><asp:TextBox id="idMSRPText" runat="server" ReadOnly="true" /></td></tr>
</table>
<asp:Button id="idBackButton" runat="server" Text="Back" OnClick="idBackButton_Click" />
<asp:Button id="idSearchButton" runat="server" Text="Search" OnClick="idSearchButton_Click" />
</form>
</body>
</html>
