/*
 * Acts as a placeholder that shows the label part of a SmartDBControl somewhere else on the page.
 * Labels find their control through a per-request registry stored in Page.Items. During OnInit
 * each label adds itself to a list keyed by its SmartDBControlID, and during OnUnload it removes
 * itself. The SmartDBControl with that ID reads the list, clears the labels before binding and
 * gives them its template to build the label. It then passes its data item so they can bind their
 * children. The linked ID is kept across postbacks in control state.
 */
namespace Belbetix.SmartDBForms
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Text;

    using System.Web.UI;
    using System.Web.UI.WebControls;

    using ControlTemplates;
    using LinkedLabelDesigners;
    using WebHelpers;

    [Description("SmartDBLinkedLabel serves as a placeholder for the label user interface that the referenced SmartDBControl generates.")]
	[ToolboxData("<{0}:SmartDBLinkedLabel runat=\"server\"></{0}:SmartDBLinkedLabel>")]
    [ParseChildren(true)]
    [Designer(typeof(LinkedLabelDesigner))]
    [PersistChildren(false)]
    public class SmartDBLinkedLabel : WebControl, IDataBindingContainer, INamingContainer
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartDBLinkedLabel"/> class.
        /// </summary>
        public SmartDBLinkedLabel()
        {
        }
        
        /// <remarks>
        /// Static constructor
        /// </remarks>
        static SmartDBLinkedLabel()
        {
        }
        #endregion

		#region Public Properties
		/// <summary>
		/// Returns an empty string instead of null, so callers test it with IsNullOrEmpty.
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("Specifies the ID of the SmartDBControl, whose label part will be display.")]
		[DefaultValue("")]
		[Themeable(false)]
		public string SmartDBControlID
		{
			get
			{
				if (controlID == null)
				{
					return string.Empty;
				}
				else
				{
					return controlID;
				}

			}
			set
			{
				controlID = value;
			}
		}
		#endregion
		#region Overrides

		#region State Implementation
		/// <summary>
		/// Two slots: base state and the linked ID. The ID is stored only when it is non-empty.
		/// </summary>
		protected override object SaveControlState()
		{
			ArrayList saveData = new ArrayList();
			object baseData = base.SaveControlState();
			
			saveData.Add(baseData);

			object ctrlIDData = null;
			
			if(!string.IsNullOrEmpty(controlID))
			{
				ctrlIDData = controlID;
			}
			saveData.Add(ctrlIDData) ;
			
			return saveData.ToArray();
		}

		protected override void LoadControlState(object savedState)
		{
			object[] myState = (object[]) savedState;

			if (myState != null)
				base.LoadControlState(myState[0]);
			else
				base.LoadControlState(null);

			if (myState == null) return;

			// A null slot keeps whatever ID the markup set.
			if (myState[1]!=null)
			{
				controlID= (string)myState[1];
			}
			
		}

		#endregion
		
		/// <summary>
		/// The label renders inside a span element.
		/// </summary>
		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				return HtmlTextWriterTag.Span;
			}
		}

		/// <summary>
		/// Renders the smartdb control
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(HtmlTextWriter writer)
		{

			base.Render(writer);
		}

		/// <summary>
		/// Raises the DataBinding event but does not bind the children. They are bound only when
		/// SmartDBControl calls SetDataItem, so binding expressions see the owning control's data
		/// item.
		/// </summary>
		protected override void DataBind(bool raiseOnDataBinding)
		{
			//don't databind...
			if (raiseOnDataBinding)
			{
				OnDataBinding(EventArgs.Empty);
			}
		}
        /// <summary>
        /// Removing the label on unload stops the page's list from holding controls that have
        /// finished their lifecycle.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload (e);
            UnregisterFromPage();
        }

        /// <summary>
        /// RegisterRequiresControlState is what makes SaveControlState and LoadControlState run.
        /// Registering with the page here lists the label before data binding, which normally
        /// happens after Init.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            
            if (this.Page != null)
            {
                this.Page.RegisterRequiresControlState (this);

            }
            RegisterWithPage();
        }
        #endregion
        
        #region Internal impl
        /// <summary>
        /// The item is stored before children are bound, so DataItem is already set when their
        /// expressions evaluate.
        /// </summary>
        internal void SetDataItem(object item)
        {
            this.item = item;
            this.DataBindChildren();
        }

        /// <summary>
        /// Drops all child controls together with their control state and view state so the
        /// template can be built again from scratch. TrackViewState then restarts tracking for this
        /// control.
        /// </summary>
        internal void ResetLabel()
        {
            this.Controls.Clear();
            this.ClearChildControlState();
            this.ClearChildViewState();
            TrackViewState();
        }
 
        /// <summary>
        /// Adds the template's label part to the existing children; clearing them is left to
        /// ResetLabel.
        /// </summary>
        internal void ChangeTemplate(IDataFieldTemplate template)
        {
            template.InstantiateLabelIn(this);
        }
        
        /// <summary>
        /// Shows "Not linked" when there is no ID. For an ID such as "txtPrice" it shows "Label for
        /// 'txtPrice'".
        /// </summary>
        internal void RenderPlaceholder()
        {
            ResetLabel(); //remember, creating controls from within create controls will result in your controls being dispolsed by
            //instancebuilders!
            string strText = string.Empty;
                
            if (string.IsNullOrEmpty (SmartDBControlID))
            {
                strText = "Not linked";
            }
            else
            {
                
                strText = "Label for '" + SmartDBControlID + "'";
            }

            StringBuilder sb = new StringBuilder(
                "<table  style='DISPLAY: inline;padding:0px;background-image:url(@BACKGROUNDURL); background-repeat: repeat-x;background-position-y: top;border: threedlightshadow 1px outset;' ><tr>\r\n" +
                "		<td style='padding: 1px 1px 1px 4px;font-size: 10px; font-family: Verdana;' >\r\n" +
                "					<img src='@ICONURL'  align='bottom' />@TEXT\r\n" +
                "						</td></tr></table>"
                );
        
            sb.Replace("@TEXT",strText);
            sb.Replace("@BACKGROUNDURL", WebHelper.GetResourceUrl ("DBControlBackground.gif",this, this.DesignMode));
            sb.Replace("@ICONURL", WebHelper.GetResourceUrl("Belbetix.SmartDBForms.SmartDBLinkedLabel.gif",this,this.DesignMode));
                
            Literal caption = new Literal ();
            caption.Text=sb.ToString();
            this.Controls.Add (caption);
        }

        /// <summary>
        /// Skipped in a sited designer and when no control ID is set, so an unlinked label never
        /// enters the registry.
        /// </summary>
        internal void RegisterWithPage()
        {
            if (this.DesignMode && this.Site != null) 
            {
                return;
            }

            if (string.IsNullOrEmpty (SmartDBControlID))
            {
                return;
            }

            AddToPageRegistry(this.Page, this,this.SmartDBControlID);

        }

        internal void UnregisterFromPage()
        {
            if (this.DesignMode && this.Site != null) 
            {
                return;
            }

            if (string.IsNullOrEmpty (SmartDBControlID))
            {
                return;
            }
            RemoveFromPageRegistry(this.Page, this,this.SmartDBControlID);
        }


        //this is internal and called during initialization of the page ...

        internal static void AddToPageRegistry (Page page,SmartDBLinkedLabel label, string forID)
        {
            // The dictionary is created with case-insensitive keys, so "txtPrice" and "TXTPRICE"
            // share one list. A label already in the list is not added twice.
            if (page == null || label == null || string.IsNullOrEmpty (forID)) return;

            IDictionary dicLabels = page.Items [RegistrationKey] as IDictionary;
            if (dicLabels == null)
            {
                dicLabels = new HybridDictionary (true);
                page.Items [RegistrationKey] = dicLabels;
            }

            IList registeredControlLabels = dicLabels [forID] as IList;

            if (registeredControlLabels == null)
            {
                registeredControlLabels = new ArrayList();
                dicLabels [forID] = registeredControlLabels;
            }

            if (registeredControlLabels.Contains (label)) return; //already registered

            registeredControlLabels.Add (label);
        }

        /// <summary>
        /// Returns quietly when nothing is registered. An emptied list stays in the dictionary.
        /// </summary>
        internal static void RemoveFromPageRegistry (Page page,SmartDBLinkedLabel label, string forID)
        {
            if (page == null || label == null || string.IsNullOrEmpty (forID)) return;

            IDictionary dicLabels = page.Items [ RegistrationKey] as IDictionary;
            if (dicLabels == null) return;

            IList registeredControlLabels = dicLabels [forID] as IList;

            if (registeredControlLabels == null) return; //no labels on the page at all...

            registeredControlLabels.Remove (label);
        }

        /// <summary>
        /// Tries to obtain the collection that holds all labels that are from a specific control from the page
        /// object.
        /// </summary>
        /// <param name="page">The page where this method should search for labels</param>
        /// <param name="forID">The ID of the control. The control's ID must be unique on the page, else no labels will be returned</param>
        /// <exception cref="System.NullReferenceException">Creating objects with null pointers not possible</exception>
        /// <returns>A collection that contains all label registered for a specific control</returns>
        internal static ICollection GetPageRegistrations (Page page, string forID)
        {
            // Throws for a null page or an empty ID. SmartDBControl.LinkedLabels checks both
            // before calling.
            if (page == null || string.IsNullOrEmpty (forID))
            {
                throw new System.NullReferenceException ("page == null || string.IsNullOrEmpty(forID)");
            }

            IDictionary dicLabels = page.Items [RegistrationKey] as IDictionary;
            if (dicLabels == null) return null;

            // Null when no label has ever been registered for that ID on this request.
            return dicLabels [forID] as IList;
        }
        #endregion

        #region Private implementation
		private string controlID = null;
    
        /// <summary>
        /// The Page.Items key that all labels on a page share.
        /// </summary>
        internal static readonly string RegistrationKey = "smartDBforms_LinkedLabelsRegistrations";

        /// <summary>
        /// Set by SetDataItem and exposed through DataItem.
        /// </summary>
        private object item = null;
    
        #endregion
        public object DataItem
        {
            get
            {
                return item;
            }
        }

    }
}
