<%@ Page Language="C#" Inherits="HandheldApp.CustomerGroups" %>
<html>
<head><title>Customer Groups</title></head>
<body>
<form id="Form1" runat="server">
<h3>Customer Groups</h3>
<p>E-mail <asp:TextBox id="idEmailText" runat="server" /></p>
<asp:CheckBoxList id="idGroupCheckBoxList" runat="server" />
<asp:Button id="idBackButton" runat="server" Text="Back" OnClick="idBackButton_Click" />
<asp:Button id="idFinishButton" runat="server" Text="Finish" OnClick="idFinishButton_Click" />
</form>
</body>
</html>
