<%@ Control Language="C#" Inherits="Belbetix.SmartDBForms.Templates.TemplatesUserControl" %>
<%@ Register TagPrefix="sdbf" Namespace="Belbetix.SmartDBForms.Templates" Assembly="Belbetix" %>
<%@ Register TagPrefix="sdbf" Namespace="Belbetix.CustomControls" Assembly="Belbetix" %>
<%@ Import Namespace="Belbetix.SmartDBForms" %>
<%--
    The default templates of smartDBforms: one TemplateHolder per kind of field, chosen by
    SelectTemplateID. web.config's templatesLocation can name another set.
--%>
<script runat="server">
    protected override string SelectTemplateID(DataBindItem item)
    {
        if (item.Schema.FKDataRelation != null)
            return "ForeignKey";
        TypeCode type = Type.GetTypeCode(item.Schema.DataType);
        if (type == TypeCode.DateTime)
            return "Date";
        if (type == TypeCode.Boolean)
            return "YesNo";
        if (type >= TypeCode.SByte && type <= TypeCode.Decimal)
            return "Number";
        return "Text";
    }
</script>
<sdbf:TemplatesControlCenter ID="ControlCenter" runat="server">
    <AdHocPropertyNames>
        <sdbf:AdHocPropertyName Name="Unit" />
    </AdHocPropertyNames>
</sdbf:TemplatesControlCenter>

<sdbf:TemplateHolder ID="Text" runat="server">
    <LabelTemplate><span class="sdbfLabel"><%# HttpUtility.HtmlEncode(DataBindItem.Schema.Caption) %></span></LabelTemplate>
    <ReadOnlyTemplate><span class="sdbfValue"><%# HttpUtility.HtmlEncode(Convert.ToString(DataBindItem.Value)) %></span></ReadOnlyTemplate>
    <EditTemplate><asp:TextBox ID="TextValue" runat="server" Text='<%# Bind("Value") %>' MaxLength='<%# DataBindItem.Schema.Size %>' TabIndex='<%# TabIndex(1) %>' />
        <asp:RequiredFieldValidator ID="TextRequired" runat="server" ControlToValidate="TextValue" Display="Dynamic" Text="required"
            Enabled='<%# !DataBindItem.Schema.AllowDBNull %>' /></EditTemplate>
</sdbf:TemplateHolder>

<sdbf:TemplateHolder ID="Number" runat="server">
    <LabelTemplate><span class="sdbfLabel"><%# HttpUtility.HtmlEncode(DataBindItem.Schema.Caption) %></span></LabelTemplate>
    <ReadOnlyTemplate><span class="sdbfValue"><%# DataBindItem.Value %> <%# HttpUtility.HtmlEncode(AdHocProperty((Control)sender, "Unit")) %></span></ReadOnlyTemplate>
    <EditTemplate><asp:TextBox ID="NumberValue" runat="server" Columns="10" Text='<%# Bind("Value") %>' TabIndex='<%# TabIndex(1) %>' /> <%# HttpUtility.HtmlEncode(AdHocProperty((Control)sender, "Unit")) %>
        <asp:RequiredFieldValidator ID="NumberRequired" runat="server" ControlToValidate="NumberValue" Display="Dynamic" Text="required"
            Enabled='<%# !DataBindItem.Schema.AllowDBNull %>' /></EditTemplate>
</sdbf:TemplateHolder>

<sdbf:TemplateHolder ID="Date" runat="server">
    <LabelTemplate><span class="sdbfLabel"><%# HttpUtility.HtmlEncode(DataBindItem.Schema.Caption) %></span></LabelTemplate>
    <ReadOnlyTemplate><span class="sdbfValue"><%# Eval("Value", "{0:d}") %></span></ReadOnlyTemplate>
    <EditTemplate><sdbf:DaintyDate ID="DateValue" runat="server" Text='<%# Bind("Value", "{0:d}") %>' DisplayNoneButton="true" /></EditTemplate>
</sdbf:TemplateHolder>

<sdbf:TemplateHolder ID="YesNo" runat="server">
    <LabelTemplate><span class="sdbfLabel"><%# HttpUtility.HtmlEncode(DataBindItem.Schema.Caption) %></span></LabelTemplate>
    <ReadOnlyTemplate><span class="sdbfValue"><%# DataBindItem.Value == null ? "" : (bool)DataBindItem.Value ? "Yes" : "No" %></span></ReadOnlyTemplate>
    <EditTemplate>
        <asp:DropDownList ID="YesNoValue" runat="server" SelectedValue='<%# Bind("Value") %>' TabIndex='<%# TabIndex(1) %>'>
            <asp:ListItem Value="" Text="" />
            <asp:ListItem Value="True" Text="Yes" />
            <asp:ListItem Value="False" Text="No" />
        </asp:DropDownList>
    </EditTemplate>
</sdbf:TemplateHolder>

<sdbf:TemplateHolder ID="ForeignKey" runat="server" SupportsForeignKey="true">
    <LabelTemplate><span class="sdbfLabel"><%# HttpUtility.HtmlEncode(DataBindItem.Schema.Caption) %></span></LabelTemplate>
    <ReadOnlyTemplate><span class="sdbfValue"><%# HttpUtility.HtmlEncode(DataBindItem.ParentText) %></span></ReadOnlyTemplate>
    <EditTemplate>
        <asp:DropDownList ID="ForeignKeyValue" runat="server" AppendDataBoundItems="true" TabIndex='<%# TabIndex(1) %>'
            DataSource='<%# DataBindItem.ParentRows %>' DataTextField='<%# DataBindItem.ParentTextField %>'
            DataValueField='<%# DataBindItem.ParentValueField %>' SelectedValue='<%# Bind("FKValue") %>'>
            <asp:ListItem Value="" Text="" />
        </asp:DropDownList>
    </EditTemplate>
</sdbf:TemplateHolder>
