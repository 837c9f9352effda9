/*
 * Designer for the TemplatesControlCenter command bar on a page. It renders a banner whose status
 * line tells whether the page being designed is the templates location recorded in the site's
 * Web.config section. Its smart tag adds holder and link controls after the bar, edits
 * TemplateSelectorType and the config's resource class key, or makes this page the active
 * templates location. Reads of the config go through GetSmartDBFormsSection, which throws on
 * failure; writes go through getSectionConfig, which reports failures through IUIService and
 * creates the section when it is missing. A ComponentRemoving handler, attached in Initialize and
 * detached in Dispose, adds a new bar back whenever this one is deleted outside document loading.
 */
#region Using directives

using Belbetix.SmartDBForms.Configuration;

using Belbetix.SmartDBForms.Templates;

using NotSpecifiedConverters;

using System;

using System.Collections;

using System.ComponentModel;

using System.ComponentModel.Design;

using System.Configuration;

using System.Drawing.Design;

using System.Text;

using System.Web.UI;

using System.Web.UI.Design;

using System.Windows.Forms;

using System.Windows.Forms.Design;

using WebHelpers;

using DesignHelpers;

using Control = System.Web.UI.Control;

using ControlDesigner = System.Web.UI.Design.ControlDesigner;
using DoNotObfuscate = global::Belbetix.DotNetObfuscation.DoNotObfuscateAttribute;

#endregion

namespace Templates.Designers
{
    internal class TemplatesControlCenterDesigner : ControlDesigner
    {
        private string _backgroundUrl;

        /// <summary>
        /// Cached value of the config's resource class key. It is valid only while
        /// _bResourceClassKeyValueCached is true, and SetResourceClassKey clears that flag after
        /// saving a new key.
        /// </summary>
        private string _resourceClassKey;

        private bool _bResourceClassKeyValueCached;

        public TemplatesControlCenterDesigner() { }

        static TemplatesControlCenterDesigner() { }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            _backgroundUrl = WebHelper.GetResourceUrl("BigHeaderBackground.gif", (Control)component, true);

            IComponentChangeService componentChangeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
            if (componentChangeService != null)
            {
                componentChangeService.ComponentRemoving += onRemovingComponent;
            }
        }

        /// <summary>
        /// Replaces the TemplateSelectorType descriptor with one created against this designer type
        /// and carrying NotSpecifiedConverter. The property grid therefore reads and writes through
        /// the designer's TemplateSelectorType property, with its prompt and not-specified mapping,
        /// rather than through the control directly.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            PropertyDescriptor prop = (PropertyDescriptor)properties["TemplateSelectorType"];

            Attribute[] attributes = new Attribute[] { new TypeConverterAttribute(typeof(NotSpecifiedConverter)) };

            prop = TypeDescriptor.CreateProperty(this.GetType(), prop, attributes);

