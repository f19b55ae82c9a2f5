<%@ Page Language="C#" Inherits="HandheldApp.SelectPO" %>
<html>
<head><title>Receive Purchase Order</title></head>
<body>
<form id="Form1" runat="server">
<h3>Receive Purchase Order</h3>
<table>
<tr><td>PO#</td><td><asp:DropDownList id="PONumberDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="PONumberDropDown_SelectedIndexChanged" /></td></tr>
<tr><td>Title</td><td id="TitleText" runat="server"></td></tr>
<tr><td>Date</td><td id="DateText" runat="server"></td></tr>
<tr><td>Status</td><td id="StatusText" runat="server"></td></tr>
<tr><td>Supplier</td><td id="SupplierText" runat="server"></td></tr>
</table>
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
<asp:Button id="ContentsButton" runat="server" Text="Contents" OnClick="ContentsButton_Click" />
<asp:Button id="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
</form>
</body>
</html>
