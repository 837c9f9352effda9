<%@ Page Language="C#" %>
<script runat="server">
    // The product form's content holds its controls, so its EmptyDataTemplate is set here.
    protected void Page_Init(object sender, EventArgs e)
    {
        ProductView.EmptyDataTemplate = new CompiledTemplateBuilder(delegate(Control container)
        {
            container.Controls.Add(new LiteralControl("No product found. "));
            container.Controls.Add(new Button { ID = "EmptyNewButton", CommandName = "New", Text = "New", CausesValidation = false });
        });
    }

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
            SelectCommand="SELECT id, name, price, released, in_stock, category_id FROM products WHERE name LIKE CONCAT('%', @search, '%') ORDER BY id"
            ConflictDetection="CompareAllValues"
            UpdateCommand="UPDATE products SET name = @name, price = @price, released = @released, in_stock = @in_stock, category_id = @category_id
                WHERE id = @original_id AND name = @original_name AND price = @original_price AND in_stock = @original_in_stock
                AND category_id = @original_category_id AND ((released IS NULL AND @original_released IS NULL) OR released = @original_released)"
            InsertCommand="INSERT INTO products (name, price, released, in_stock, category_id) VALUES (@name, @price, @released, @in_stock, @category_id)"
            DeleteCommand="DELETE FROM products WHERE id = @original_id">
            <SelectParameters>
                <asp:ControlParameter Name="search" ControlID="SearchText" PropertyName="Text" Type="String" DefaultValue="" ConvertEmptyStringToNull="false" />
            </SelectParameters>
            <UpdateParameters>
                <asp:Parameter Name="name" Type="String" />
                <asp:Parameter Name="price" Type="Decimal" />
                <asp:Parameter Name="released" Type="DateTime" />
                <asp:Parameter Name="in_stock" Type="Boolean" />
                <asp:Parameter Name="category_id" Type="Int32" />
                <asp:Parameter Name="original_id" Type="Int32" />
                <asp:Parameter Name="original_name" Type="String" />
                <asp:Parameter Name="original_price" Type="Decimal" />
                <asp:Parameter Name="original_released" Type="DateTime" />
                <asp:Parameter Name="original_in_stock" Type="Boolean" />
                <asp:Parameter Name="original_category_id" Type="Int32" />
            </UpdateParameters>
            <InsertParameters>
                <asp:Parameter Name="name" Type="String" />
                <asp:Parameter Name="price" Type="Decimal" />
                <asp:Parameter Name="released" Type="DateTime" />
                <asp:Parameter Name="in_stock" Type="Boolean" />
                <asp:Parameter Name="category_id" Type="Int32" />
            </InsertParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_id" Type="Int32" />
            </DeleteParameters>
        </bx:SmartDataSource>

        <bx:AutoDataBindPanel ID="SearchPanel" runat="server">
            <asp:Label ID="SearchLabel" runat="server" Text="<%# SdbfTranslations.SelectParameters %>" />
            <asp:TextBox ID="SearchText" runat="server" />
            <asp:Button ID="SearchButton" runat="server" Text="<%# SdbfTranslations.Search_SearchButton %>" />
        </bx:AutoDataBindPanel>

        <bx:OperationStatus ID="ProductStatus" runat="server" ControlIDToHandle="ProductView" />
        <bx:SmartDBView ID="ProductView" runat="server" DataSourceID="Products" OnEmptyData="EmptyDataTemplate">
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
            <p>Price as plain text: <bx:SmartDBControl ID="PlainPrice" runat="server" Field="price" TemplateID="Text" ShowLabel="false" ForceReadonlyInEdit="true" ForceReadonlyInInsert="true" /></p>
            <p>
                <asp:Button ID="EditButton" runat="server" CommandName="Edit" Text="Edit" CausesValidation="false" Visible="<%# ProductView.IsReadOnlyMode %>" />
                <asp:Button ID="NewButton" runat="server" CommandName="New" Text="New" CausesValidation="false" Visible="<%# ProductView.IsReadOnlyMode %>" />
                <asp:Button ID="DeleteButton" runat="server" CommandName="Delete" Text="Delete" CausesValidation="false" Visible="<%# ProductView.IsReadOnlyMode %>" />
                <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="Update" Visible="<%# ProductView.IsEditMode %>" />
                <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="Insert" Visible="<%# ProductView.IsInsertMode %>" />
                <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" Visible="<%# !ProductView.IsReadOnlyMode %>" />
            </p>
        </bx:SmartDBView>

        <p>
            Product <bx:SmartPager ID="NumberPager" runat="server" ControlIDToPage="ProductView" VisiblePageNumbers="2" HidePagerInEditMode="true" RenderMode="Inline" />
            or <bx:SmartPager ID="DropDownPager" runat="server" ControlIDToPage="ProductView" PagerType="DropDown" RenderMode="Inline" />
        </p>

        <h2>Categories, cached for the session</h2>
        <bx:SmartDataSource ID="Categories" runat="server" EnableCaching="true" SelectCommand="SELECT id, name FROM categories ORDER BY id"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>" />
        <bx:SmartDBView ID="CategoryView" runat="server" DataSourceID="Categories">
            <bx:SmartDBControl ID="CategoryName" runat="server" Field="name" />
        </bx:SmartDBView>
    </form>
</body>
</html>
