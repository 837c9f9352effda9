using System;
using System.ComponentModel;
using System.Configuration;
using System.Web.Configuration;
using WebHelpers;


namespace Belbetix.SmartDBForms.Configuration
{
	/// <summary>
	/// Web access settings section (defines the settings under configuration/smartDBforms in web.config).
	/// </summary>
	public class SettingsSection : ConfigurationSection
	{
		/// <summary>
		/// This attribute name is shared by the static ConfigurationProperty and the
		/// [ConfigurationProperty] attribute, so renaming it changes what web.config must contain.
		/// </summary>
		private const string templatesStorage = "templatesLocation";
		/// <summary>
		/// Returned whenever the section, the property or its value is missing or empty; the stored
		/// property default stays an empty string.
		/// </summary>
		private const string templatesInLibDefault = "~/smartDBtemplates/TemplatesStorage.ascx";
		private const string resourceKey = "resourceClassKey";
		private const string errorMessageRegExFilter = "errorMessageRegExFilter";
		// Setting' properties
		internal static readonly ConfigurationProperty TemplatesLocationProperty;
		internal static readonly ConfigurationProperty ResourceClassKeyProperty;
        internal static readonly ConfigurationProperty ErrorMessageRegExFilterProperty;
		// Initialization of a collection of settings' properties
		private ConfigurationPropertyCollection properties;

		/// <summary>
		/// Constructor of the setting section.
		/// </summary>
		public SettingsSection()
		{
			// Properties overrides the base collection, so only the three properties added here
			// are recognized when the section is read.
			properties = new ConfigurationPropertyCollection();
			properties.Add(TemplatesLocationProperty);
			properties.Add(ResourceClassKeyProperty);
			properties.Add(ErrorMessageRegExFilterProperty);
			// Evaluate the SectionInformation's property Type (some runtime error occures without this)
			string name = this.GetType().FullName + ", " + this.GetType().Assembly.GetName().Name;
			// The type is set as "full type name, assembly simple name", with no version or public
			// key.
			this.SectionInformation.Type = name;
			this.SectionInformation.RequirePermission = false;
		}

		/// <summary>
		/// Runs before any instance constructor, so the properties added to the collection are
		/// never null.
		/// </summary>
		static SettingsSection()
		{
			// Initialize settings' properties
			TemplatesLocationProperty = new ConfigurationProperty(templatesStorage, typeof(string), string.Empty, ConfigurationPropertyOptions.None);
			ResourceClassKeyProperty = new ConfigurationProperty(resourceKey, typeof(string), string.Empty, ConfigurationPropertyOptions.None);
            ErrorMessageRegExFilterProperty = new ConfigurationProperty(errorMessageRegExFilter, typeof(string), string.Empty, ConfigurationPropertyOptions.None);
		}

		/// <summary>
		/// Defines the location of smart template's storage (the default is [applicationPath/smartDBtemplates/TemplatesStorage.ascx]).
		/// </summary>
		[ConfigurationProperty(templatesStorage, DefaultValue = "")]
        public string TemplatesLocation
		{
			get
			{
				return (string)this[TemplatesLocationProperty];
			}
			set
			{
				this[TemplatesLocationProperty] = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of class that stores the localized user interface strings (the default is empty string "").
		/// </summary>
        [ConfigurationProperty(resourceKey, DefaultValue = "")]
		public string ResourceClassKey
		{
			get
			{
				return this[ResourceClassKeyProperty] as string;  // value will be an empty string if the attribute doesn't exist
			}
			set
			{
				this[ResourceClassKeyProperty] = value;
			}
		}

		/// <summary>
		/// Defines the RegEx filter, which will be applied on the db exception SqlException.Message.
		/// </summary>
        [ConfigurationProperty(errorMessageRegExFilter, DefaultValue = "")]
        public string ErrorMessageRegExFilter
        {
            get
            {
                return this[ErrorMessageRegExFilterProperty] as string;  // value will be an empty string if the attribute doesn't exist
            }
            set
            {
                this[ErrorMessageRegExFilterProperty] = value;
            }
        }

		/// <summary>
		/// Protected override of properties collection (adds the default settings' storage).
		/// </summary>
		protected override ConfigurationPropertyCollection Properties
		{
			get
			{
				return properties;
			}
		}

		/// <summary>
		/// Gets the value of TemplatesLocation from given configuration section.
		/// </summary>
		internal static string GetTemplatesLocation(ConfigurationSection settings)
		{
			if (settings == null)
			{
				// The smart forms templates location hasn't been set in the configuration section
				return SettingsSection.templatesInLibDefault;
			}

			// Looked up by name through TypeDescriptor, so any ConfigurationSection exposing a
			// TemplatesLocation property is accepted, not only SettingsSection.
			PropertyDescriptor property = TypeDescriptor.GetProperties(settings)["TemplatesLocation"];
			if (property == null)
			{
				return SettingsSection.templatesInLibDefault;
			}

			string value = property.GetValue(settings) as string;
			// An attribute that is present but empty falls back to the default as well.
			if (string.IsNullOrEmpty(value))
			{
				return SettingsSection.templatesInLibDefault;
			}

			return value;
		}

		/// <summary>
		/// Gets the value of ResourceClassKey from given configuration section.
		/// </summary>
		internal static string GetResourceClassKey(ConfigurationSection settings)
		{
			// Unlike GetTemplatesLocation, there is no null check on settings, and no default is
			// applied; a missing property gives null and an empty value stays empty.
			PropertyDescriptor property = TypeDescriptor.GetProperties(settings)["ResourceClassKey"];
			if (property == null)
			{
				// The smart form server side resource key hasn't been found in the configuration file
				return null;
			}

			return property.GetValue(settings) as string;
		}

		/// <summary>
		/// Gets the location of custom templates loaded from configuration (web.config).
		/// </summary>
		internal static string GetTemplatesLocationFromWebConfig()
		{
			// The "as" cast yields null when the section is absent or is of another type, and both
			// cases lead to the default.
			SettingsSection smartDBforms = WebConfigurationManager.GetWebApplicationSection(WebHelper.ConfigSectionName) as SettingsSection;

			if (smartDBforms == null)
			{
				return SettingsSection.templatesInLibDefault;
			}

			string value = smartDBforms.TemplatesLocation;

			if (string.IsNullOrEmpty(value))
			{
				return SettingsSection.templatesInLibDefault;
			}

			return value;
		}
	}
}
