/*
 * Designer for SmartJSLink controls. It renders a placeholder showing the HTML-encoded JSFile
 * value instead of a preview control. Its smart-tag list opens automatically and exposes a single
 * JSFile property, which reads from the component and writes back through its property descriptor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;
using System.Reflection;
using System.CodeDom;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web;
using Belbetix.SmartDBForms;
using Belbetix.SmartDBForms.Configuration;
using Belbetix.SmartDBForms.DataSource;
using Belbetix.SmartDBForms.Templates;
using WebHelpers;
using DataAccess;
using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;
namespace Designers
{
internal class JSLinkDesigner : System.Web.UI.Design.ControlDesigner
{
	public JSLinkDesigner ()
	{
	}

	public override void Initialize(System.ComponentModel.IComponent component)
	{
		base.Initialize(component);
		// Asks for design-time HTML to be produced only after loading has completed.
		SetViewFlags(ViewFlags.DesignTimeHtmlRequiresLoadComplete, true);
 	}

	/**
	 * DesignerActionList support
	 */
	public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
	{
		get
		{
			// This designer's list is added before the inherited lists, so the JSFile item appears
			// first.
			System.ComponentModel.Design.DesignerActionListCollection designerActionListCollection = new System.ComponentModel.Design.DesignerActionListCollection();
			System.ComponentModel.Design.DesignerActionList actionList = new JSLinkActionList(this);
			designerActionListCollection.Add(actionList);
			System.ComponentModel.Design.DesignerActionListCollection inheritedActionLists = base.ActionLists;
			designerActionListCollection.AddRange(inheritedActionLists);
			return designerActionListCollection;
		}
	}

	public override string GetDesignTimeHtml()
	{
		// The path is HTML-encoded because it is inserted between quotes inside the placeholder
		// markup.
		string encodedJSFile = System.Web.HttpUtility.HtmlEncode(((SmartJSLink)this.Component).JSFile);

		string designTimeHtml = "<span style='color:InfoText;background-color:InfoBackground'>[ JSFile='"+encodedJSFile+"' ]</span>";
		return CreatePlaceHolderDesignTimeHtml(designTimeHtml);
	}

	public override string GetPersistenceContent()
	{
		return base.GetPersistenceContent();
	}

	private class JSLinkActionList : System.ComponentModel.Design.DesignerActionList
	{
		private JSLinkDesigner designer;

		public JSLinkActionList(JSLinkDesigner designer) : base(designer.Component)
		{
			if (designer == null)
			{
				throw new ArgumentNullException("designer");
			}
			this.designer = designer;
		}

		public override bool AutoShow
		{
			get
			{
				return true;
			}
		}

		public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems()
		{
			System.ComponentModel.Design.DesignerActionItemCollection collection = new System.ComponentModel.Design.DesignerActionItemCollection();
			// The item name must match the JSFile property below, which the action list binds to
			// by name.
			System.ComponentModel.Design.DesignerActionPropertyItem item = new DesignerActionPropertyItem("JSFile", "JSFile:", "Data");
			collection.Add(item);
			return collection;
		}

		[DoNotObfuscate]
		[Editor(typeof(SmartJSLinkCSSEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string JSFile
		{
			get
			{
				return ((SmartJSLink)designer.Component).JSFile;
			}
			set
			{
				// Setting through the PropertyDescriptor, instead of assigning the property
				// directly, sends the change through the component change notifications the
				// designer host tracks.
				PropertyDescriptor descriptor = TypeDescriptor.GetProperties(typeof(SmartJSLink))["JSFile"];
				descriptor.SetValue(designer.Component, value);
			}
		}
	}

	/// <summary>
	/// False makes the designer render from the component itself rather than from a preview copy.
	/// </summary>
	protected override bool UsePreviewControl
	{
		get{
			return false;
		}
	}

}
}
