<%@ Page Language="C#" Inherits="HandheldApp.SelectTransferOut" %>
<html>
<head><title>Transfer Out</title></head>
<body>
<form id="Form1" runat="server">
<h3>Transfer Out</h3>
<table>
<tr><td>Transfer#</td><td><asp:DropDownList id="PONumberDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="PONumberDropDown_SelectedIndexChanged" /></td></tr>
<tr><td>Title</td><td id="TitleText" runat="server"></td></tr>
<tr><td>Date</td><td id="DateText" runat="server"></td></tr>
<tr><td>Type</td><td id="TransferType" runat="server"></td></tr>
<tr><td>To</td><td id="ShipToText" runat="server"></td></tr>
</table>
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
<asp:Button id="ContentButton" runat="server" Text="Contents" OnClick="ContentsButton_Click" />
<asp:Button id="NextButton" runat="server" Text="Next" OnClick="NextButton_Click" />
</form>
</body>
</html>
