<%@ Page Language="C#" %>
<%-- A pager with a button for each of its commands; ExampleSite copies this page into the site. --%>
<script runat="server">
    protected void Pager_PageChanging(object sender, SmartPagerPageChangingArgs e)
    {
        e.Cancel = Block.Checked;
    }
</script>
<html>
<head runat="server"><title>Pager</title></head>
<body>
    <form id="form1" runat="server">
        <bx:SmartDataSource ID="Products" runat="server" MonitorParameters="true" CancelSelectOnNullParameter="false"
            SelectCommand="SELECT id, name FROM products WHERE name LIKE CONCAT('%', @search, '%') ORDER BY id"
            ConnectionString="<%$ ConnectionStrings:Example %>" ProviderName="<%$ ConnectionStrings:Example.ProviderName %>">
            <SelectParameters>
                <asp:ControlParameter Name="search" ControlID="Search" PropertyName="Text" Type="String" DefaultValue="" ConvertEmptyStringToNull="false" />
            </SelectParameters>
        </bx:SmartDataSource>
        <asp:TextBox ID="Search" runat="server" />
        <asp:CheckBox ID="Block" runat="server" />
        <bx:SmartDBView ID="View" runat="server" DataSourceID="Products">
            <bx:SmartDBControl ID="Name" runat="server" Field="name" ShowLabel="false" />
            <asp:Button ID="EditButton" runat="server" CommandName="Edit" Text="Edit" />
        </bx:SmartDBView>
        <bx:SmartPager ID="Pager" runat="server" ControlIDToPage="View" VisiblePageNumbers="2" HidePagerInEditMode="true" OnPageChanging="Pager_PageChanging">
            <PagerTemplate>
                <asp:Button ID="First" runat="server" CommandName="First" Text="First" />
                <asp:Button ID="PrevGroup" runat="server" CommandName="PrevGroup" Text="PrevGroup" />
                <asp:Button ID="Prev" runat="server" CommandName="Prev" Text="Prev" />
                <asp:Button ID="Next" runat="server" CommandName="Next" Text="Next" />
                <asp:Button ID="NextGroup" runat="server" CommandName="NextGroup" Text="NextGroup" />
                <asp:Button ID="Last" runat="server" CommandName="Last" Text="Last" />
                <asp:Button ID="Page3" runat="server" CommandName="Page" CommandArgument="3" Text="Page3" />
                <asp:Button ID="PageX" runat="server" CommandName="Page" CommandArgument="x" Text="PageX" />
            </PagerTemplate>
        </bx:SmartPager>
    </form>
</body>
</html>
