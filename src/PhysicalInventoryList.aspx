<%@ Page Language="C#" Inherits="HandheldApp.PhysicalInventoryList" %>
<html>
<head><title>Physical Inventory</title></head>
<body>
<form id="Form1" runat="server">
<h3>Physical Inventory</h3>
<div id="nosheet" runat="server" visible="false">There is no open inventory sheet.</div>
<table id="formTable" runat="server">
<tr><td>Reference</td><td><asp:DropDownList id="idReferenceDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="idReferenceDropDown_SelectedIndexChanged" /></td></tr>
<tr><td>Description</td><td><asp:TextBox id="idDescriptionText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Opened</td><td><asp:TextBox id="idOpenedText" runat="server" ReadOnly="true" /></td></tr>
<tr><td>Initials</td><td><asp:TextBox id="idInitialsText" runat="server" OnTextChanged="idInitialsText_TextChanged" /></td></tr>
<tr><td colspan="2"><asp:CheckBox id="idAddToWorkSheetCheck" runat="server" Text="Add to worksheet" AutoPostBack="true" OnCheckedChanged="idAddToWorkSheetCheck_CheckedChanged" /></td></tr>
</table>
<asp:Button id="idCancelButton" runat="server" Text="Cancel" OnClick="idCancelButton_Click" />
<asp:Button id="idDisplayWorksheetButton" runat="server" Text="Display Worksheet" OnClick="idDisplayWorksheetButton_Click" />
<asp:Button id="idCountButton" runat="server" Text="Count" OnClick="idCountButton_Click" />
</form>
</body>
</html>
