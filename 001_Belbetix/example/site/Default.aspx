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
<head><title>Belbetix example</title></head>
<body>
    <form id="form1" runat="server">
        <bx:DaintyDate ID="PickedDate" runat="server" CultureName="en-US" DisplayNoneButton="true" />
        <asp:Button ID="PostButton" runat="server" Text="Post" />
        <p><asp:Label ID="Result" runat="server" /></p>
    </form>
</body>
</html>
