<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data.Common" %>
<%-- Forms for the tests that the example page does not show; ExampleSite copies this page into the site. --%>
<script runat="server">
    protected void Page_Init(object sender, EventArgs e)
    {
        TemplateView.EmptyDataTemplate = new CompiledTemplateBuilder(delegate(Control container)
        {
            container.Controls.Add(new LiteralControl("No row"));
        });
    }

    // Shows the values that reach the update command, and stops it.
    protected void Product_Updating(object sender, SmartDataSourceCommandEventArgs e)
    {
        foreach (DbParameter parameter in e.Command.Parameters)
            Log.Text += parameter.ParameterName + "=" + parameter.Value + ";";
        e.Cancel = true;
    }

    protected void FailingView_OperationError(object sender, SmartDataSourceStatusEventArgs e)
    {
        Log.Text += "handled: " + e.Exception.Message;
        e.ExceptionHandled = true;
    }
</script>
<html>
<head runat="server"><title>Forms</title></head>
<body>
    <form id="form1" runat="server">
        <bx:SmartDataSource ID="None" runat="server" SelectCommand="SELECT id, name FROM products WHERE 1 = 0"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>" />
        <bx:SmartDBView ID="InsertView" runat="server" DataSourceID="None"><bx:SmartDBControl ID="InsertName" runat="server" Field="name" /></bx:SmartDBView>
        <bx:SmartDBView ID="TemplateView" runat="server" DataSourceID="None" OnEmptyData="EmptyDataTemplate"><bx:SmartDBControl ID="TemplateName" runat="server" Field="name" /></bx:SmartDBView>
        <bx:SmartDBView ID="HiddenView" runat="server" DataSourceID="None" OnEmptyData="Hide"><bx:SmartDBControl ID="HiddenName" runat="server" Field="name" /></bx:SmartDBView>

        <bx:SmartDataSource ID="Product" runat="server" SelectCommand="SELECT id, name, price FROM products WHERE id = 1"
            UpdateCommand="UPDATE products SET name = @name WHERE id = @original_id AND @id = @price" OnUpdating="Product_Updating"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>">
            <UpdateParameters>
                <asp:Parameter Name="id" Type="Int32" DefaultValue="-1" />
                <asp:Parameter Name="name" Type="String" />
                <asp:Parameter Name="price" Type="Decimal" DefaultValue="-1" />
                <asp:Parameter Name="original_id" Type="Int32" />
            </UpdateParameters>
        </bx:SmartDataSource>
        <bx:OperationStatus ID="Status" runat="server" ControlIDToHandle="ProductView">
            <SuccessTemplate>Done: <%# Container.DataItem.Operation %></SuccessTemplate>
        </bx:OperationStatus>
        <bx:SmartDBView ID="ProductView" runat="server" DataSourceID="Product">
            <bx:SmartDBControl ID="ProductId" runat="server" Field="id" />
            <bx:SmartDBControl ID="ProductName" runat="server" Field="name" />
            <bx:SmartDBControl ID="ProductPrice" runat="server" Field="price" ForceReadonlyInEdit="true" />
            <asp:Button ID="EditButton" runat="server" CommandName="Edit" Text="Edit" />
            <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="Update" CausesValidation="false" />
        </bx:SmartDBView>

        <bx:SmartDataSource ID="Failing" runat="server" SelectCommand="SELECT * FROM no_such_table"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>" />
        <bx:SmartDBView ID="FailingView" runat="server" DataSourceID="Failing" OnOperationError="FailingView_OperationError" />

        <p><asp:Label ID="Log" runat="server" EnableViewState="false" /></p>
    </form>
</body>
</html>
