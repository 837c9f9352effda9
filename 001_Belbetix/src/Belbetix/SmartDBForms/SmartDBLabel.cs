/*
 * Shows only the label part of a field's template, not the full input interface that
 * SmartDBControl creates. At runtime it builds nothing when the template is null. In the designer
 * it draws a bordered caption naming the field, shown in red when DataItem is null.
 */
using System;
using System.ComponentModel;

using System.Web.UI;

using System.Web.UI.WebControls;
using System.Text;

using ControlTemplates;
using WebHelpers;

namespace Belbetix.SmartDBForms
{
    [Description("SmartDBLabel generates the label user interface for the database field specified by the Field property.")]
	[ToolboxData("<{0}:SmartDBLabel runat=server></{0}:SmartDBLabel>")]
	public class SmartDBLabel : BaseSmartDBControl
	{
        #region	Constructors
        public SmartDBLabel()
		{
		}
		
		static SmartDBLabel()
		{
		}
		#endregion

        #region UI Template creation methods
		internal override void CreateDesignTimeChildrenFromTemplate(IDataFieldTemplate template)
		{
			template.InstantiateLabelIn(this);
		}

		/// <summary>
		/// CheckExpiration runs before the null check, so it is called even when there is no
		/// template.
		/// </summary>
		internal override void CreateChildrenFromTemplate(IDataFieldTemplate template)
		{
			WebHelper.CheckExpiration();
			if (template == null) return;
			template.InstantiateLabelIn(this);
		}
        #endregion

        #region Design Time Impl
		/// <summary>
		/// Adds a custom designer child
		/// </summary>
		/// <param name="container"></param>
		internal override void AddDesignTimeLiteral(Control container, string strText)
		{
			// For an empty name the text becomes "Field not set". For "Price" it becomes "Label
			// for 'Price'"; when DataItem is null, the quoted name is first HTML-encoded and
			// wrapped in a red span.
			if (string.IsNullOrEmpty(strText))
			{
                strText = "Field not set";
			}
			else
			{
                
                strText = "'"+ strText + "'";
                if (DataItem==null)
                {
                    strText = System.Web.HttpUtility.HtmlEncode (strText);
                    strText= "<span style='color: red'>" + strText + "</span>";
                }

                strText = "Label for " + strText;
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder(
                    "<table  style='DISPLAY: inline;padding:0px;background-image:url(@BACKGROUNDURL); background-repeat: repeat-x;background-position-y: top;border: threedlightshadow 1px outset;' ><tr><td align=center style='padding: 1px 1px 1px 4px;font-size: 12px; font-family: Verdana;'>\r\n" +
					"					<img src='@ICONURL'  />@TEXT\r\n" +
					"						</td></tr></table>"
				);
		
			sb.Replace("@TEXT",strText);
            sb.Replace("@BACKGROUNDURL", WebHelper.GetResourceUrl ("DBControlBackground.gif",this, this.DesignMode));
            sb.Replace("@ICONURL", WebHelper.GetResourceUrl("Belbetix.SmartDBForms.SmartDBLabel.gif",this,this.DesignMode));
			
			Literal caption = new Literal ();
			caption.Text=sb.ToString();
			container.Controls.Add(caption);	
		}
		 #endregion
	}

}
