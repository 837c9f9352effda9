/*
 * Designer for a templated web control that adds two smart-tag commands for inserting placeholders
 * into the component's layout template. The nested action list is placed ahead of the base
 * designer's lists. Its Insert methods call AddPlaceHolder, which refreshes the design-time HTML
 * and then pastes a PlaceHolder tag into the LayoutTemplate property. That tag is built from the
 * page's tag prefix. The base designer's contentLocked field is held true only while that template
 * is written. The commands are offered only when preview is not enabled.
 */
using System.Runtime.CompilerServices;
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design;
using Belbetix.SmartDBForms.Templates;
using TemplatesDesigners;
using WebHelpers;
using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;


namespace Belbetix.SmartDBForms.Designers
{
	internal class PlaceHolderDesigner : BaseTemplatesDesigner
	{
		#region Methods
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
		}
		#endregion

		#region Verbs

		/// <summary>
		/// Builds a new collection on each read and puts the placeholder commands first, so they
		/// show above any commands the base designer supplies.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				DesignerActionListCollection lists = new DesignerActionListCollection();
				DesignerActionList list = new PlaceHolderActionList(this);
				lists.Add(list);
				DesignerActionListCollection origList = base.ActionLists;
				lists.AddRange(origList);
				return lists;
			}
		}

		void AddPlaceHolder(string strID)
		{
			// An empty or null ID is rejected before any designer state changes; both Insert
			// commands pass fixed IDs from LayoutHolder.
			if (string.IsNullOrEmpty(strID))
				throw new ArgumentNullException("strID is null");
			UpdateDesignTimeHtml();
			PastePlaceHolder(strID);
		}

		/// <summary>
		///  Will make a paste of a standard placeholder into the layout template.
		/// </summary>
		bool PastePlaceHolder(object o)
		{
			string strID = (string)o;
			IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
			WebFormsReferenceManager refMgr = RootDesigner.ReferenceManager;
			IUIService uiService = (IUIService)GetService(typeof(IUIService));

			if (DoesExist(strID, host))
			{
				uiService.ShowError("PlaceHolder " + strID + " already exists");
				return false;
			}

			Type phtyp = typeof(System.Web.UI.WebControls.PlaceHolder);

			// The prefix comes from the page's registered references, so the pasted tag matches
			// how this page refers to System.Web.UI.WebControls.PlaceHolder.
			string tagprefix = refMgr.GetTagPrefix(phtyp);
			string tagname = phtyp.Name;
			// With a prefix of asp and an ID of Content1, the three replacements below give
			// <asp:PlaceHolder ID='Content1'  runat='server' />.
			StringBuilder sb = new StringBuilder("<@TAGPREFIX:@TYPENAME ID='@NAME'  runat='server' />");
			sb.Replace("@TAGPREFIX", tagprefix);
			sb.Replace("@TYPENAME", tagname);
			sb.Replace("@NAME", strID);
			try
			{
				// Set only while the template property is written and cleared in finally, so a
				// failed write cannot leave the flag set.
				contentLocked = true;
				WebHelper.SetTemplateProperty(sb.ToString(), this, host, Component, "LayoutTemplate", true);
			}
			catch (Exception e)
			{
				// Errors from the write are shown to the user rather than thrown back to the
				// smart-tag host.
				uiService.ShowError("PlaceHolder " + strID + " could not be created." + e.Message);
			}
			finally
			{
				contentLocked = false;
			}
			return true;
		}//PastePlaceHolder

		bool DoesExist(string strName, IDesignerHost idh)
		{
			return false;
		}

		void TestDynamicInserting()
		{
			IDesignerHost idh = (IDesignerHost)GetService(typeof(IDesignerHost));
			INameCreationService nameCreateSvc =
				 (INameCreationService)GetService(typeof(INameCreationService));
			WebFormsReferenceManager refMgr = RootDesigner.ReferenceManager;
			IUIService uiService = (IUIService)GetService(typeof(IUIService));


			ISelectionService selSvc =
				 (ISelectionService)idh.GetService(typeof(ISelectionService));
			DesignerTransaction t = null;
			IComponent phContainer = null;

			//Start createing a component for creation of placeholder's ID.
			try
			{
				// The transaction groups the creation and initialisation below into one undoable
				// designer action.
				t = idh.CreateTransaction("Create temp component");

				// Add the component to the design surface
				phContainer = idh.CreateComponent(typeof(System.Web.UI.WebControls.PlaceHolder));
				IComponentInitializer ci =
					(IComponentInitializer)idh.GetDesigner(phContainer);
				Hashtable props = new Hashtable();
				props.Add("Parent", Component);
				props["Size"] = new Size(111, 111);
				props["Location"] = new Point(11, 11);
				ci.InitializeNewComponent(props);


			}
			finally
			{
				if (t != null)
				{
					t.Commit();
				}
			}

			// Select the new component
			idh.Activate();
			selSvc.SetSelectedComponents(
				 new IComponent[] { phContainer });
		}//TestDynamicInserting
		#region Action list class

		private class PlaceHolderActionList : DesignerActionList
		{
			#region Member data

			private PlaceHolderDesigner _parent;

			#endregion

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the
			/// PlaceHolderActionList class.
			/// </summary>
			/// <param name="designer">Parent class.</param>
			public PlaceHolderActionList(PlaceHolderDesigner designer) : base(designer.Component)
			{
				if (designer == null)
					throw new ArgumentNullException("designer");

				// Save designer
				_parent = designer;
			}

			static PlaceHolderActionList()
			{}
			#endregion

			#region Properties

			/// <summary>
			/// Gets the autoshow property of the smart tag.
			/// </summary>
			public override bool AutoShow
			{
				// Returning true makes the smart-tag panel open by itself when the component is
				// placed on the design surface.
				get
				{
					return true;
				}
			}

			#endregion

			/// <summary>
			/// Returns smart tag options
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection smartTagOptions =
					 new DesignerActionItemCollection();


				// Both commands are hidden while preview is enabled, and the returned collection
				// is then empty.
				if (!_parent.IsPreviewEnabled())
				{
					// The method name is looked up by reflection on this list, so it must match a
					// public method below; the final true also lists the item as a designer verb
					// in the context menu.
					DesignerActionMethodItem item = new DesignerActionMethodItem(
						 this, "InsertLabelPlaceHolder", "Insert Label PlaceHolder"
						 , "InsertVerbs", true);
					smartTagOptions.Add(item);
					item = new DesignerActionMethodItem(this,
						 "InsertContentPlaceHolder", "Insert Content PlaceHolder", "InsertVerbs", true);
					smartTagOptions.Add(item);

				}

				return smartTagOptions;
			}//GetSortedActionItems

			/// <summary>
			/// This method's name must stay equal to the string given to DesignerActionMethodItem
			/// in GetSortedActionItems, or the smart-tag item cannot find it; the same holds for
			/// InsertContentPlaceHolder.
			/// </summary>
			[DoNotObfuscate]
			public void InsertLabelPlaceHolder()
			{
				_parent.AddPlaceHolder(LayoutHolder.LabelName);
			}//InsertLabelPlaceHolder

			[DoNotObfuscate]
			public void InsertContentPlaceHolder()
			{
				_parent.AddPlaceHolder(LayoutHolder.ContentName);
			}//InsertContentPlaceHolder
			public void InsertPlaceHolderComponent()
			{
				_parent.TestDynamicInserting();
			}
			#endregion
		}//class PlaceHolderActionList
		#endregion
	}//class
}//namespace
