<%@ Page Language="C#" Inherits="HandheldApp.ItemLookup" %>
<html>
<head><title>Item Lookup</title></head>
<body>
<form id="Form1" runat="server">
<h3>Item Lookup</h3>
<asp:DropDownList id="DepartmentDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DepartmentDropDown_SelectedIndexChanged" />
<asp:DropDownList id="CategoryDropDown" runat="server" AutoPostBack="true" OnSelectedIndexChanged="CategoryDropDown_SelectedIndexChanged" />
<asp:DataGrid id="ProductGrid" runat="server" AutoGenerateColumns="false" OnSelectedIndexChanged="ProductGrid_SelectedIndexChanged">
  <Columns>
    <asp:ButtonColumn CommandName="Select" Text="Select" />
    <asp:BoundColumn DataField="Id" HeaderText="Id" />
    <asp:BoundColumn DataField="LookupCode" HeaderText="Code" />
    <asp:BoundColumn DataField="Name" HeaderText="Name" />
    <asp:TemplateColumn HeaderText="Price"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem)["Price.Base"] %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="Quantity" HeaderText="Qty" />
  </Columns>
</asp:DataGrid>
<asp:Button id="PageBackButton" runat="server" Text="&lt; Back" OnClick="PageBackButton_Click" />
<asp:Button id="PageNextButton" runat="server" Text="Next &gt;" OnClick="PageNextButton_Click" />
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
</form>
</body>
</html>
