<%@ Page Language="C#" Inherits="HandheldApp.PhysicalInventorySheet" %>
<html>
<head><title>Inventory Sheet</title></head>
<body>
<form id="Form1" runat="server">
<h3 id="pageTitle" runat="server">Physical Inventory#</h3>
<asp:DataGrid id="PhysInvGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" AllowCustomPaging="true" PageSize="3"
  OnPageIndexChanged="PhysInvGrid_PageIndexChanged">
  <Columns>
    <asp:ButtonColumn CommandName="Select" Text="Select" />
    <asp:BoundColumn DataField="Id" HeaderText="Id" />
    <asp:BoundColumn DataField="LookupCode" HeaderText="Code" />
    <asp:BoundColumn DataField="Name" HeaderText="Name" />
    <asp:BoundColumn DataField="QuantityCounted" HeaderText="Counted" />
  </Columns>
</asp:DataGrid>
<asp:Button id="PageBackButton" runat="server" Text="Prev" OnClick="PageBackButton_Click" />
<asp:Button id="PageNextButton" runat="server" Text="Next" OnClick="PageNextButton_Click" />
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
<asp:Button id="idCountItemsButton" runat="server" Text="Count Items" OnClick="idCountItemsButton_Click" />
</form>
</body>
</html>
