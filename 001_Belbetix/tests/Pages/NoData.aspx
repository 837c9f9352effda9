<%@ Page Language="C#" %>
<%-- Forms whose data source hands them no rows object; ExampleSite copies this page into the site. --%>
<html>
<head runat="server"><title>NoData</title></head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="Search" runat="server" />
        <bx:SmartDataSource ID="ByName" runat="server" SelectCommand="SELECT id, name FROM products WHERE name = @name"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>">
            <SelectParameters>
                <asp:ControlParameter Name="name" ControlID="Search" PropertyName="Text" Type="String" />
            </SelectParameters>
        </bx:SmartDataSource>
        <bx:SmartDBView ID="CancelledView" runat="server" DataSourceID="ByName"><bx:SmartDBControl ID="CancelledName" runat="server" Field="name" /></bx:SmartDBView>

        <bx:SmartDataSource ID="Failing" runat="server" SelectCommand="SELECT * FROM no_such_table"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>" />
        <bx:OperationStatus ID="FailingStatus" runat="server" ControlIDToHandle="FailingView" />
        <bx:SmartDBView ID="FailingView" runat="server" DataSourceID="Failing"><bx:SmartDBControl ID="FailingName" runat="server" Field="name" /></bx:SmartDBView>
    </form>
</body>
</html>