            properties["TemplateSelectorType"] = prop;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes the ComponentRemoving handler that Initialize attached.
            if ((disposing) && this.Component != null && this.Component.Site != null)
            {
                IComponentChangeService componentChangeService =
                    (IComponentChangeService)this.Component.Site.GetService(
                        typeof(IComponentChangeService));

                if (componentChangeService != null)
                {
                    componentChangeService.ComponentRemoving -= onRemovingComponent;
                }
            }
            base.Dispose(disposing);
        }

        public override string GetDesignTimeHtml()
        {
            // Each @-placeholder in this template is replaced exactly once below; every
            // placeholder gets a value, which may be an empty string.
            StringBuilder html = new StringBuilder(@"<div style='width: 100%;  text-align: center; border: threedlightshadow thin outset;'>
	<div style='height:25px;background-image:url(@BACKGROUNDURL); background-repeat: repeat-x;background-position-y: top;'>
		<strong><span style='font-size: 20px; color: dimgray; '>smartDBforms templates command bar</span></strong>	
	</div>
	@RESTRICTIONINFO
    <span style='font-size: 12px; font-family: Verdana'><em>use the smart tag or right click to access the available commands</em></span><br />
	@TEMPLATESELECTORTYPE
    <div style='border-right: 0px solid; border-top: 0px solid; font-size: 14px; border-left: 0px solid; border-bottom: 0px solid; font-family: Verdana; text-align: center; font-weight: bold; width: 100%;'>@ISACTIVE</div>
</div>");
            html.Replace("@BACKGROUNDURL", _backgroundUrl);

            string strIsActive = "not set";

            // Any exception while reading the config, such as those GetSmartDBFormsSection throws,
            // is shown in the bar with its message instead of breaking the render.
            try
            {
                bool bIsActive = IsActiveTemplatesCenter();

                strIsActive = bIsActive == true ? "<div style='color: yellow;background-color: MediumSeaGreen;width:100%'>Active</div>" : "<div style='color: yellow;background-color: DarkRed;width:100%'>Inactive.<span style='font-size: 12px; font-style: italic;'> If you want to activate this template use the SmartTag 'Activate' command</span></div>";
            }
            catch (Exception ex)
            {
                StringBuilder status = new StringBuilder("<div  style='color: yellow;background-color: red;width:100%'>Error.<span style='font-size: 12px; font-style: italic;'>Could not retrieve the active status.@TOOLTIP <br> Use the 'Refresh' command</span></div>");

                // The exception message is put where @TOOLTIP stands in the error block.
                status.Replace("@TOOLTIP", ex.Message);

                strIsActive = status.ToString();
            }

            html.Replace("@ISACTIVE", strIsActive);

            string templateSelectorTypeHtml = string.Empty;

            // If no selector type is set, the whole TemplateSelectorType line is left out.
            if ((!String.IsNullOrEmpty(TemplateSelectorType)))
            {
                StringBuilder html1 = new StringBuilder("<div style='font-size: 14px; font-family: Verdana'><b>TemplateSelectorType: </b>'@VALUE'</div>");

                html1.Replace("@VALUE", this.TemplateSelectorType);

                templateSelectorTypeHtml = html1.ToString();
            }

            html.Replace("@TEMPLATESELECTORTYPE", templateSelectorTypeHtml);
            html.Replace("@RESTRICTIONINFO", WebHelper.GetBannerHtml());

            return html.ToString();
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // A new collection is built on every read. The custom list is added before the
                // base lists, so its items come first.
                DesignerActionListCollection actionLists = new DesignerActionListCollection();

                // Add the designer's custom DesignerActionList
                DesignerActionList list = new TemplatesDesignerActionList(this);
                actionLists.Add(list);
                // Add on any additional lists this designer might have
                DesignerActionListCollection collection = base.ActionLists;
                actionLists.AddRange(collection);
                return actionLists;
            }
        }

        #region public properties

        [DoNotObfuscate]
        public string TemplateSelectorType
        {
            get
            {
                // Read straight from the control each time; the designer keeps no copy.
                return ((TemplatesControlCenter)this.Component).TemplateSelectorType;
            }
            set
            {
                // The converter's not-specified display text is stored as an empty string, meaning
                // no selector type.
                if (value == NotSpecifiedConverter.NotSpecifiedText)
                {
                    value = string.Empty;
                }

                string oldTemplateSelectorType = this.TemplateSelectorType;

                // An unchanged value, compared ordinally, returns early, so no prompt appears and
                // no change is recorded.
                if (String.Equals(value, oldTemplateSelectorType, StringComparison.Ordinal))
                {
                    return;
                }

                //test if designer can find the type
                if (!String.IsNullOrEmpty(value))
                {
                    // A name without an assembly qualifier is searched only in the calling
                    // assembly and mscorlib. A real type in another assembly can therefore come
                    // back null and trigger the prompt.
                    Type type = Type.GetType(value);

                    if (type == null)
                    {
                        IUIService uiService = (IUIService)GetService(typeof(IUIService));

                        DialogResult res = uiService.ShowMessage("The specified type '" + value + "' could not be found. Do you want to continue and set the new value?", "TemplateSelectorType", MessageBoxButtons.OKCancel);

                        // Cancel keeps the old value; OK stores the name even though it did not
                        // resolve.
                        if (res == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                }

                // The descriptor is taken from the control type rather than from the filtered set,
                // so SetValue does not call back into this setter. Going through the descriptor
                // also raises the component change notifications that the designer host listens
                // for.
                PropertyDescriptor prop = TypeDescriptor.GetProperties(typeof(TemplatesControlCenter))["TemplateSelectorType"];

                prop.SetValue(this.Component, value);

            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Acts only when the removed component is this designer's own control, the root designer
        /// is not loading a document, and a designer host is available.
        /// </summary>
        private void onRemovingComponent(object s, ComponentEventArgs ea)
        {
            if (this.Component == null || ea.Component == null)
            {
                return;
            }

            if (ea.Component != this.Component)
            {
                return;
            }

            if (this.RootDesigner == null || this.RootDesigner.IsLoading)
            {
                return;
            }

            IDesignerHost designerHost = (IDesignerHost)GetService(typeof(IDesignerHost));

            if (designerHost == null)
            {
                return;
            }

            RestoreCommandBar();
        }

        /// <summary>
        /// Records this page's DocumentUrl as TemplatesLocation. It saves and refreshes the design
        /// view only when the stored value differs, so a repeated Activate does nothing.
        /// </summary>
        private void SetAsActiveTemplatesCenter()
        {
            System.Configuration.Configuration webConfig = null;

            SettingsSection settingsSection = null;

            if (!getSectionConfig(out webConfig, out settingsSection))
            {
                return;
            }

            if (settingsSection.TemplatesLocation != RootDesigner.DocumentUrl)
            {
                settingsSection.TemplatesLocation = RootDesigner.DocumentUrl;

                // Modified mode writes only the settings that changed.
                webConfig.Save(ConfigurationSaveMode.Modified);

                //the html has changed, update the design time html
                this.UpdateDesignTimeHtml();
            }
        }

        /// <summary>
        /// Compares the configured templates location with this page's DocumentUrl, ignoring case.
        /// It can throw through GetSmartDBFormsSection, and GetDesignTimeHtml catches that.
        /// </summary>
        private bool IsActiveTemplatesCenter()
        {
            ConfigurationSection configSection = GetSmartDBFormsSection();

            string templateLocation = SettingsSection.GetTemplatesLocation(configSection);

            return String.Equals(templateLocation, RootDesigner.DocumentUrl, StringComparison.OrdinalIgnoreCase);
        }

        private string GetResourceClassKey()
        {
            if (!_bResourceClassKeyValueCached)
            {
                ConfigurationSection configSection = GetSmartDBFormsSection();

                // When the section is absent, null is returned without setting the cache flag, so
                // the next read tries the config again.
                if (configSection == null)
                {
                    return null;
                }

                _resourceClassKey = SettingsSection.GetResourceClassKey(configSection);

                _bResourceClassKeyValueCached = true;
            }

            return _resourceClassKey;
        }

        private void SetResourceClassKey(string resourceClassKey)
        {
            System.Configuration.Configuration webConfig = null;

            SettingsSection settingsSection = null;

            if (!getSectionConfig(out webConfig, out settingsSection))
            {
                return;
            }

            if (settingsSection.ResourceClassKey != resourceClassKey)
            {
                settingsSection.ResourceClassKey = resourceClassKey;

                webConfig.Save(ConfigurationSaveMode.Modified);

                // Clears the cache so the next read goes back to the config instead of returning
                // the old key.
                _bResourceClassKeyValueCached = false;
            }
        }

        /// <summary>
        /// Opens Web.config writable, because OpenWebConfiguration is passed isReadOnly false. It
        /// hands back the configuration and the SettingsSection, creating the section if it is
        /// absent. It returns false after showing an error when the IWebApplication service or the
        /// configuration cannot be obtained. Callers must check the result before using either out
        /// value.
        /// </summary>
        private bool getSectionConfig(out System.Configuration.Configuration webConfig, out SettingsSection settingsSection)
        {
            webConfig = null;

            settingsSection = null;

            IUIService uiService = (IUIService)GetService(typeof(IUIService));

            IWebApplication webApplication = (IWebApplication)GetService(typeof(IWebApplication));

            if (webApplication == null)
            {
                uiService.ShowError("Could not retrieve the IWebApplication service");

                return false;
            }

            System.Configuration.Configuration web_config = webApplication.OpenWebConfiguration(false);

            if (web_config == null)
            {
                uiService.ShowError("Could not retrieve the Web.config structure");

                return false;
            }

            SettingsSection settings_section = null;

            try
            {
                // If the section is present but cannot be read or cast to SettingsSection, it
                // throws. The section is then removed and replaced below by a fresh default
                // SettingsSection.
                settings_section = (SettingsSection)web_config.Sections[WebHelper.ConfigSectionName];
            }
            catch (Exception)
            {
                web_config.Sections.Remove(WebHelper.ConfigSectionName);
            }

            if (settings_section == null)
            {
                settings_section = new SettingsSection();

                web_config.Sections.Add(WebHelper.ConfigSectionName, settings_section);
            }

            webConfig = web_config;

            settingsSection = settings_section;

            return true;
        }

        /// <summary>
        /// Opens Web.config read-only and returns the raw section, which is null when no section of
        /// that name exists. Failures to get the service, the configuration or the section become
        /// ApplicationException.
        /// </summary>
        private ConfigurationSection GetSmartDBFormsSection()
        {
            IWebApplication webApp = (IWebApplication)GetService(typeof(IWebApplication));

            if (webApp == null)
            {
                throw new ApplicationException("Could not retrieve the IWebApplication service.");
            }

            System.Configuration.Configuration cfg = webApp.OpenWebConfiguration(true);

            if (cfg == null)
            {
                throw new ApplicationException("Could not retrieve the Web.config structure");
            }

            ConfigurationSection configSection = null;

            try
            {
                configSection = cfg.Sections[WebHelper.ConfigSectionName];
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Could not retrieve the " + WebHelper.ConfigSectionName + " section.\n" + ex.Message, ex);
            }

            return configSection;
        }

        /// <summary>
        /// Tells the user the bar must stay and adds a new TemplatesControlCenter at the top of the
        /// document. The removal itself still goes ahead, so the new bar starts with default
        /// property values. Without IUIService nothing is restored.
        /// </summary>
        private void RestoreCommandBar()
        {
            IUIService uiService = (IUIService)this.GetService(typeof(IUIService));

            if (uiService == null)
            {
                return;
            }

            uiService.ShowMessage("The command bar should not be deleted");

            TemplatesControlCenter templatesControlCenter = new TemplatesControlCenter();

            this.RootDesigner.AddControlToDocument(templatesControlCenter, null, ControlLocation.First);
        }

        #endregion

        #region DesignerActionList class

        /// <summary>
        /// Smart-tag panel for the command bar. Its properties forward to the designer, and its
        /// methods add controls after the bar or call designer helpers.
        /// </summary>
        protected class TemplatesDesignerActionList : DesignerActionList
        {
            private TemplatesControlCenterDesigner _designer;

            #region constructor/s

            public TemplatesDesignerActionList(TemplatesControlCenterDesigner designer) : base(designer.Component)
            {
                if (designer == null)
                    throw new ArgumentNullException("designer");

                _designer = designer;
            }

            static TemplatesDesignerActionList() { }

            #endregion

            /// <summary>
            /// Opens the smart-tag panel automatically when the command bar is placed on the design
            /// surface.
            /// </summary>
            public override bool AutoShow
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Every item's member name must match a public property or method of this class
            /// exactly, because the panel calls members by name. For example,
            /// "OnCreateTemlateHolder" matches the method of that same spelling below.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items =
                    new DesignerActionItemCollection();

                //--------------------properties-------------

                // Add the item for the TemplateSelectorType property
                DesignerActionPropertyItem action1 =
                    new DesignerActionPropertyItem(
                        "TemplateSelectorType",
                        "Template Selector Type:", "Properties");
                action1.RelatedComponent = _designer.Component;
                items.Add(action1);

                // Add the item for the ResourceClassKey property
                DesignerActionPropertyItem action2 =
                    new DesignerActionPropertyItem(
                        "ResourceClassKey",
                        "Web.config resourceClassKey:", "Properties");
                items.Add(action2);

                //--------------------methods-----------------------

                DesignerActionMethodItem action3 = null;

                // The final true also lists the method as a designer verb, so it appears in the
                // control's right-click menu as well as the smart tag.
                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "OnCreateTemlateHolder",
                        "Create TemplateHolder",
                        true);

                items.Add(action3);

                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "OnCreateLayoutHolder",
                        "Create LayoutHolder",
                        true);

                items.Add(action3);

                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "OnCreateLabelHolder",
                        "Create LabelHolder",
                        true);

                items.Add(action3);

                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "OnCreateSmartCSSLink",
                        "Create SmartCSSLink",
                        true);

                items.Add(action3);

                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "OnCreateSmartJSLink",
                        "Create SmartJSLink",
                        true);

                items.Add(action3);

                // Here the fourth argument is a category, so Activate sits in its own group; About
                // is placed in the AboutBox group the same way.
                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "OnSetAsActiveTemplate",
                        "Activate",
                        "Activate",
                        true);

                items.Add(action3);

                action3 =
                    new DesignerActionMethodItem(
                        this,
                        "ShowAboutBox",
                        "About smartDBforms.NET",
                        "AboutBox",
                        true);

                items.Add(action3);

                return items;
            }

            #region public properties

            /// <summary>
            /// Uses the same converter as the shadowed grid property, so both the smart tag and the
            /// property grid pass through the designer setter.
            /// </summary>
            [DoNotObfuscate]
            [TypeConverter(typeof(NotSpecifiedConverter))]
            public string TemplateSelectorType
            {
                get
                {
                    return _designer.TemplateSelectorType;
                }
                set
                {
                    _designer.TemplateSelectorType = value;
                }
            }

            /// <summary>
            /// Reads the cached key from the config. A null value is ignored, so the key cannot be
            /// set to null here, while any other value, including an empty string, is written to
            /// Web.config when it differs.
            /// </summary>
            [DoNotObfuscate]
            [Editor(typeof(GlobalResourceSelectorEditor), typeof(UITypeEditor))]
            public string ResourceClassKey
            {
                get
                {
                    return _designer.GetResourceClassKey();
                }
                set
                {
                    if (value == null)
                    {
                        return;
                    }

                    _designer.SetResourceClassKey(value);
                }
            }
            #endregion

            #region public methods

            [DoNotObfuscate]
            public void OnCreateTemlateHolder()
            {
                AddControl(new TemplateHolder());
            }

            [DoNotObfuscate]
            public void OnCreateLayoutHolder()
            {
                AddControl(new LayoutHolder());
            }

            [DoNotObfuscate]
            public void OnCreateLabelHolder()
            {
                AddControl(new LabelHolder());
            }

            [DoNotObfuscate]
            public void OnCreateSmartCSSLink()
            {
                AddControl(new SmartCssLink());
            }

            [DoNotObfuscate]
            public void OnCreateSmartJSLink()
            {
                AddControl(new SmartJSLink());
            }

            [DoNotObfuscate]
            public void OnSetAsActiveTemplate()
            {
                // Writes this page's URL to Web.config as the templates location; see
                // SetAsActiveTemplatesCenter.
                _designer.SetAsActiveTemplatesCenter();
            }

            [DoNotObfuscate]
            public void ShowAboutBox()
            {
                AboutBoxHelper.ShowAboutBox(_designer.Component);
            }

            #endregion

            #region private methods

            /// <summary>
            /// Each new control is inserted into the page directly after this command bar, relative
            /// to the list's component.
            /// </summary>
            private void AddControl(Control control)
            {
                _designer.RootDesigner.AddControlToDocument(control, (Control)Component, ControlLocation.After);
            }
            #endregion
        }

        #endregion
    }
}
