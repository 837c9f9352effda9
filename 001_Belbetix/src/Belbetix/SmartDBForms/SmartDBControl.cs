/*
 * Builds the input user interface for one database field from a data field template. It also keeps
 * SmartDBLinkedLabel placeholders elsewhere on the page in step with that field. During init and
 * unload it registers with an enclosing control registry when there is one. On data binding it
 * clears its linked labels and read-only flags, lets the base class bind, then hands the data item
 * to each label and stores the field's primary key names. The same template that built the
 * children later reads the user's edits back in ExtractValues, which files them under Field and
 * under those key names.
 */
namespace Belbetix.SmartDBForms
{
	using System;
	using System.Collections;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using ControlRegistration;
	using ControlTemplates;
	using SchemaUtilities;
	using SmartDBControlDesigners;
	using ValueExtraction;
	using WebHelpers;

	[Description("SmartDBControl generates the user interface for the database field specified by the Field property")]
	[ToolboxData("<{0}:SmartDBControl runat=\"server\"></{0}:SmartDBControl>")]
	[Designer(typeof(SmartDBControlDesigner))]
	public class SmartDBControl : BaseSmartDBControl, IValueExtractor
	{
		#region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SmartDBControl"/> class.
        /// </summary>
		public SmartDBControl()
		{
		}
		
        /// <remarks>
        /// Static constructor
        /// </remarks>
		static SmartDBControl()
		{
		}
		#endregion
	
		#region Overrides
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // ParentContainer can be null, for example outside any registry, and then the control
            // simply stays unregistered.
            IControlRegistry container = this.ParentContainer;
            
            if (container != null)
            {
                container.RegisterSmartDBControl(this);
            }

        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            // Mirrors OnInit so the registry stops holding this control once its lifecycle ends.
            IControlRegistry container = this.ParentContainer;
            
            if (container != null)
            {
                container.UnregisterSmartDBControl(this);
            }
        }

    
		/// <summary>
		/// The saved state is a five-slot array: base state, label flag, provided key names, edit
		/// read-only flag and insert read-only flag. LoadControlState reads the slots by position,
		/// so both methods must change together and in the same order.
		/// </summary>
		protected override object SaveControlState()
		{
			ArrayList saveData = new ArrayList();
			object baseData = base.SaveControlState();
			
			saveData.Add(baseData);
			// A slot is null when its value equals the field's default, which keeps the state
			// small. With showLabel true, no key names and both force flags false, the result is
			// [base, null, null, null, null].
			object showLabelData = null;
			
			//save label visibility state
			if (showLabel==false)
			{
				showLabelData =showLabel; //serialize only if false
			}
			saveData.Add(showLabelData) ;

			object providedValuesData = null;
			
			if (providedValues !=null && providedValues.Count>0)
			{
                // An empty or never-created collection is stored as null. This reads the field
                // directly, because the ProvidedValues getter would create an empty collection.
                providedValuesData = WebHelper.ToArrayList(providedValues);
			}
			saveData.Add(providedValuesData);


			object forceReadOnlyInEditData=null;

			//save force readonly state
			if (forceReadonlyInEdit == true)
			{
				forceReadOnlyInEditData = forceReadonlyInEdit;
			}
			saveData.Add(forceReadOnlyInEditData);
			
			object forceReadOnlyInInsertData=null;

			//save force readonly state
			if (forceReadonlyInInsert == true)
			{
				forceReadOnlyInInsertData = forceReadonlyInInsert;
			}
			saveData.Add(forceReadOnlyInInsertData);
			
			return saveData.ToArray();
		}

