<%@ Page Language="C#" Inherits="HandheldApp.TransferOutDetails" %>
<html>
<head><title>Transfer</title></head>
<body>
<form id="Form1" runat="server">
<h3 id="pageTitle" runat="server">Transfer#</h3>
<asp:DataGrid id="TransferGrid" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="3"
  OnPageIndexChanged="TransferGrid_PageIndexChanged">
  <SelectedItemStyle BackColor="#FFFF99" />
  <Columns>
    <asp:ButtonColumn CommandName="Select" Text="Select" />
    <asp:BoundColumn DataField="Id" HeaderText="Id" />
    <asp:TemplateColumn HeaderText="Code"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem)["POProduct.LookupCode"] %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="Name"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem)["POProduct.Name"] %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="On hand"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem)["POProduct.Quantity"] %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="Committed"><ItemTemplate><%# ((System.Data.DataRowView)Container.DataItem)["POProduct.QuantityCommitted"] %></ItemTemplate></asp:TemplateColumn>
    <asp:BoundColumn DataField="Ordered" HeaderText="Ordered" />
    <asp:BoundColumn DataField="Received" HeaderText="Received" />
  </Columns>
</asp:DataGrid>
<asp:Button id="PageBackButton" runat="server" Text="Prev" OnClick="PageBackButton_Click" />
<asp:Button id="PageNextButton" runat="server" Text="Next" OnClick="PageNextButton_Click" />
<br />
<asp:Button id="BackButton" runat="server" Text="Back" OnClick="BackButton_Click" />
<asp:Button id="ScanButton" runat="server" Text="Scan" OnClick="AddButton_Click" />
<asp:Button id="EditButton" runat="server" Text="Edit" OnClick="EditButton_Click" />
<asp:Button id="IssueButton" runat="server" Text="Issue" OnClick="IssueButton_Click" />
</form>
</body>
</html>
