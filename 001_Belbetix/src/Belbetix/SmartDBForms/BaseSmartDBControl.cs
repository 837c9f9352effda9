namespace Belbetix.SmartDBForms
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;

	using Belbetix.SmartDBForms.Configuration;
	using Belbetix.SmartDBForms.Templates;
	using ControlRegistration;
	using ControlTemplates;
	using StyleScriptLinks;

	/// <summary>
	/// A control that renders one field of its SmartDBView through a TemplateHolder of the
	/// templates user control: the one named by TemplateID, or else the one the templates choose
	/// for the field.
	/// </summary>
	[ParseChildren(true), PersistChildren(false)]
	[Designer(typeof(Design.DataSource.ControlDesignerBase))]
	public abstract class BaseSmartDBControl : Control, INamingContainer, IDataItemContainer, IDataBindingContainer
	{
		/// <summary>
		/// The templates user control is loaded once per request and kept in Page.Items.
		/// </summary>
		private const string TemplatesItemKey = "_smartDBforms_templates";

		private object dataItem;
		private SmartDBViewMode mode = SmartDBViewMode.ReadOnly;
		/// <summary>
		/// The TemplateHolder the children were created from; kept in control state, so that the
		/// children are created again on a post back.
		/// </summary>
		private string usedTemplateID;
		private bool warnAboutUnsavedChanged;
		private NameItemCollection<AdHocProperty> adHocProperties;

		#region Public properties
		[Category("smartDBforms.NET properties"), DefaultValue(""), Themeable(false),
		Description("The name of the data source column that this control shows.")]
		public string Field
		{
			get { return ViewState["Field"] as string ?? string.Empty; }
			set { ViewState["Field"] = value; }
		}

		[Category("smartDBforms.NET properties"), DefaultValue(""), Themeable(false),
		Description("The ID of the TemplateHolder to use; when empty, the templates choose one for the field.")]
		public string TemplateID
		{
			get { return ViewState["TemplateID"] as string ?? string.Empty; }
			set { ViewState["TemplateID"] = value; }
		}

		[Category("smartDBforms.NET properties"), DefaultValue(false), Themeable(false),
		Description("Specifies if the read-only template is used in edit mode.")]
		public bool ForceReadonlyInEdit
		{
			get { object o = ViewState["ForceReadonlyInEdit"]; return o != null && (bool)o; }
			set { ViewState["ForceReadonlyInEdit"] = value; }
		}

		[Category("smartDBforms.NET properties"), DefaultValue(false), Themeable(false),
		Description("Specifies if the read-only template is used in insert mode.")]
		public bool ForceReadonlyInInsert
		{
			get { object o = ViewState["ForceReadonlyInInsert"]; return o != null && (bool)o; }
			set { ViewState["ForceReadonlyInInsert"] = value; }
		}

		[Category("smartDBforms.NET properties"), DefaultValue(typeof(short), "0"), Themeable(false),
		Description("The tab index that the template's relative tab indexes start from; 0 for none.")]
		public short TabIndex
		{
			get { object o = ViewState["TabIndex"]; return o == null ? (short)0 : (short)o; }
			set { ViewState["TabIndex"] = value; }
		}

		[Category("smartDBforms.NET properties"), DefaultValue(null), MergableProperty(false),
		PersistenceMode(PersistenceMode.InnerProperty),
		Description("Named values handed to the template.")]
		public NameItemCollection<AdHocProperty> AdHocProperties
		{
			get
			{
				if (adHocProperties == null)
				{
					adHocProperties = new NameItemCollection<AdHocProperty>(false, true);
				}
				return adHocProperties;
			}
		}

		/// <summary>
		/// The mode the children were created for.
		/// </summary>
		[Browsable(false)]
		public SmartDBViewMode CurrentMode
		{
			get { return mode; }
		}

		/// <summary>
		/// The item the templates bind to: the field's DataBindItem, once the control is bound.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object DataItem
		{
			get { return dataItem; }
			set { dataItem = value; }
		}

		int IDataItemContainer.DataItemIndex
		{
			get { return 0; }
		}

		int IDataItemContainer.DisplayIndex
		{
			get { return 0; }
		}

		/// <summary>
		/// Fires when a template sends a custom event to this control.
		/// </summary>
		[Category("smartDBforms.NET events"), Description("Fires when a template sends a custom event.")]
		public event EventHandler<BaseSmartDBControlCustomEventArgs> CustomEventReceived;
		#endregion

		#region Internal members
		internal DataBindItem DataBindItem
		{
			get { return dataItem as DataBindItem; }
		}

		/// <summary>
		/// The nearest container up the tree that keeps track of SmartDBControls.
		/// </summary>
		internal IControlRegistry ParentContainer
		{
			get { return FindParent<IControlRegistry>(); }
		}

		internal SmartDBView ParentView
		{
			get { return FindParent<SmartDBView>(); }
		}

		private T FindParent<T>() where T : class
		{
			for (Control control = Parent; control != null; control = control.Parent)
			{
				T found = control as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The TemplateHolder of this control, or null without templates (at design time). The
		/// holder is chosen when the control is bound, and kept until it is bound again.
		/// </summary>
		internal IDataFieldTemplate UITemplate
		{
			get
			{
				TemplatesUserControl templates = Templates;
				if (templates == null)
				{
					return null;
				}
				if (usedTemplateID == null)
				{
					if (TemplateID.Length > 0)
					{
						usedTemplateID = TemplateID;
					}
					else if (DataBindItem != null)
					{
						usedTemplateID = templates.GetTemplateId(DataBindItem);
					}
					else
					{
						return null;
					}
				}
				return templates.GetTemplateById(usedTemplateID);
			}
		}

		/// <summary>
		/// The templates user control named in web.config, loaded once per request; its style
		/// sheets and scripts are linked in the page's head.
		/// </summary>
		private TemplatesUserControl Templates
		{
			get
			{
				if (Page == null || DesignMode)
				{
					return null;
				}
				TemplatesUserControl templates = Page.Items[TemplatesItemKey] as TemplatesUserControl;
				if (templates == null)
				{
					templates = (TemplatesUserControl)Page.LoadControl(SettingsSection.GetTemplatesLocationFromWebConfig());
					Page.Items[TemplatesItemKey] = templates;
					if (Page.Header != null)
					{
						foreach (string css in ((IStyleScriptLinks)templates).CSSLinks)
						{
							HtmlLink link = new HtmlLink();
							link.Href = css;
							link.Attributes["rel"] = "stylesheet";
							link.Attributes["type"] = "text/css";
							Page.Header.Controls.Add(link);
						}
						foreach (string js in ((IStyleScriptLinks)templates).JSLinks)
						{
							HtmlGenericControl script = new HtmlGenericControl("script");
							script.Attributes["type"] = "text/javascript";
							script.Attributes["src"] = js;
							Page.Header.Controls.Add(script);
						}
					}
				}
				return templates;
			}
		}

		internal void OnCustomEvent(BaseSmartDBControlCustomEventArgs e)
		{
			if (CustomEventReceived != null)
			{
				CustomEventReceived(this, e);
			}
		}

		/// <summary>
		/// A command of a button in the template that is not one of the form's own commands goes
		/// to the template, whose TemplateHolder raises it as its CustomCommand event.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs args)
		{
			CommandEventArgs command = args as CommandEventArgs;
			IDataFieldTemplate template = command == null ? null : UITemplate;
			if (template == null || Array.IndexOf(FormCommands, command.CommandName) >= 0)
			{
				return false;
			}
			template.SendCustomCommand(new TemplateHolderCustomCommandArgs(this, CurrentMode,
				new CustomCommand(command.CommandName, Convert.ToString(command.CommandArgument, System.Globalization.CultureInfo.InvariantCulture))));
			return true;
		}

		private static readonly string[] FormCommands =
		{
			DataControlCommands.EditCommandName, DataControlCommands.UpdateCommandName, DataControlCommands.CancelCommandName,
			DataControlCommands.NewCommandName, DataControlCommands.InsertCommandName, DataControlCommands.DeleteCommandName
		};

		internal virtual void CreateChildrenFromTemplate(IDataFieldTemplate template)
		{
		}

		internal virtual void CreateDesignTimeChildrenFromTemplate(IDataFieldTemplate template)
		{
		}

		/// <summary>
		/// Called once DataItem holds the field's item, before the children are created.
		/// </summary>
		internal virtual void DataItemReady()
		{
		}

		internal virtual void AddDesignTimeLiteral(Control container, string strText)
		{
		}
		#endregion

		#region Design-time API
		internal void ClearDataBindings()
		{
			DataItem = null;
			Controls.Clear();
		}

		internal void SetDataMode(SmartDBViewMode mode)
		{
			this.mode = mode;
		}

		internal void SetWarnAboutUnsavedChanged(bool warn)
		{
			warnAboutUnsavedChanged = warn;
		}

		/// <summary>
		/// Takes the first item of the design-time data as the data item; false when there is
		/// none.
		/// </summary>
		internal bool Bind(IEnumerable data)
		{
			IEnumerator items = data.GetEnumerator();
			DataItem = items.MoveNext() ? items.Current : null;
			return DataItem != null;
		}
		#endregion

		#region Binding and state
		/// <summary>
		/// Builds the field's DataBindItem from the view's current row (or, at design time, from
		/// the row the designer gave), creates the children from the template, and binds them.
		/// </summary>
		public override void DataBind()
		{
			SmartDBView view = ParentView;
			if (!DesignMode && view != null)
			{
				mode = view.CurrentMode;
				DataItem = view.CreateDataBindItem(Field, TabIndex);
			}
			else if (DataItem is DataRowView)
			{
				DataRowView row = (DataRowView)DataItem;
				DataItem = row.Row.Table.Columns.Contains(Field) ? new DataBindItem(row.Row.Table.Columns[Field], row.Row, TabIndex) : null;
			}

			// The state of children created earlier, possibly from another template, must not reach
			// the new ones.
			usedTemplateID = null;
			Controls.Clear();
			ClearChildViewState();
			ClearChildControlState();
			IDataFieldTemplate template = null;
			if (DataBindItem != null)
			{
				DataItemReady();
				template = UITemplate;
			}
			if (template == null)
			{
				if (DesignMode)
				{
					AddDesignTimeLiteral(this, warnAboutUnsavedChanged ? Field + " (save the page to see its data)" : Field);
				}
			}
			else if (DesignMode)
			{
				CreateDesignTimeChildrenFromTemplate(template);
			}
			else
			{
				CreateChildrenFromTemplate(template);
			}
			ChildControlsCreated = true;
			// Without a field item (no data, or no such column at design time) there is nothing
			// to bind.
			if (DataBindItem != null)
			{
				base.DataBind();
			}
		}

		/// <summary>
		/// On a post back the children are created again from the template they were created
		/// from, before the posted values and their view state are loaded into them.
		/// </summary>
		protected override void CreateChildControls()
		{
			if (usedTemplateID != null)
			{
				CreateChildrenFromTemplate(UITemplate);
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (Page != null && !DesignMode)
			{
				Page.RegisterRequiresControlState(this);
			}
		}

		protected override object SaveControlState()
		{
			return usedTemplateID == null ? null : new Pair(usedTemplateID, mode);
		}

		protected override void LoadControlState(object savedState)
		{
			Pair state = savedState as Pair;
			if (state != null)
			{
				usedTemplateID = (string)state.First;
				mode = (SmartDBViewMode)state.Second;
			}
		}
		#endregion
	}
}
