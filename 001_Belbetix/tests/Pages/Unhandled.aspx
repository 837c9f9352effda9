<%@ Page Language="C#" %>
<%-- A form whose select fails and that no OperationStatus handles; ExampleSite copies this page into the site. --%>
<html>
<head runat="server"><title>Unhandled</title></head>
<body>
    <form id="form1" runat="server">
        <bx:SmartDataSource ID="Failing" runat="server" SelectCommand="SELECT * FROM no_such_table"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>" />
        <bx:SmartDBView ID="FailingView" runat="server" DataSourceID="Failing" />
    </form>
</body>
</html>