		/// <summary>
		/// A null slot leaves the field as it is, which matches the null-for-default scheme in
		/// SaveControlState.
		/// </summary>
		protected override void LoadControlState(object savedState)
		{
			object[] myState = (object[]) savedState;

			// The base class gets its own slot, or null when nothing was saved at all.
			if (myState != null)
				base.LoadControlState(myState[0]);
			else
				base.LoadControlState(null);

			if (myState == null) return;

			if (myState[1] !=null)
			{
				showLabel = (bool) myState[1];
			}
			
			if (myState[2] != null)
			{
				// Filling goes through the ProvidedValues getter, which creates the collection if
				// the field is still null.
				WebHelper.FillStringCollection(ProvidedValues, (ArrayList) myState[2]);
			}
			
			if (myState[3] != null)
			{
				forceReadonlyInEdit = (bool) myState[3];
			}

			if (myState[4] != null)
			{
				forceReadonlyInInsert = (bool) myState[4];
			}


		}

        /// <summary>
        /// Clears what the labels built in the previous binding, and the two read-only flags,
        /// before the base binding runs. DataItemReady sets the flags again from the newly bound
        /// field, so a flag from an earlier binding does not carry over.
        /// </summary>
        public override void DataBind()
        {
            if (this.LinkedLabels != null)
            {
                foreach(Object obj in this.LinkedLabels)
                {
                    SmartDBLinkedLabel lnkLabel = obj as SmartDBLinkedLabel;
                    if (lnkLabel != null)
                    {
                        lnkLabel.ResetLabel();
                    }
                }
            }

            ForceControlReadOnly = false;
            ForceControlReadOnlyInInsert = false;

            base.DataBind();
        }
		
		/// <summary>
		/// Runs after the base has bound the children, so DataItem is available to pass on. Each
		/// linked label binds its own children against it.
		/// </summary>
		protected override void DataBindChildren()
		{
			base.DataBindChildren ();
            
            if (this.LinkedLabels != null)
            {
                foreach(Object obj in this.LinkedLabels)
                {
                    SmartDBLinkedLabel lnkLabel = obj as SmartDBLinkedLabel;
                    if (lnkLabel != null)
                    {
                        lnkLabel.SetDataItem(DataItem);
                    }
                }
            }
			
            
			//when we know that data has been bound we must set up the
			//the provider values
			ProvidedValues = DataBindItem.PrimaryKeys;
		}
		#endregion

		#region UI Template creation methods
		/// <summary>
		/// Create the children with the assigned template and hand the template to the linked labels.
		/// </summary>
		/// <param name="template"></param>
		internal override void CreateChildrenFromTemplate(IDataFieldTemplate template)
		{
            // With a null template neither the control's children nor the linked labels get any
            // content.
            if (template != null)
			{
				// ForceControlReadOnly (the field's own rule, set in DataItemReady) and
				// ForceReadonlyInEdit (the page's setting) are passed as separate arguments; the
				// insert pair likewise.
				template.InstantiateIn(this,ShowLabel,CurrentMode,ForceControlReadOnly,ForceControlReadOnlyInInsert,ForceReadonlyInEdit,ForceReadonlyInInsert);
                ChangeLinkedLabelTemplates(template);
			}
		}

		/// <summary>
		/// Design time builds children through the same path as runtime.
		/// </summary>
		internal override void CreateDesignTimeChildrenFromTemplate(IDataFieldTemplate template)
		{
			CreateChildrenFromTemplate(template);
		}

		/// <summary>
		/// A key field becomes read-only in edit mode, and a read-only field becomes read-only in
		/// insert mode. Both flags reach the template through CreateChildrenFromTemplate and
		/// ExtractValues.
		/// </summary>
		internal override void DataItemReady()
		{
            ForceControlReadOnly = DataBindItem.IsKey;
            ForceControlReadOnlyInInsert = DataBindItem.IsReadOnly;
            base.DataItemReady();
		}
        
        #region Internal Implementation Of Linked Labels
        /// <summary>
        /// Only entries that are SmartDBLinkedLabel instances are changed; any other entries are
        /// skipped.
        /// </summary>
        private void ChangeLinkedLabelTemplates(IDataFieldTemplate template)
        {
            if (this.LinkedLabels != null)
            {
                foreach(Object obj in this.LinkedLabels)
                {
                    SmartDBLinkedLabel lnkLabel = obj as SmartDBLinkedLabel;
                    if (lnkLabel != null)
                    {
                        lnkLabel.ChangeTemplate(template);
                    }
                }
            }
            
        }
        #endregion

