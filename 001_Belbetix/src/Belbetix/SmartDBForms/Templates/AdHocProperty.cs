using System.ComponentModel;

namespace Belbetix.SmartDBForms.Templates
{
	/// <summary>
	/// A named value that a control hands to its template.
	/// </summary>
	public class AdHocProperty : NameItem
	{
		public AdHocProperty()
		{
		}

		[DefaultValue("")]
		public string Value
		{
			get
			{
				return ViewState["Value"] as string ?? string.Empty;
			}
			set
			{
				ViewState["Value"] = value;
			}
		}
	}
}
