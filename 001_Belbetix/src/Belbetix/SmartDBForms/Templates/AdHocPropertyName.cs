/*
 * Declares an empty subclass of NameItem that adds no members of its own.
 */
namespace Belbetix.SmartDBForms.Templates
{
	public class AdHocPropertyName : NameItem
	{
		public AdHocPropertyName()
		{
		}
	}
}
