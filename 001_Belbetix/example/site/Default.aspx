<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
            Result.Text = "SelectedDate: " + (PickedDate.SelectedDate.HasValue ? PickedDate.SelectedDate.Value.ToString("yyyy-MM-dd") : "(none)")
                + ", valid: " + PickedDate.ValidDateSelected;
    }
</script>
<html>
<head runat="server"><title>Belbetix example</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Date picker</h2>
        <bx:DaintyDate ID="PickedDate" runat="server" CultureName="en-US" DisplayNoneButton="true" />
        <asp:Button ID="PostButton" runat="server" Text="Post" />
        <p><asp:Label ID="Result" runat="server" /></p>

        <h2>Products</h2>
        <bx:SmartDataSource ID="Products" runat="server" MonitorParameters="true" CancelSelectOnNullParameter="false"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>"
            SelectCommand="SELECT id, name, price, released, in_stock, category_id FROM products WHERE name LIKE CONCAT('%', @search, '%') ORDER BY id">
            <SelectParameters>
                <asp:ControlParameter Name="search" ControlID="SearchText" PropertyName="Text" Type="String" DefaultValue="" ConvertEmptyStringToNull="false" />
            </SelectParameters>
        </bx:SmartDataSource>

        <bx:AutoDataBindPanel ID="SearchPanel" runat="server">
            <asp:Label ID="SearchLabel" runat="server" Text="<%# SdbfTranslations.SelectParameters %>" />
            <asp:TextBox ID="SearchText" runat="server" />
            <asp:Button ID="SearchButton" runat="server" Text="<%# SdbfTranslations.Search_SearchButton %>" />
        </bx:AutoDataBindPanel>

        <bx:SmartDBView ID="ProductView" runat="server" DataSourceID="Products">
            <h3><bx:SmartDBLinkedLabel ID="NameHeading" runat="server" SmartDBControlID="NameControl" /></h3>
            <table>
                <tr><td><bx:SmartDBLabel ID="IdLabel" runat="server" Field="id" /></td>
                    <td><bx:SmartDBControl ID="IdControl" runat="server" Field="id" ShowLabel="false" /></td></tr>
                <tr><td><bx:SmartDBLabel ID="PriceLabel" runat="server" Field="price" /></td>
                    <td><bx:SmartDBControl ID="PriceControl" runat="server" Field="price" ShowLabel="false">
                        <AdHocProperties><bx:AdHocProperty Name="Unit" Value="EUR" /></AdHocProperties>
                    </bx:SmartDBControl></td></tr>
                <tr><td><bx:SmartDBLabel ID="ReleasedLabel" runat="server" Field="released" /></td>
                    <td><bx:SmartDBControl ID="ReleasedControl" runat="server" Field="released" ShowLabel="false" /></td></tr>
                <tr><td><bx:SmartDBLabel ID="InStockLabel" runat="server" Field="in_stock" /></td>
                    <td><bx:SmartDBControl ID="InStockControl" runat="server" Field="in_stock" ShowLabel="false" /></td></tr>
                <tr><td><bx:SmartDBLabel ID="CategoryLabel" runat="server" Field="category_id" /></td>
                    <td><bx:SmartDBControl ID="CategoryControl" runat="server" Field="category_id" ShowLabel="false" /></td></tr>
            </table>
            <p><bx:SmartDBControl ID="NameControl" runat="server" Field="name" /></p>
            <p>Price as plain text: <bx:SmartDBControl ID="PlainPrice" runat="server" Field="price" TemplateID="Text" ShowLabel="false" /></p>
        </bx:SmartDBView>

        <h2>Categories, cached for the session</h2>
        <bx:SmartDataSource ID="Categories" runat="server" EnableCaching="true" SelectCommand="SELECT id, name FROM categories ORDER BY id"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>" />
        <bx:SmartDBView ID="CategoryView" runat="server" DataSourceID="Categories">
            <bx:SmartDBControl ID="CategoryName" runat="server" Field="name" />
        </bx:SmartDBView>
    </form>
</body>
</html>
