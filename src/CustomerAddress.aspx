<%@ Page Language="C#" Inherits="HandheldApp.CustomerAddress" %>
<html>
<head><title>Customer Address</title></head>
<body>
<form id="Form1" runat="server">
<h3>Customer Address</h3>
<table>
<tr><td>Address</td><td><asp:TextBox id="idAddressText1" runat="server" /></td></tr>
<tr><td></td><td><asp:TextBox id="idAddressText2" runat="server" /></td></tr>
<tr><td>City</td><td><asp:TextBox id="idCityText" runat="server" /></td></tr>
<tr><td>State</td><td><asp:TextBox id="idStateText" runat="server" /></td></tr>
<tr><td>Zip</td><td><asp:TextBox id="idZipText" runat="server" /></td></tr>
<tr><td>Country</td><td><asp:TextBox id="idCountryText" runat="server" /></td></tr>
</table>
<asp:Button id="idBackButton" runat="server" Text="Back" OnClick="idBackButton_Click" />
<asp:Button id="idNextButton" runat="server" Text="Next" OnClick="idNextButton_Click" />
<asp:Button id="idFinishButton" runat="server" Text="Finish" OnClick="idFinishButton_Click" />
</form>
</body>
</html>
