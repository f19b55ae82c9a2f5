<%@ Page Language="C#" Inherits="HandheldApp.RegisterCustomer" %>
<html>
<head><title>Register Customer</title></head>
<body>
<form id="Form1" runat="server">
<h3>Register Customer</h3>
<table>
<tr><td>First name</td><td><asp:TextBox id="idFirstText" runat="server" AutoPostBack="true" /></td></tr>
<tr><td>Last name</td><td><asp:TextBox id="idLastText" runat="server" AutoPostBack="true" /></td></tr>
<tr><td>E-mail</td><td><asp:TextBox id="idEmailText" runat="server" AutoPostBack="true" />
  <asp:RegularExpressionValidator id="EmailValidator" runat="server" ControlToValidate="idEmailText" Display="Dynamic"
    ErrorMessage="Not an e-mail address" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" /></td></tr>
<tr><td>Phone</td><td><asp:TextBox id="idPhoneText" runat="server" /></td></tr>
</table>
<asp:Button id="idBackButton" runat="server" Text="Back" CausesValidation="false" OnClick="idBackButton_Click" />
<asp:Button id="idNextButton" runat="server" Text="Next" OnClick="idNextButton_Click" />
<asp:Button id="idFinishButton" runat="server" Text="Finish" OnClick="idFinishButton_Click" />
</form>
</body>
</html>