        #endregion
		
        #region Design Time Implementation
		/// <summary>
		/// For an empty name the text becomes "Field: (Not set)". For "Price" with DataItem null it
		/// becomes "Field: &lt;span style='color: red'&gt;Price&lt;/span&gt;". When DataItem is
		/// set, the name is inserted as given.
		/// </summary>
		internal override void AddDesignTimeLiteral(Control container, string strText)
		{
            if (string.IsNullOrEmpty(strText))
            {
                strText = "(Not set)";
            }
            else if (DataItem == null)
            {
                strText = HttpUtility.HtmlEncode(strText);
                strText = "<span style='color: red'>" + strText + "</span>";               
            }

            strText = "Field: " + strText;  

			System.Text.StringBuilder sb = new System.Text.StringBuilder(
                    "<table  style='DISPLAY: inline;padding:0px;background-image:url(@BACKGROUNDURL); background-repeat: repeat-x;background-position-y: top;border: threedlightshadow 1px outset;' >\r\n" +
					"					<tr><td align=center style='padding: 1px 1px 1px 4px; font-size: 12px; font-family: Verdana;'>\r\n" +
					"						<img src='@ICONURL'  />@TEXT\r\n" +
					"					</td></tr></table>"
				);
		
			sb.Replace("@TEXT",strText);
            sb.Replace("@BACKGROUNDURL", WebHelper.GetResourceUrl ("DBControlBackground.gif",this, this.DesignMode));
            sb.Replace("@ICONURL", WebHelper.GetResourceUrl("Belbetix.SmartDBForms.SmartDBControl.gif",this,this.DesignMode));
			
			Literal caption = new Literal ();
			caption.Text=sb.ToString();
			container.Controls.Add(caption);

            //change the design messages of the linked labels ...
           if (this.LinkedLabels != null)
            {
                // At design time each linked label replaces its content with its own placeholder
                // box.
                foreach(Object obj in this.LinkedLabels)
                {
                    SmartDBLinkedLabel lnkLabel = obj as SmartDBLinkedLabel;
                    if (lnkLabel != null)
                    {
                        lnkLabel.RenderPlaceholder();
                    }
                }
            }

		}
        #endregion

        #region Public Implementation

        /// <summary>
        /// Returns the current user values of the child controls in the edit template.
        /// </summary>
        /// <returns>A key/value pair collection that contains the current values of the DataBound controls within the edit template</returns>                    
        public IOrderedDictionary GetCurrentValues()
		{
			// Goes through the explicit interface implementation, which otherwise can only be
			// reached by casting to IValueExtractor.
			return ((IValueExtractor)this).ExtractValues();
		}
        #endregion
        #region Public Properties
		[Bindable(true)]
		[DefaultValue(true)]
        [Description("Specifies if the label part of the user interface template should be displayed.")]
        [Category("smartDBforms.NET properties")]        
		[Themeable(false)]
        public bool ShowLabel
		{
			get
			{
				return showLabel;
			}
			set
			{
				showLabel = value;
			}
		}
		#endregion

		#region Internal properties
        /// <summary>
        /// Creates an empty collection on first read, so code using this property never receives
        /// null.
        /// </summary>
        [Themeable(false)]
		private StringCollection ProvidedValues
		{
			get
			{
				if (providedValues == null) providedValues = new StringCollection();
				return providedValues;
			}
			set
			{
				providedValues = value;
			}
		}
	
		/// <summary>
		/// Backed by forceReadonlyInEdit, so the value persists across postbacks in slot 3 of
		/// control state.
		/// </summary>
		private bool ForceControlReadOnly
		{
			get
			{
				return forceReadonlyInEdit;
			}
			set
			{
				forceReadonlyInEdit = value;
			}
		}

