/*
 * Base class for a user control that holds a set of TemplateHolder controls and picks one for each
 * data field. GetTemplate maps a DataBindItem to a TemplateHolder ID, either through an
 * ITemplateSelector whose type name is set on a TemplatesControlCenter child or, without one,
 * through the overridable SelectTemplateID, then finds that control by ID. The selector is cached
 * in Page.Items under one fixed key: the first lookup on a page stores its result, null included,
 * and later lookups by any instance reuse it. Stylesheet and script link children have their
 * resolved URLs collected for IStyleScriptLinks, and protected helpers expose the current
 * DataBindItem, tab indexes, ad hoc properties, custom events and local resources to template
 * markup.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ControlTemplates;
using StyleScriptLinks;
using WebHelpers;

namespace Belbetix.SmartDBForms.Templates
{
    /// <summary>
    /// A template UserControl that corresponds to a class type - i.e. when a field with this type
    /// needs to be displayed or edited, the template with the corresponding type identifier will be used.
    /// </summary>
    [ToolboxItem(false), ]
    public abstract class TemplatesUserControl : System.Web.UI.UserControl, IStyleScriptLinks
    {
        /// <summary>
        /// Page.Items key shared by all instances, so one selector result serves the whole request.
        /// </summary>
        private const string c_TemplateSelector = "_smartDBforms_templateSelector";
        /// <summary>
        /// Filled by AddedControl with resolved URLs; a link added twice is recorded twice.
        /// </summary>
        private StringCollection _cssLinks = new StringCollection();
        private StringCollection _jsLinks = new StringCollection();

        protected TemplatesUserControl()
        {
        }

        StringCollection IStyleScriptLinks.CSSLinks
        {
            get
            {
                return _cssLinks;
            }
        }

        StringCollection IStyleScriptLinks.JSLinks
        {
            get
            {
                return _jsLinks;
            }
        }

        /// <summary>
        /// The selector, when one is configured, fully replaces SelectTemplateID; the override is
        /// then never called.
        /// </summary>
        internal string GetTemplateId(DataBindItem dataBindItem)
        {
            ITemplateSelector creator = GetTemplateSelector();
            if (creator != null)
            {
                return creator.SelectTemplateID(dataBindItem);
            }
            else
            {
                // uses custom methods to define which template to be used
                return this.SelectTemplateID(dataBindItem);
            }
        }

        /// <summary>
        /// Throws when the chosen ID is null or does not name a TemplateHolder in this control.
        /// </summary>
        internal IDataFieldTemplate GetTemplate(DataBindItem dataBindItem)
        {
            string strTemplateID = GetTemplateId(dataBindItem);
            return GetTemplateById(strTemplateID);
        }

        internal IDataFieldTemplate GetTemplateById(string strTemplateHolderID)
        {
            return GetTemplateHolder_ByID_InContainingControl(strTemplateHolderID);
        }

        /// <summary>
        /// Converts a tab index relative to the template into an absolute tab index.
        /// </summary>
        protected short TabIndex(short relativeTabIndex)
        {
            // Read through DataBindItem, so this is valid only while a data item is being bound.
            short startTabIndex = DataBindItem.StartTabIndex;
            if (startTabIndex == 0)
            {
                return 0;
            }
            else if (startTabIndex < 0)
            {
                return startTabIndex;
            }

            if (relativeTabIndex < 0)
            {
                return relativeTabIndex;
            }
            // The sum is computed as int and cast to short, so in the default unchecked context a
            // total above 32767 wraps to a negative value.
            return (short)(startTabIndex + relativeTabIndex);
        }

        /// <summary>
        /// Gets the DataBindItem property with all relevant information.
        /// </summary>
        protected DataBindItem DataBindItem
        {
            get
            {
                // Page.GetDataItem returns the item currently being bound; the cast fails when
                // that item is not a DataBindItem.
                return (DataBindItem)Page.GetDataItem();
            }
        }

        /// <summary>
        /// A virtual method that uses dataBindItem to determine the id of the 
        /// TemplateHolder that should be used.
        /// </summary>
        protected virtual string SelectTemplateID(DataBindItem dataBindItem)
        {
            // The default throws, so a subclass must override this unless its
            // TemplatesControlCenter names a selector type.
            throw new NotSupportedException("There is no template that corresponds to this datatype: " + WebHelper.DescribeField(dataBindItem.Schema));
        }

        /// <summary>
        /// Sends the provided custom event to the BindingContainer
        /// (BaseSmartDBControl) of the provided sender control.
        /// </summary>
        /// <param name="sender">The control that sends the custom event.</param>
        /// <param name="customEvent">The custom event. Can be any object.</param>
        /// <returns>Returns true if the sender's binding container was the BaseSmartDBControl, 
        /// otherwise returns false.</returns>
        protected bool SendCustomEventToContainer(Control sender, CustomEvent customEvent)
        {
            // Only a BaseSmartDBControl binding container receives the event; anything else
            // returns false and the event is dropped.
            BaseSmartDBControl container = sender.BindingContainer as BaseSmartDBControl;
            if ( container == null )
            {
                return false;
            }

            container.OnCustomEvent(
            new BaseSmartDBControlCustomEventArgs(customEvent));
            return true;
        }

        /// <summary>
        /// Returns the value of the adhoc property provided with the name parameter. 
        /// </summary>
        /// <param name="childControl">The control, which binding container is the template's UserControl</param>
        protected string AdHocProperty(Control childControl, string name)
        {
            // Returns null both when the binding container is not a BaseSmartDBControl and when no
            // property with that name exists.
            BaseSmartDBControl container = childControl.BindingContainer as BaseSmartDBControl;
            if (container == null)
            {
                return null;
            }
            AdHocProperty adHocProperty = container.AdHocProperties[name];
            if (adHocProperty == null)
            {
                return null;
            }

            return adHocProperty.Value;
        }

        /// <summary>
        /// GetLocalResourceString
        /// </summary>
        protected string GetLocalResourceString(string resourceKey)
        {
            // A missing resource object converts to an empty string rather than null.
            return Convert.ToString(GetLocalResourceObject(resourceKey), 
                System.Globalization.CultureInfo.CurrentCulture); 
        }

        /// <summary>
        /// The ID is searched with this user control's FindControl, so TemplateHolders must sit
        /// within its naming scope.
        /// </summary>
        private IDataFieldTemplate GetTemplateHolder_ByID_InContainingControl(string strID)
        {
            if (strID == null)
            {
                throw new ArgumentException("Cannot be null", "strID");
            }

            Control foundCtrl = FindControl(strID);
            if (foundCtrl == null)
            {
                // A missing ID and a control of another type raise separate messages, which helps
                // tell a mistyped ID from a wrong control.
                throw new HttpException("TemplateHolder control with ID =[" + strID + "] was not found in " + ID);
            }

            if (!(foundCtrl is TemplateHolder))
            {
                throw new HttpException("Control with ID " + foundCtrl.ID + " is not TemplateHolder control");
            }

            return (IDataFieldTemplate)foundCtrl;
        }

        /// <summary>
        /// Resolves the selector once per request: cache hit, else the first direct
        /// TemplatesControlCenter child's TemplateSelectorType, else null.
        /// </summary>
        private ITemplateSelector GetTemplateSelector()
        {
            ITemplateSelector templateSelector = null;

            if (Page != null)
            {
                templateSelector = Page.Items[c_TemplateSelector] as ITemplateSelector;
            }

            if (templateSelector == null)
            {
                // Contains is checked as well as the value, so a cached null stops the search from
                // running again.
                if (Page == null || !Page.Items.Contains(c_TemplateSelector))
                {
                    TemplatesControlCenter control = null;
                    // Only direct children are searched, and the first TemplatesControlCenter
                    // found wins.
                    foreach (Control intermediateControl in Controls)
                    {
                        control = intermediateControl as TemplatesControlCenter;
                        if (control != null)
                        {
                            break;
                        }
                    }
                    if (control != null)
                    {
                        String strTemplateCreator = control.TemplateSelectorType;
                        if (!String.IsNullOrEmpty(strTemplateCreator))
                        {
                            // Type.GetType needs an assembly-qualified name unless the type is in
                            // the calling assembly or the core library; an unresolved name throws
                            // HttpException.
                            Type t = System.Type.GetType(strTemplateCreator);
                            if (t == null)
                            {
                                throw new HttpException(AppRelativeVirtualPath + ". The type " + strTemplateCreator + " could not be found");
                            }

                            // Requires a public parameterless constructor on the selector type.
                            Object o = Activator.CreateInstance(t);

                            if (!(o is ITemplateSelector))
                            {
                                throw new HttpException(AppRelativeVirtualPath + ". The type " + strTemplateCreator + " does not implement the " + typeof(ITemplateSelector).FullName + " interface");
                            }

                            templateSelector = (ITemplateSelector)o;
                        }
                    }

                    if (Page != null)
                    {
                        // Stored even when null, which caches a missing selector for later
                        // lookups.
                        Page.Items[c_TemplateSelector] = templateSelector;
                    }
                }
            }

            return templateSelector;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Runs for each child as it is added, and ResolveUrl resolves the CSSFile or JSFile path
        /// relative to this user control's location.
        /// </summary>
        protected override void AddedControl(Control control, int index)
        {
            base.AddedControl(control, index);
            if (control is SmartCssLink)
            {
                SmartCssLink l = (SmartCssLink)control;
                if (!String.IsNullOrEmpty(l.CSSFile))
                {
                    string link = ResolveUrl(l.CSSFile);
                    ((IStyleScriptLinks)this).CSSLinks.Add(link);
                }
            }
            else if (control is SmartJSLink)
            {
                SmartJSLink l = (SmartJSLink)control;
                if (!String.IsNullOrEmpty(l.JSFile))
                {
                    string link = ResolveUrl(l.JSFile);
                    ((IStyleScriptLinks)this).JSLinks.Add(link);
                }
            }
        }
    }
}
