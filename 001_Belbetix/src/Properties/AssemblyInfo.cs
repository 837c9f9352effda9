using System.Reflection;
using System.Runtime.CompilerServices;
using System.Web.UI;

[assembly: AssemblyTitle("Belbetix")]
[assembly: AssemblyProduct("Belbetix")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Belbetix.Tests")]

[assembly: WebResource("Belbetix.CustomControls.lib.js", "text/javascript")]
[assembly: WebResource("Belbetix.CustomControls.CalendarIcon.gif", "image/gif")]
[assembly: WebResource("Belbetix.CustomControls.Arrback.gif", "image/gif")]
[assembly: WebResource("Belbetix.CustomControls.ArrForward.gif", "image/gif")]
[assembly: WebResource("Belbetix.CustomControls.ArrUp.gif", "image/gif")]
[assembly: WebResource("Belbetix.CustomControls.ArrDown.gif", "image/gif")]

// Design-time art, served through WebHelper.GetResourceUrl.
[assembly: WebResource("DBControlBackground.gif", "image/gif")]
[assembly: WebResource("HeaderBackground.gif", "image/gif")]
[assembly: WebResource("BigHeaderBackground.gif", "image/gif")]
[assembly: WebResource("Belbetix.SmartDBForms.SmartDBControl.gif", "image/gif")]
[assembly: WebResource("Belbetix.SmartDBForms.SmartDBLabel.gif", "image/gif")]
[assembly: WebResource("Belbetix.SmartDBForms.SmartDBLinkedLabel.gif", "image/gif")]
[assembly: WebResource("Belbetix.SmartDBForms.Templates.TemplateHolder.gif", "image/gif")]
