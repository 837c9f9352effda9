/*
 * Renders an ASP.NET date picker as a text input, a calendar icon or button, and a calendar table
 * that a client script fills in, then reads the typed or picked date back on postback. Settings
 * live either in ViewState or in plain fields and are read by RenderContents. RenderContents
 * writes the input, calls RendereCalendarType for the trigger cell, builds the calendar markup and
 * registers a per-picker script block that constructs Belbetix_DateControl with the start date,
 * format, culture names and flags. OnPreRender registers the shared script resource beforehand. On
 * postback LoadPostData passes the posted text to the Text setter, which parses it with FormatType
 * and the culture into SelectedDate and records whether parsing worked. Every element id, CSS
 * class and script variable is built from the UniqueID as cleaned by CleanControlIdForCss, so each
 * picker's markup, styles and script refer only to its own names.
 */
#region

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Web;
using System.Text.RegularExpressions;
using Belbetix.SmartDBForms;

#endregion

namespace Belbetix.CustomControls
{
    #region

    using System;
    using System.Drawing;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    #endregion

    /// <summary>
    /// Creates a datepicker
    /// </summary>
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal),
     AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal),
     DefaultProperty("Text"),
     Description("The best ASP.NET date picker."),
     ToolboxData("<{0}:DaintyDate runat=\"server\" />"),
     ToolboxItem(false), ValidationProperty("Text")]
    public class DaintyDate : WebControl, IPostBackDataHandler
    {
        #region FIELDS

        /// <summary>
        /// These plain fields, unlike the ViewState-backed properties, are not kept across
        /// postbacks, so a value set from code rather than from markup holds for the current
        /// request only.
        /// </summary>
        private bool abbreviateMonths;
        private Color backColor = Color.FromName("#FFFFFF");
        private bool displayWeekNumber;
        private Color normalDayColor = Color.FromName("#FFFFFF");
        private Color otherMonthDayFontColor = Color.FromName("#B3B3B3");
        private bool todayButton = true;
        private bool editBox = true;
        private FontInfo headerFont;
        /// <summary>
        /// Result of the latest SelectedDate assignment or Text parse; it is not in ViewState, so
        /// it starts false on every request.
        /// </summary>
        private bool bIsValid;
        /// <summary>
        /// True when the last Text value could not be parsed; passed to the client script as the
        /// eighth constructor argument.
        /// </summary>
        private bool getDateFromString;
        private int size;
        private string buttonImageURI = string.Empty;
        private string cssClass = string.Empty;
        /// <summary>
        /// Null makes FormatType fall back to the culture's short date pattern; any other value,
        /// including an empty string, is used as given.
        /// </summary>
        private string formatString;
        /// <summary>
        /// Drives parsing, the default format, and the month and day names sent to the script.
        /// </summary>
        private CultureInfo cultureInfo;
        #endregion

        #region CONSTRUCTORS AND DESTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        public DaintyDate()
        {
            // initialise fields
            this.cultureInfo = CultureInfo.CurrentCulture;
            this.formatString = null;
            this.headerFont = this.Font;
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets or sets the selected date
        /// </summary>
        [Bindable(true), Category("Behavior"), DefaultValue(""), 
        Description("The default selected date")]
        public DateTime? SelectedDate
        {
            get
            {
                // The entry is either absent or holds the stored date; an absent entry reads as no
                // date.
                object o = ViewState["SelectedDate"];
                if (o != null) return (DateTime?)ViewState["SelectedDate"];
                return null;
            }

            set
            {
                // Any assignment, including null, marks the control valid, so the outcome of the
                // Text setter's parse is what finally decides ValidDateSelected.
                this.bIsValid = true;
                ViewState["SelectedDate"] = value;
            }
        }

        /// <summary>
        /// Text value
        /// </summary>
        [Bindable(true), Category("Behavior"), DefaultValue(""), Description("The text in the textbox")]
        public string Text
        {
            get
            {
                if (ViewState["txtValue"] == null)
                    return string.Empty;

                return (string)ViewState["txtValue"];
            }

            set
            {
                
                // The raw text is stored even when it cannot be parsed, so the input re-renders
                // exactly what was posted.
                ViewState["txtValue"] = value;

                
                // When the control is read-only or disabled the text is stored but not parsed,
                // leaving SelectedDate and both flags as they were.
                if(!this.ReadOnly && this.Enabled)
                    try
                    {
                        if(!string.IsNullOrEmpty(value))
                        {
                            // Tries the exact FormatType pattern first, then any form
                            // DateTime.Parse accepts for the culture; only when both throw
                            // FormatException does the outer catch mark the value invalid. For
                            // example, with FormatType dd.MM.yyyy, text in that pattern parses
                            // exactly, text in the culture's general form falls through to Parse,
                            // and plain letters reach the outer catch.
                            try
                            {
                                //Normal DateTime Format
                                this.SelectedDate = DateTime.ParseExact(value, this.FormatType, this.cultureInfo);
                            }
                            catch(FormatException)
                            {
                                //Standard DateTime format
                                this.SelectedDate = DateTime.Parse(value, this.cultureInfo);   
                            }
                        }
                        else
                            this.SelectedDate = null;

                        // Reached only after a successful parse or an empty value; empty text
                        // clears SelectedDate and still counts as valid.
                        this.getDateFromString = false;
                        this.bIsValid = true;
                    }
                    catch (FormatException)
                    {
                        this.getDateFromString = true;
                        this.bIsValid = false;
                    }
            }
        }

        /// <summary>
        /// Whether the date is valid
        /// </summary>
        [Bindable(false), Category("Behavior"), DefaultValue("")]
        public bool ValidDateSelected
        {
            // False until SelectedDate is assigned or Text is parsed in the current request.
            get { return this.bIsValid; }
        }

        /// <summary>
        /// The font in the header
        /// </summary>
        [Bindable(true), Category("Appearance"), Description("The font of the header")]
        public FontInfo HeaderFont
        {
            get
            {
                return this.headerFont;
            }
            set
            {
                this.headerFont = value;
            }
        }

        /// <summary>
        /// The background color of the header
        /// </summary>
        [DefaultValue(typeof(Color), "#B3B3B3"), Bindable(true), Category("Appearance"), TypeConverter(typeof(WebColorConverter)), Description("The Background color of the header")]
        public virtual Color HeaderBackColor
        {
            get
            {
                object o = this.ViewState["HeaderBackColor"];
                // 179,179,179 is the same grey as the #B3B3B3 default declared in the attribute.
                return o != null ? (Color)o : Color.FromArgb(179, 179, 179);
            }
            set
            {
                this.ViewState["HeaderBackColor"] = value;
            }
        }

        /// <summary>
        /// The background color of the calendar
        /// </summary>
        [Bindable(true), Category("Appearance"), Description("The Background color of the calendar")]
        public override Color BackColor
        {
            // Overrides WebControl's BackColor with a field, so assignments do not go through the
            // base property; the value is used by BuildCalendarTableStyle and BuildStyleSheet.
            get { return this.backColor; }
            set { this.backColor = value; }
        }

        /// <summary>
        /// Border color of a normal day (no color/style is shown is not set)
        /// </summary>
        [DefaultValue(typeof(Color), "#FFFFFF"), Bindable(true), Category("Appearance"), TypeConverter(typeof(WebColorConverter)), Description("The border color of an normal day")]
        public Color NormalDayColor
        {
            get { return this.normalDayColor; }
            set { this.normalDayColor = value; }
        }

        /// <summary>
        /// Color of a day from the month before or from the next month
        /// </summary>
        [DefaultValue(typeof(Color), "#B3B3B3"), Bindable(true), Category("Appearance"), TypeConverter(typeof(WebColorConverter)), Description("The Font Color for last month and next months day")]
        public Color OtherMonthDayFontColor
        {
            get { return this.otherMonthDayFontColor; }
            set { this.otherMonthDayFontColor = value; }
        }

        /// <summary>
        /// Display the today button
        /// </summary>
        [DefaultValue(true), Bindable(true), Category("Behavior"), Description("Display the today button")]
        public bool DisplayTodayButton
        {
            get { return this.todayButton; }
            set { this.todayButton = value; }
        }

        /// <summary>
        /// Display the none date button
        /// </summary>
        [DefaultValue(false), Bindable(true), Category("Behavior"), Description("Display the Date None button")]
        public bool DisplayNoneButton
        {
            get
            {
                object o = this.ViewState["DisplayNoneButton"];
                // The is check reads a missing or null entry as false.
                return o is bool && (bool)o;
            }

            set
            {
                // False is stored as null rather than as a boxed false; the getter treats both the
                // same way.
                if (value == false)
                    this.ViewState["DisplayNoneButton"] = null;
                else
                    this.ViewState["DisplayNoneButton"] = value;
            }
        }

        /// <summary>
        /// Display the week number
        /// </summary>
        [DefaultValue(false), Bindable(true), Category("Behavior"), Description("Display the week number to the left of the calendar")]
        public bool DisplayWeekNumber
        {
            get { return this.displayWeekNumber; }
            set { this.displayWeekNumber = value; }
        }

        /// <summary>
        /// Type of the Calendar
        /// </summary>
        [DefaultValue(CalendarType.TextBoxAndImage), Bindable(true), Category("Behavior"), Description("The calendar type to display")]
        public CalendarType CalendarType
        {
            get
            {
                object o = this.ViewState["CalendarType"];
                // With no stored value the control renders as a text box plus image.
                return o != null ? (CalendarType)o : CalendarType.TextBoxAndImage;
            }
            set
            {
                this.ViewState["CalendarType"] = value;
            }
        }

        /// <summary>
        /// The text to display for the button next to the date picker
        /// </summary>
        [Bindable(true), Category("Appearance"), DefaultValue("Select"), Description("The text to display on the button"), Localizable(true)]
        public string ButtonText
        {
            get
            {
                object o = this.ViewState["ButtonText"];
                // Without an explicit value the text is fetched from SdbfTranslations each time it
                // is read; the Today and None texts below follow the same pattern.
                return o != null ? (string)o : SdbfTranslations.CalendarButtonText();
            }
            set
            {
                this.ViewState["ButtonText"] = value;
            }
        }

        /// <summary>
        /// The text to display on the today button (see displayTodayButton)
        /// </summary>
        [Bindable(true), Category("Appearance"), DefaultValue("Today"), Description("The text to display on the Today button"), Localizable(true)]
        public string TodayButtonText
        {
            get
            {
                object o = this.ViewState["TodayButtonText"];
                return o != null ? (string)o : SdbfTranslations.CalendarTodayText();
            }
            set
            {
                this.ViewState["TodayButtonText"] = value;
            }
        }

        /// <summary>
        /// The text to display on the none button
        /// </summary>
        [Bindable(true), Category("Appearance"), DefaultValue("None"), Description("The text to display on the None button"), Localizable(true)]
        public string NoneButtonText
        {
            get
            {
                object o = this.ViewState["NoneButtonText"];
                return o != null ? (string)o : SdbfTranslations.CalendarNoneText();
            }
            set
            {
                this.ViewState["NoneButtonText"] = value;
            }
        }

        /// <summary>
        /// Size of the TextBox (in chars)
        /// </summary>
        [Bindable(true), Category("Appearance"), DefaultValue(0), Description("Size of the TextBox in chars")]
        public int TextBoxSize
        {
            // Zero or less leaves the size attribute off the rendered input.
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// CSS class of the TextBox
        /// </summary>
        [Bindable(true), Category("Appearance"), Description("Css class of the TextBox")]
        public string TextBoxCss
        {
            // An empty string leaves the class attribute off the input.
            get { return cssClass; }
            set { cssClass = value; }
        }
      
        /// <summary>
        /// Allow the user to type their own date value into the text box
        /// </summary>
        [DefaultValue(true), Bindable(true), Category("Behavior"),
        Description("Enable the user to enter their own values")]
        public bool EnableTextBox
        {
            // When false the input renders readonly so the user cannot type into it; the Text
            // setter still parses whatever value is posted.
            get { return editBox; }
            set { editBox = value; }
        }

        /// <summary>
        /// Abbreviate the calendar months to the first three letters
        /// </summary>
        [DefaultValue(false), Bindable(true), Category("Appearance"), Description("Abbreviate the calendar months to the first three letters")]
        public bool AbbreviateMonths
        {
            // Chooses between the culture's AbbreviatedMonthNames and MonthNames in GetMonths.
            get { return abbreviateMonths; }
            set { abbreviateMonths = value; }
        }

        /// <summary>
        /// The location of a custom image to be used instead of of the built in image for the button.  Empty/Blank uses the built in image
        /// </summary>
        [Bindable(true), Category("Appearance"), Description("The image file location of the button. Leave blank if the default image is to be used")]
        public string ButtonImageURI
        {
            // Empty selects the embedded CalendarIcon.gif resource in RendereCalendarType; any
            // other value is used as the image source verbatim.
            get { return buttonImageURI; }
            set { buttonImageURI = value; }
        }

        /// <summary>
        /// The culture of the control when generating strings to return
        /// </summary>
        [Bindable(true), Category("Behavior"), Description("Culture")]
        public string CultureName
        {
            get { return this.cultureInfo.Name; }
            // GetCultureInfo throws for a culture name it does not know. The new culture affects
            // later parses and renders, but Text that was already set is not reparsed.
            set { this.cultureInfo = CultureInfo.GetCultureInfo(value); }
        }

        /// <summary>
        /// The date format of the generated/returned dates (defaults to the culture)
        /// </summary>
        [Bindable(true), Category("Behavior"), DefaultValue(""), Description("The date format of the control")]
        public string FormatType
        {
            get
            {
                // For example, with no format set and a culture whose short pattern is dd/MM/yyyy,
                // both parsing and the client script use dd/MM/yyyy.
                return (this.formatString == null) ? 
                    this.cultureInfo.DateTimeFormat.ShortDatePattern : 
                    this.formatString;
            }
            set
            {
                this.formatString = value;
            }
        }

        /// <summary>
        /// Control is read only
        /// </summary>
        [DefaultValue(false), Bindable(true), Category("Behavior"), Themeable(false)]
        public virtual bool ReadOnly
        {
            get
            {
                object o = this.ViewState["ReadOnly"];
                // A missing entry means not read-only.
                return o != null && (bool)o;
            }
            set
            {
                this.ViewState["ReadOnly"] = value;
            }
        }

        /// <summary>
        /// First day of the week to display
        /// </summary>
        [DefaultValue(FirstDayOfWeek.Default), Category("Behavior")]
        public FirstDayOfWeek FirstDayOfWeek
        {
            get
            {
                object o = this.ViewState["FirstDayOfWeek"];
                if (o != null)
                    return (FirstDayOfWeek)o;
                return FirstDayOfWeek.Default;
            }
            set
            {
                // The web-controls FirstDayOfWeek enum runs Sunday through Saturday and then
                // Default, so this check accepts those eight values and rejects any other cast
                // integer.
                if (value < FirstDayOfWeek.Sunday || value > FirstDayOfWeek.Default)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.ViewState["FirstDayOfWeek"] = value;
            }
        }
        #endregion

        #region METHODS

        private int normalisedFirstDayOfWeek()
        {
            // Default is replaced by the culture's System.DayOfWeek, whose numbering also starts
            // at Sunday as 0, so the script always gets a value from 0 to 6; a culture that starts
            // the week on Monday yields 1.
            return (this.FirstDayOfWeek == FirstDayOfWeek.Default) ? 
                (int)this.cultureInfo.DateTimeFormat.FirstDayOfWeek : (int)this.FirstDayOfWeek;
        }

        /// <summary>
        /// During OnInit()
        /// </summary>
        /// <param name="e">Event</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// Generates the stylesheet rule
        /// </summary>
        /// <returns></returns>
        protected virtual string BuildStyleSheet()
        {
            // The cleaned id prefixes every class name, so each picker's rules apply only to its
            // own elements; a UniqueID of ctl00$Date1 gives classes such as ctl00xDate1day.
            var uniqueId = CleanControlIdForCss();
            var outStr = "<style>";
            // Doubled braces are literal CSS braces for string.Format. {1} is the header
            // background, and {2} and {3} fill the dim class's background and text colour from
            // BackColor and the other-month font colour field.
            outStr += string.Format(
                "\n.{0}HeaderStyle{{text-align:center;background-color:{1};height:18px;}}\r\n                    ." +
                "{0}day{{text-align:center;font-size:11px;width:15px;}}\r\n                    ." +
                "{0}dim{{background-color:{2};text-align:center;font-size:11px;color:{3};width:15px;}}\r\n                    ." +
                "{0}dayMn{{text-align:center;font-size:11px;width:15px;border-bottom: solid #B3B3B3 1px;}}\r\n                    ." +
                "{0}header{{text-align:center;font-size:12px;font-family:Arial;}}\r\n                    ." +
                "{0}selectedDayCell{{border-style:dotted;border-width:1px;border-color:#B35412;background-color:#F3E18D;cursor:pointer;}}\r\n                    ." +
                "{0}normalDayCell{{border-style:solid;border-width:1px;border-color:#FFFFFF;background-color:#FFFFFF;cursor:pointer;width:15px;height:15px;}}\r\n" +
                ".{0}weekNumber{{background-color:#9FBEF4;}}                    \r\n                    ." +
                "{0}mOverHighlight{{background-color:white;color:black;}}\r\n                    ." +
                "{0}mOverHighlightHover{{background-color:#316AC5;color:white;cursor:pointer;}}\r\n                    ." +
                "{0}dropMenu{{border-color:#8A99BA;z-index:99999;border-style:solid;border-width:1px;font-family:Arial;font-size:10px;background-color:White;visibility:hidden;position:absolute;}}\r\n                    ",
                uniqueId, ColorTranslator.ToHtml(this.HeaderBackColor), ColorTranslator.ToHtml(this.BackColor), ColorTranslator.ToHtml(this.otherMonthDayFontColor));
            outStr += "\n</style>";
            return outStr;
        }

        /// <summary>
        /// Calendar's style markup.
        /// </summary>
        protected virtual string BuildCalendarTableStyle()
        {
             string style = @"width:150px;height:140px;font-family:Arial;background-color:" + ColorTranslator.ToHtml(this.BackColor)
                           + ";border-width:1px;border-style:solid;border-color:#8A99BA;";
             // Only JustCalendar shows the table inline; every other type starts it hidden and
             // absolutely positioned above the page, and the trigger's toggleCalendarShow call
             // reveals it.
             style += (CalendarType == CalendarType.JustCalendar) ? "" : "visibility:hidden;position:absolute;z-index:99998;";
             return style;
        }


        /// <summary>
        /// Generate the output
        /// </summary>
        /// <param name="writer">Html output</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {

            #region VARIABLES

            // URLs of the navigation arrows embedded as web resources of this assembly; left and
            // right go into the header images, and up and down are passed to the script.
            string arLeft = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Belbetix.CustomControls.Arrback.gif");
            string arRight = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Belbetix.CustomControls.ArrForward.gif");
            string arUp = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Belbetix.CustomControls.ArrUp.gif");
            string arDown = this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Belbetix.CustomControls.ArrDown.gif");
            // Accumulates the calendar markup, which is written out only after the script block
            // has been registered.
            var strIframe = "";
            // Becomes false only for JustCalendar and is then passed to the script.
            var calendarVisibility = true;
            string calendarTextboxStyle = string.Empty;
            #endregion

            #region GENERATE_HTML

            // Outer table: the first row holds the input cell and the trigger cell, and the second
            // row, opened later, holds the calendar.
            writer.Write(@"<table border='0' cellpadding='1' cellspacing='0' ><tr><td valign='middle'>");
            //In development don't display the input or button
            if (this.DesignMode && this.CalendarType == CalendarType.JustCalendar)
            {
                // In the designer a JustCalendar picker gets a visible border on the control
                // itself instead of an input.
                this.BorderStyle = BorderStyle.Solid;
                this.BorderWidth = Unit.Pixel(1);
                this.BorderColor = Color.Black;
            }
            else
            {

                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                // Named with UniqueID so the posted value comes back under the key that
                // LoadPostData reads.
                writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);


                if (this.TextBoxSize > 0)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Size, this.TextBoxSize.ToString(CultureInfo.InvariantCulture));
                }

                // JustCalendar, JustImage and JustButton still render the input, hidden and
                // zero-width, so a value is still posted; only the text-box types let a click on
                // the input toggle the calendar.
                if (CalendarType == CalendarType.JustCalendar)
                {
                    calendarTextboxStyle += "visibility:hidden;display:none;width:0px;";
                    calendarVisibility = false;
                }
                else if (CalendarType == CalendarType.JustImage || CalendarType == CalendarType.JustButton)
                {
                    calendarTextboxStyle += "visibility:hidden;display:none;width:0px;";
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Onclick, this.CleanControlIdForCss() + "Class.toggleCalendarShow();");
                }

                // Prefixing the cleaned id with txt gives an element id tied to this picker's
                // name.
                writer.AddAttribute(HtmlTextWriterAttribute.Id, "txt" + this.CleanControlIdForCss());
                if (Text != null)
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, this.Text);
                if (cssClass != string.Empty)
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, cssClass);

                writer.AddAttribute(HtmlTextWriterAttribute.Style, calendarTextboxStyle);

                // Browsers do not submit disabled inputs, so no post value arrives for a disabled
                // picker.
                if (!this.Enabled) { writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled"); }
                //Set to readonly in readonly and if editBox is false 
                if (this.ReadOnly || this.editBox == false) { writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly"); }

                // The AddAttribute calls queue attributes that RenderBeginTag attaches to this
                // input, so all of them must come before it.
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();//ends input
            }
            //Display icon/img
            writer.Write(this.RendereCalendarType());		//Row width the calendar extends over.  Otherwise it's small and doesn't look that great.
            // The calendar cell spans both columns of the outer table.
            writer.Write("<tr><td colspan='2'>");

            //--CALENDAR and (JUST)HTML
            if (!this.DesignMode || this.CalendarType == CalendarType.JustCalendar)
            {
                //Build the calendar's html and the main table surrounding it.
                strIframe += @"<table  style='" + this.BuildCalendarTableStyle() + @"' class1='" + this.CleanControlIdForCss() + @"mainTable' id='calendar" + this.CleanControlIdForCss() +
                @"' border='0' cellpadding='0' cellspacing='0' onclick='" + this.CleanControlIdForCss() + "Class.keepCalendarOpen();'>\r\n" +
                "                <tr><td align='center' valign='top'><table border='0' cellpadding='1' cellspacing='0' >\r\n" +
                "                <tr class='" + this.CleanControlIdForCss() + "HeaderStyle'><td style='text-align:right;width:12px;'>\r\n" +
                "                <img src='" + arLeft + @"' style='cursor:pointer;' onClick='" + this.CleanControlIdForCss() + "Class.monthBack();' />\r\n" +
                "                </td><td style='width:126px;'><div id='divHeader" + this.CleanControlIdForCss() + "'>" +
                ((this.DesignMode) ? this.cultureInfo.DateTimeFormat.MonthNames[DateTime.Now.Month - 1] : string.Empty) // render the current month on design mote.
                + "</div></td>\r\n" +
                "                <td style='text-align:left;width:12px;'><img  src='" + arRight + @"' style='cursor:pointer;' onmousedown='" + this.CleanControlIdForCss() + "Class.monthForward();'/>\r\n" +
                "                </td></tr><tr><td colspan='3' align='center'><div id='divDays" + this.CleanControlIdForCss() + "' style='font-size:small'></div>"; //This div tag is necc for the JS to work

                //--Buttons - Don't show either buttons when the control is read only (doesn't make sense to too) OR if the control is disabled
                if (!ReadOnly && this.Enabled)
                {
                    //Only display 1 border for the buttons
                    if (this.DisplayTodayButton || this.DisplayNoneButton)
                    {
                        // The border div is opened and closed under the same condition, so the
                        // markup stays balanced whichever buttons are shown.
                        strIframe += @"<div style='border-top:1px solid #8A99BA;margin:2px;padding-top:2px'>";
                    }

                    // Each button calls the matching method on this picker's script object.
                    strIframe += (!this.DisplayTodayButton ? "" : "<input style='font-size:x-small;' type='button' value='" + this.TodayButtonText + "' onclick=\"" + this.CleanControlIdForCss() + "Class.setTodayDate();\" />&nbsp;") +
                    (!this.DisplayNoneButton ? "" : "<input style='font-size:x-small;' type='button' value='" + this.NoneButtonText + "' onclick=\"" + this.CleanControlIdForCss() + "Class.setNoneDate(); \" />");

                    if (this.DisplayTodayButton || this.DisplayNoneButton)
                    {
                        strIframe += "</div>";
                    }
                }
                // Closes the inner days table, its cell, and the outer calendar table.
                strIframe += "</td></tr></table></td></tr></table>";
                //--Month/Year combo boxes.
                strIframe += "<div onclick='" + this.CleanControlIdForCss() + "Class.keepCalendarOpen();' class='" + this.CleanControlIdForCss() + "dropMenu' id='divMonths" + this.CleanControlIdForCss() + "' style='width:70px;'></div>";
                // The month and year drop-downs start empty and hidden through the dropMenu class;
                // clicks on them call keepCalendarOpen, just like clicks on the calendar.
                strIframe += "<div onclick='" + this.CleanControlIdForCss() + "Class.keepCalendarOpen();' class='" + this.CleanControlIdForCss() + "dropMenu' id='divYears" + this.CleanControlIdForCss() + "' style='width:52px;'></div>";

                // With no selected date the script starts on the current month at day 1 and is
                // told the date is empty; otherwise it starts on the selected date.
                bool isDateEmpty = this.SelectedDate == null;
                DateTime dt = DateTime.Now;
                int intYear = (this.SelectedDate == null) ? dt.Year : this.SelectedDate.Value.Year;
                int intMonth = (this.SelectedDate == null) ? dt.Month : this.SelectedDate.Value.Month;
                int intDay = (this.SelectedDate == null) ? 1 : this.SelectedDate.Value.Day;

                // Keyed by the cleaned id, one block per picker. Positional arguments: days div,
                // header div, id prefix, week-number flag, year, month, day, parse-failure flag,
                // format with single quotes removed so it fits the quoted literal, visibility
                // flag, up and down arrow URLs, empty flag, first day 0 to 6, a flag true when
                // read-only or disabled, then month names, abbreviated day names and full day
                // names. renderDays then draws the days, and booleans are lowercased into
                // JavaScript literals.
                ClientScriptHelper.Instance.RegisterClientScriptBlock(this, this.GetType(),
                this.CleanControlIdForCss(),
                "\r\n\t\t\t\tvar " + this.CleanControlIdForCss() + "Class = new Belbetix_DateControl(document.getElementById('divDays" + this.CleanControlIdForCss() + "'),document.getElementById('divHeader" + this.CleanControlIdForCss() + "'),'" + this.CleanControlIdForCss() + "'," +
                this.DisplayWeekNumber.ToString(CultureInfo.InvariantCulture).ToLower() +
                "," + intYear + "," + intMonth + "," + intDay + "," + this.getDateFromString.ToString().ToLower(CultureInfo.InvariantCulture) + ",'" + this.FormatType.Replace("'", "") +
                "'," + calendarVisibility.ToString(CultureInfo.InvariantCulture).ToLower() + ",'" + arUp + "','" + arDown + "'," + isDateEmpty.ToString(CultureInfo.InvariantCulture).ToLower() + "," +
                this.normalisedFirstDayOfWeek().ToString(CultureInfo.InvariantCulture) + "," +
                ((this.ReadOnly || !this.Enabled) ? "true" : "false") +
                ",new Array(" + GetMonths() + "),new Array(" + GetDaysOfTheWeek(true) + "),new Array(" + GetDaysOfTheWeek(false) + "));" +
                "\r\n                " + this.CleanControlIdForCss() + "Class.renderDays();\r\n",
                true);
                // The calendar markup, holding the divs that the block looks up by id, goes into
                // the spanning cell.
                writer.Write(strIframe);
            }
            // Closes the calendar row even when the calendar is skipped in design mode.
            writer.Write(@"</td></tr>");
            writer.Write("</table>\n");

            #region WRITE CSS

            // The style block follows the table and is emitted once for each picker.
            writer.Write(BuildStyleSheet());
            #endregion

            #endregion
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The shared script library is registered in PreRender, before rendering, so it is in
            // place before the per-control block that calls Belbetix_DateControl.
            ClientScriptHelper.Instance.RegisterClientScriptResource(this, this.GetType(), "Belbetix.CustomControls.lib.js");
            base.OnPreRender(e);
        }

        /// <summary>
        /// Which icon or button to draw
        /// </summary>
        /// <returns>Html for the necc. button/icon</returns>
        protected string RendereCalendarType()
        {
            //Icon/Image Row
            string uniqueId = CleanControlIdForCss();
            // Closes the input cell opened by RenderContents and opens the trigger cell; for
            // JustCalendar this cell stays empty.
            var outStr = "</td>\n<td valign='middle'>";
            string calImage = (this.buttonImageURI == string.Empty) ? this.Page.ClientScript.GetWebResourceUrl(this.GetType(), "Belbetix.CustomControls.CalendarIcon.gif") : this.buttonImageURI;

            //DEFAULT, JustImag
            if (this.CalendarType == CalendarType.TextBoxAndImage || this.CalendarType == CalendarType.JustImage)
            {
                // Returning false means a click only toggles the calendar instead of following the
                // # href.
                outStr += "\n<a onClick='" + uniqueId + "Class.toggleCalendarShow();return false;' border=0 style='position:relative' href='#' title='" + this.ButtonText + "' alt='" + this.ButtonText + "'><img width=24 height=24  src='" + calImage +
                        "' style='border-width: 0px;' title='" + this.ButtonText + "'  alt='" + this.ButtonText + "'  /></a>\n";	//size, XHTML compliance and users like it
            }

            //TextBoxAndButton
            else if (this.CalendarType == CalendarType.TextBoxAndButton || this.CalendarType == CalendarType.JustButton)
            {
                // Both button types render the same plain button labelled with ButtonText.
                outStr += "<input type='button' value='" + this.ButtonText + "' onClick='" + uniqueId + "Class.toggleCalendarShow()' />";
            }

            // Closes the first row of the outer table, which RenderContents follows with the
            // calendar row.
            outStr += "</td></tr>";
            return outStr;
        }


        /// <summary>
        /// Returns the month names to help construct the calendar
        /// </summary>
        /// <returns>Sting of months housed in an array IN JAVASCRIPT</returns>
        protected virtual string GetMonths()
        {//Acts like a global var with commas so I thought it best it made a method
            var jsColl = string.Empty;
            var sMonth = string.Empty;
            // The culture's month-name arrays hold thirteen entries, the last one empty for
            // twelve-month calendars, so the loop stops at twelve.
            for (var i = 0; i < 12; i++)
            {
                if (this.abbreviateMonths)
                    sMonth = this.cultureInfo.DateTimeFormat.AbbreviatedMonthNames[i];	//First 3 chars of the months names
                else
                    sMonth = this.cultureInfo.DateTimeFormat.MonthNames[i];			//Use the full month name
                // Each name is wrapped in double quotes and the names are joined with commas but
                // no trailing one, forming the body of a JavaScript new Array(...) call; an
                // English culture gives "January",...,"December".
                jsColl += "\"" + sMonth + "\"";
                if (i != 11) { jsColl += ","; }
            }
            return jsColl;
        }

        /// <summary>
        /// Generates a list of the days in the week as a string
        /// </summary>
        /// <returns>String of days of the week in JAVASCRIPT</returns>
        protected virtual string GetDaysOfTheWeek(bool abbreviated)
        {//Acts like a global var with commas so I thought it best it made a method
            string jsColl = string.Empty;
            // Day-name arrays always start at Sunday whatever FirstDayOfWeek says; the first day
            // is sent to the script separately.
            for (int i = 0; i < 7; i++)
            {
                if (abbreviated == true)
                    jsColl += "\"" + this.cultureInfo.DateTimeFormat.AbbreviatedDayNames[i] + "\"";
                else
                    jsColl += "\"" + this.cultureInfo.DateTimeFormat.DayNames[i] + "\"";
                // Same joining as GetMonths: seven quoted names with no trailing comma.
                if (i != 6) { jsColl += ","; }
            }
            return jsColl;
        }
        #endregion

        #region CUSTOM DELEGATES AND VARIABLES

        //Used to communicate with the client side.  It was the best way I could think of to receive input and also keep it server side.

        /// <summary>
        /// Receive the data from within the textbox
        /// </summary>
        /// <param name="PostDataKey">Page.Form key</param>
        /// <param name="postCollection">post collection</param>
        /// <returns>Boolean</returns>
        public virtual bool LoadPostData(string PostDataKey, NameValueCollection postCollection)
        {
            // Null when the key was not posted; when parsing runs, the Text setter then clears
            // SelectedDate just as it does for an empty value.
            string earlyVal = postCollection[PostDataKey];
            this.Text = earlyVal;
            // Returning false means the page never calls RaisePostDataChangedEvent, so no change
            // event is raised.
            return false;
        }

        /// <summary>
        /// Not used.
        /// </summary>
        public virtual void RaisePostDataChangedEvent()
        {
        }

        private string CleanControlIdForCss()
        {
            // Every character outside ASCII letters and digits becomes x; for example,
            // ctl00$Main$Date1 becomes ctl00xMainxDate1, which is used as a CSS class prefix, an
            // element id suffix and a script variable prefix.
            return Regex.Replace(this.UniqueID, "[^a-zA-Z0-9]", "x");
        }

        #endregion
    }
}