		/// <summary>
		/// Backed by forceReadonlyInInsert and saved in slot 4 of control state.
		/// </summary>
		private bool ForceControlReadOnlyInInsert
		{
			get
			{
				return forceReadonlyInInsert;
			}
			set
			{
				forceReadonlyInInsert = value;
			}
		}
		#endregion

		#region Stuff to pull out the field control values
		/// <summary>
		/// Example: the template returns a bindable value 5 and a produced value "Five", and
		/// ProvidedValues is {"OrderID","LineNo"} while the key storage splits into one part, 42.
		/// The result is Field="Five", OrderID=42 and LineNo=DBNull.Value. With no template the
		/// result is empty.
		/// </summary>
		System.Collections.Specialized.IOrderedDictionary IValueExtractor.ExtractValues()
		{
			//This method works as follows:
			// 	1. Grab all extra field values.
			// 	2. Combine them with the value of the provided field
			// 	3. Make the passed in dictionary contain your values.
			System.Collections.Specialized.IOrderedDictionary dic = new OrderedDictionary(2);
			IDataFieldTemplate ct = UITemplate;
            if (ct == null)
            {
                return dic;
            }
			
			
			// The template reads the child controls and files their values under special names
			// that DataBindItem supplies.
			IOrderedDictionary Tdic = ct.ExtractValues (this,CurrentMode,ForceControlReadOnly,ForceControlReadOnlyInInsert,ForceReadonlyInEdit,ForceReadonlyInInsert);
			
			//the BindableValue must be registered under the Field field
			object bindableValue = ((IDictionary)Tdic)[DataBindItem.BindableValueFieldName];
			
			if (bindableValue != null)
			{
				((IDictionary)dic)[Field] = bindableValue;
			}
			
			//The value the bindable control produces can be obtained via the specialized name
			bindableValue = ((IDictionary)Tdic)[DataBindItem.ProducedValueFieldName];

			// This value is written after the bindable value under the same key, so when both
			// exist the produced value wins.
			if (bindableValue != null)
			{
                ((IDictionary)dic)[Field] = bindableValue;
			}

			//now obtain the provided values ..., the primary key values
			if (ProvidedValues != null && ProvidedValues.Count > 0)
			{
				string primaryKeyValueStorage= ((IDictionary)Tdic)[DataBindItem.PrimaryKeyFieldName] as string;
                					
                if (primaryKeyValueStorage!=null)
				{
					//now deserialize this guy and add the values in dictionary

					object[] valuesArray = DbHelper.SplitKeyParts(primaryKeyValueStorage);
					
					
					// Key parts beyond ProvidedValues.Count are ignored, and missing parts become
					// DBNull.Value.
					for (int i=0; i<ProvidedValues.Count; i ++)
					{
						object pkVal = DBNull.Value;
						if (i < valuesArray.Length)
						{
							pkVal =valuesArray[i];
						}
						((IDictionary)dic)[ProvidedValues[i]]=pkVal;
					}

				}
			}

			return dic;
		}
		#endregion

		#region Linked labels
        /// <summary>
        /// Returns null until the control has a Page and an ID. A null lookup result is not cached,
        /// so the lookup is retried on the next read. Once found, the same list object from the
        /// page registry is kept, so labels added to it later are still seen.
        /// </summary>
        private ICollection LinkedLabels
        {
            get
            {
                if (this.Page == null || string.IsNullOrEmpty(this.ID))
                {
                    return null;
                }

                if (linkedLabels == null)
                {
                    linkedLabels =  SmartDBLinkedLabel.GetPageRegistrations (this.Page, this.ID);
                }
                return linkedLabels;
            }
        }
		#endregion
		
		#region State variables
		/// <summary>
		/// Null until data binding or control state sets it.
		/// </summary>
		private StringCollection providedValues = null;
        
        private bool forceReadonlyInEdit = false;
		private bool forceReadonlyInInsert = false;
		/// <summary>
		/// Defaults to true, matching DefaultValue(true); control state stores it only when false.
		/// </summary>
		private bool showLabel = true;
        private ICollection linkedLabels = null;
		
		#endregion

    }
}
