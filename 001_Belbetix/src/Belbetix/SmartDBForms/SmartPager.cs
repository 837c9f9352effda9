/*
 * Renders navigation for a SmartDBView that is paged one row at a time, so its RowsCount is the
 * page count and its RowIndex the current page. After page init the control finds the view through
 * ControlIDToPage and listens to its DataBound event. On each such event it rebuilds a
 * PagerDataItem from the view and decides whether to hide itself. Child controls come from
 * PagerTemplate or from a built-in numeric or drop-down template. Button commands, data-control
 * item commands and list selections inside them all reach HandlePagerCommand, which computes a new
 * row index, raises PageChanging and, unless that is cancelled, sets the view's RowIndex. The
 * hidden flag, current index, page count and target ID persist across postbacks in control state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Collections;
using Belbetix.SmartDBForms.Templates;

namespace Belbetix.SmartDBForms
{
	#region $RdId$ SmartPager.PagerDataItem
	[DefaultEvent("PageChanging")]
	[Designer(typeof(SmartPagerDesigner))]
	[ToolboxData("<{0}:SmartPager runat=server></{0}:SmartPager>")]
	[Description("SmartPager is a pager control. The ControlIDToPage property specifies which control to page")]
	public class SmartPager : WebControl, INamingContainer
	{
		#region $RdId$ PagerDataItem class
		/// <summary>
		/// This class provides information about the SmartPager
		/// </summary>
		public class PagerDataItem
		{
			#region $RdId$ PageNumber class
			/// <summary>
			/// This class describes a page number
			/// </summary>
			public class PageNumber
			{
				#region $RdId$ Private data
				private int number;
				private bool isSelected;
				#endregion $end$

				#region $RdId$ Construction
				/// <summary>
				/// isSelected marks the page whose number equals the pager's one-based CurrentPage.
				/// </summary>
				internal PageNumber(int pageNumber, bool isSelected)
				{
					number = pageNumber;
					this.isSelected = isSelected;
				}
				#endregion

				#region $RdId$ Public properties
				public int Number
				{
					get { return number; }
				}
				public bool IsSelected
				{
					get { return isSelected; }
				}
				public bool IsNotSelected
				{
					get { return !IsSelected; }
				}
				#endregion
			}
			#endregion

			#region $RdId$ Private data
			/// <summary>
			/// Snapshot of the pager state exposed through DataItem; every page value is derived
			/// from pageCount, currentPageIndex and the parent's VisiblePageNumbers.
			/// </summary>
			private int pageCount;
			private int currentPageIndex;
			private SmartPager parent;
			#endregion

			#region $RdId$ Construction
			internal PagerDataItem(SmartPager parent, int pageCount, int currentPageIndex)
			{
				this.parent = parent;
				this.pageCount = pageCount;
				// With no pages the index is forced to -1 whatever was passed, so CurrentPage
				// reads 0 and no page number is marked selected.
				if (this.pageCount == 0)
				{
					currentPageIndex = -1;
				}
				this.currentPageIndex = currentPageIndex;
			}
			#endregion

			#region $RdId$ Private helper
			private SmartPager GetParent()
			{
				return parent;
			}
			#endregion

			#region $RdId$ Public properties
			/// <summary>
			/// First and Last share the Prev and Next rules: with PageCount 1 all four are false,
			/// and at index 0 of 5 pages only Next and Last are true.
			/// </summary>
			public bool IsFirstActive
			{
				get { return IsPrevActive; }
			}
			public bool IsLastActive
			{
				get { return IsNextActive; }
			}
			public bool IsPrevActive
			{
				get { return (PageCount > 1) && (CurrentPageIndex != 0); }
			}
			public bool IsNextActive
			{
				get { return (PageCount > 1) && (CurrentPageIndex != (PageCount - 1)); }
			}
			public int PageCount
			{
				get { return pageCount; }
			}
			public int CurrentPageIndex
			{
				get { return currentPageIndex; }
			}
			public int CurrentPageInGroupIndex
			{
				get
				{
					// Zero-based position within the current group; with 10 per group and index 23
					// this is 3. Returns -1 when VisiblePageNumbers is 0, which also avoids a
					// division by zero.
					if (VisiblePageNumbers <= 0)
						return -1;
					return CurrentPageIndex % VisiblePageNumbers;
				}
			}
			public int CurrentPage
			{
				get
				{
					// Gives the one-based page for display, or 0 when there is no current page
					// (index -1).
					if (CurrentPageIndex < 0)
						return 0;
					return CurrentPageIndex + 1;
				}
			}
			public int VisiblePageNumbers
			{
				// Read live from the owning pager's view state, so a change made on the pager
				// shows up here at once.
				get { return GetParent().VisiblePageNumbers; }
			}
			public bool IsPrevPageGroupActive
			{
				get
				{
					if (VisiblePageNumbers <= 0)
						return false;
					// True from the second group onward; with 10 per group, that means index 10 or
					// more.
					return CurrentPageIndex >= VisiblePageNumbers;
				}
			}
			public bool IsNextPageGroupActive
			{
				get
				{
					// Compares the current group with the group of the last page. With PageCount
					// 25, 10 per group and index 23, both groups are 2, so the result is false;
					// index 9 gives groups 0 and 2, so it is true.
					int currentPageIndex = CurrentPageIndex;
					int visiblePageNumbers = VisiblePageNumbers;
					if ((currentPageIndex < 0) || (visiblePageNumbers <= 0))
						return false;

					int maxGroupIndex = SmartPager.GetGroupIndex(PageCount - 1, visiblePageNumbers);
					int current = SmartPager.GetGroupIndex(currentPageIndex, visiblePageNumbers);
					return current < maxGroupIndex;
				}
			}
			/// <summary>
			/// Provides a list of the visible page numbers
			/// </summary>
			public IEnumerable<PageNumber> VisiblePageNumbersCollection
			{
				get
				{
					int currentPageIndex = CurrentPageIndex;
					int visiblePageNumbers = VisiblePageNumbers;
					List<PageNumber> results = new List<PageNumber>();

					if (visiblePageNumbers <= 0)
						return results;
					// An index of -1 is treated as 0 so the first group is built; with PageCount
					// 0, lastPage becomes 0 and the loop adds nothing.
					if (currentPageIndex < 0)
						currentPageIndex = 0;

					//Calculate the first and last visible page numbers
					int group = SmartPager.GetGroupIndex(currentPageIndex, visiblePageNumbers);
					// Example: 10 per group and index 23 give group 2, firstPage 21 and lastPage
					// min(30, PageCount); with PageCount 25, pages 21 to 25 are listed and 24 is
					// selected.
					int firstPage = group * visiblePageNumbers + 1;
					int lastPage = Math.Min(firstPage + visiblePageNumbers - 1, PageCount);
					int current = CurrentPage;

					//Enumerate the visible page numbers
					for (int i = firstPage; i <= lastPage; i++)
					{
						PageNumber pageNumber = new PageNumber(i, (i == current));
						results.Add(pageNumber);
					}

					return results;
				}
			}
			/// <summary>
			/// Provides a list of all page numbers, including the visible page numbers
			/// </summary>
			public IEnumerable<PageNumber> AllPageNumbersCollection
			{
				get
				{
					int currentPage = CurrentPage;
					List<PageNumber> results = new List<PageNumber>();

					// One entry per page from 1 to PageCount; the list is empty when PageCount is
					// 0.
					for (int i = 1; i <= PageCount; i++)
					{
						PageNumber pageNumber = new PageNumber(i, (i == currentPage));
						results.Add(pageNumber);
					}

					return results;
				}
			}
			#endregion
		}
		#endregion

		#region $RdId$ Construction
		public SmartPager()
		{
		}
		#endregion

		#region $RdId$ Public events
		/// <summary>
		/// PageChanging is raised by HandlePagerCommand before the view's RowIndex changes; Command
		/// is raised first, for every bubbled button command, whether it is a pager command or not.
		/// </summary>
		[Category("smartDBforms.NET events")]
		[Description("Fires before the insert command is executed on the data source.")]
		public event SmartPagerPageChangingEventHandler PageChanging;
		[Description("Fires when a command button within is clicked.")]
		[Category("smartDBforms.NET events")]
		public event CommandEventHandler Command;
		#endregion

		#region $RdId$ Constants
		/// <summary>
		/// Command name used when a list selection is turned into a page jump.
		/// </summary>
		private const string PageCommandName = "Page";
		/// <summary>
		/// A ListControl that carries this attribute, with any value, is not hooked for paging.
		/// </summary>
		private const string NoPagingAttribute = "_NoPaging";
		#endregion

		#region $RdId$ Fields
		/// <summary>
		/// Starts true so the first EnsureDataBound binds; it is cleared in DataBindChildren and
		/// set again by RecreateChildControls.
		/// </summary>
		private bool requiresDataBinding = true;
		/// <summary>
		/// Set only by the auto-bind path of BindPager and kept in control state.
		/// </summary>
		private bool pagerHidden;
		/// <summary>
		/// -1 means no current page; this field and pageCount are the values that the manual
		/// DataBind path uses.
		/// </summary>
		private int currentPageIndex = -1;
		private int pageCount;
		/// <summary>
		/// Set at the end of OnInit; CreateChildControls binds only after this is true.
		/// </summary>
		private bool initCalled;
		/// <summary>
		/// Rebuilt on each BindPager; null until then, or when the auto-bind path finds no view.
		/// </summary>
		private PagerDataItem dataItem;
		private string controlIDToPage;
		private ITemplate pagerTemplate;
		private Control pagerContainer;
		/// <summary>
		/// Set once the page's InitComplete has run, or OnLoad has stood in for it; until then
		/// AttachToControlToPage does nothing.
		/// </summary>
		private bool initComplete;
		/// <summary>
		/// The view whose DataBound event is currently subscribed, so a change of target can
		/// unsubscribe the old one.
		/// </summary>
		private SmartDBView boundView;
		#endregion

		#region $RdId$ Rendering
		protected override void Render(HtmlTextWriter writer)
		{
			// A hidden pager renders nothing, not even its outer tag, except in the designer.
			if (IsPagerHidden() && (this.DesignMode == false))
				return;

			//Refresh the pager data, if not done
			EnsureDataBound();

			try { WebHelpers.WebHelper.CheckExpiration(); }
			catch (Exception ex) { throw ex; }

			//Do the rendering
			base.Render(writer);
		}

		protected override HtmlTextWriterTag TagKey
		{
			get
			{
				// Block gives a div; Inline and any other value give a span.
				switch (RenderMode)
				{
					case ControlRenderMode.Block:
						return HtmlTextWriterTag.Div;

					case ControlRenderMode.Inline:
					default:
						return HtmlTextWriterTag.Span;
				}
			}
		}
		#endregion

		#region $RdId$ Data binding
		/// <summary>
		/// autoBind true (from the view's DataBound event) recomputes everything from the view and
		/// stores it; autoBind false (from DataBind or EnsureDataBound) rebuilds the data item from
		/// the stored count and index. raiseOnDataBinding goes to Control.DataBind(bool) and
		/// decides whether the DataBinding event fires.
		/// </summary>
		private void BindPager(bool autoBind, bool raiseOnDataBinding)
		{
			//Update pager data properties
			if (autoBind == true)
			{
				//Auto-bind is true - calculate and update the pager description properties
				dataItem = null;
				// FindControlToPage throws when the ID is set but cannot be resolved, so null here
				// means ControlIDToPage is empty.
				SmartDBView smartdbview = FindControlToPage();
				if (smartdbview != null)
				{
					// Each row of the view is one page: RowsCount becomes the page count and
					// RowIndex the current page index.
					dataItem = new PagerDataItem(this, smartdbview.RowsCount, smartdbview.RowIndex);
					SetPageCount(dataItem.PageCount);
					SetCurrentPageIndex(dataItem.CurrentPageIndex);
				}
				// && binds tighter than ||, so each flag pairs only with its own condition. The
				// null test comes first, so no member of a null view is read, and a missing view
				// hides the pager regardless of HidePagerWhenNoData. Example: a view with 1 row
				// and HidePagerWhenOnePage on hides the pager.
				if (smartdbview == null || smartdbview.RowsCount <= 0 && HidePagerWhenNoData ||
					smartdbview.RowsCount == 1 && HidePagerWhenOnePage ||
					smartdbview.IsEditMode && HidePagerInEditMode ||
					smartdbview.IsInsertMode && HidePagerInInsertMode ||
					smartdbview.IsReadOnlyMode && HidePagerInReadOnlyMode)
				{
					SetPagerHidden(true);
				}
				else
				{
					SetPagerHidden(false);
				}
			}
			else
			{
				//Auto-bind is false, the user sets the Page count and current page themselves.
				//Generate PagerDataItem
				dataItem = new PagerDataItem(this, GetPageCount(), GetCurrentPageIndex());
			}

			try { WebHelpers.WebHelper.CheckExpiration(); }
			catch (Exception ex) { throw ex; }

			// Control.DataBind(bool) ends in DataBindChildren, which builds the template children
			// and binds them.
			DataBind(raiseOnDataBinding);
		}
		public override void DataBind()
		{
			// The public DataBind uses the stored count and index instead of querying the view,
			// and it raises DataBinding.
			BindPager(false, true);
		}
		protected override void DataBindChildren()
		{
			// Cleared before the hidden check, so a hidden pager is not rebound on every
			// EnsureDataBound.
			SetRequiresDataBinding(false);

			if (IsPagerHidden() && (this.DesignMode == false))
				return;

			this.EnsureChildControls();
			if (dataItem == null)
				dataItem = new PagerDataItem(this, VisiblePageNumbers * 2, 0);

			base.DataBindChildren();
			return;
		}

		public override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		private bool IsPagerHidden()
		{
			return pagerHidden;
		}

		private void SetPagerHidden(bool value)
		{
			pagerHidden = value;
		}

		private int GetPageCount()
		{
			// The designer has no real view, so it shows a sample of two groups, or 10 pages when
			// VisiblePageNumbers is 0.
			if (this.DesignMode)
			{
				if (VisiblePageNumbers > 0)
					return VisiblePageNumbers * 2;
				return 10;
			}
			return pageCount;
		}
		private void SetPageCount(int value)
		{
			pageCount = value;
		}
		private int GetCurrentPageIndex()
		{
			if (this.DesignMode)
				return 0;
			return currentPageIndex;
		}
		private void SetCurrentPageIndex(int value)
		{
			currentPageIndex = value;
		}
		#endregion

		#region $RdId$ ASP.NET event hanfling
		public override ControlCollection Controls
		{
			get
			{
				return base.Controls;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			if (this.Page != null)
				this.Page.RegisterRequiresControlState(this);
			if ((this.Page != null) && (!this.DesignMode))
				this.Page.InitComplete += OnPageInitComplete;
			initCalled = true;
		}
		private void OnPageInitComplete(object sender, EventArgs e)
		{
			if (this.Page != null)
				this.Page.InitComplete -= OnPageInitComplete;
			initComplete = true;
			AttachToControlToPage();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (initComplete == false && this.DesignMode == false)
				OnPageInitComplete(this.Page, EventArgs.Empty);
			EnsureDataBound();
		}

		protected override void CreateChildControls()
		{
			// The template is PagerTemplate or a built-in one chosen by PagerType; its controls go
			// into the inner container.
			ITemplate pagerTemplate = GetPagerTemplate();
			if (pagerTemplate != null)
				pagerTemplate.InstantiateIn(GetPagerContainer());
			base.CreateChildControls();
			if (!DesignMode)
				HookChildCommands(this);
			if (initCalled)
				EnsureDataBound();
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
		}

		protected override void LoadViewState(object savedState)
		{
			base.LoadViewState(savedState);
		}
		protected override void LoadControlState(object savedState)
		{
			// Expects the five-slot array from SaveControlState: base state, hidden flag, current
			// index, page count and target ID. A null slot leaves its field unchanged.
			object[] states = (object[])savedState;
			if (states != null)
				base.LoadControlState(states[0]);
			else
				base.LoadControlState(null);

			if (states == null)
				return;

			if (states[1] != null)
				pagerHidden = (bool)states[1];
			if (states[2] != null)
				currentPageIndex = (int)states[2];
			if (states[3] != null)
				pageCount = (int)states[3];
			if (states[4] != null)
				controlIDToPage = (string)states[4];
		}

		protected override object SaveControlState()
		{
			// Fields at their defaults (false, -1, 0, empty ID) are stored as null, which
			// LoadControlState skips; the slot order must match the order in which
			// LoadControlState reads them.
			ArrayList states = new ArrayList();

			object baseSt = base.SaveControlState();
			states.Add(baseSt);
			object st0 = null;
			if (pagerHidden)
				st0 = pagerHidden;
			states.Add(st0);
			object st1 = null;
			if (currentPageIndex != -1)
				st1 = currentPageIndex;
			states.Add(st1);
			object st2 = null;
			if (pageCount != 0)
				st2 = pageCount;
			states.Add(st2);
			object st3 = null;
			if (string.IsNullOrEmpty(controlIDToPage) == false)
				st3 = controlIDToPage;
			states.Add(st3);

			return states.ToArray();
		}

		/// <summary>
		/// Custom event bubbler from our various templates
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs args)
		{
			// Only button controls are considered. Returning HandlePagerCommand's result stops
			// bubbling for pager commands and lets every other command continue up the tree.
			if ((source is IButtonControl))
			{
				IButtonControl button = (IButtonControl) source;
				return HandlePagerCommand(button.CommandName, button.CommandArgument, button.CausesValidation);
			}
			return false;
		}
		#endregion

		#region $RdId$ Private event handlers
		private void OnDataControlDataBound(object sender, EventArgs e)
		{
			// The view has just bound, so its row count and index are current; the children are
			// rebound without raising DataBinding.
			BindPager(true, false);
		}
		#endregion

		#region $RdId$ Public properties
		[Category("smartDBforms.NET properties")]
		[DefaultValue(10)]
		[Description("The number of page numbers visible at once.")]
		public int VisiblePageNumbers
		{
			get
			{
				object o = this.ViewState["VisiblePageNumbers"];
				if (o != null)
					return (int)o;
				// Defaults to 10; 0 turns off page grouping.
				return 10;
			}
			set
			{
				// Negative values are rejected; 0 is allowed and makes every group calculation
				// return its empty result.
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", "Value must not be less than 0");

				if (value != VisiblePageNumbers)
				{
					this.ViewState["VisiblePageNumbers"] = value;
					// Changing the group size rebuilds the template controls and marks the pager
					// for rebinding.
					RecreateChildControls();
				}
			}
		}
		[Browsable(false)]
		public PagerDataItem DataItem
		{
			get { return dataItem; }
		}
		[Category("smartDBforms.NET properties")]
		[DefaultValue("")]
		[Description("The ID of the SmartDBView control to be paged.")]
		public string ControlIDToPage
		{
			// Never returns null; an unset ID reads as an empty string.
			get { return (!string.IsNullOrEmpty(controlIDToPage)) ? (controlIDToPage) : (string.Empty); }
			set
			{
				// Empty is stored as null so that it matches the unset state in the comparison
				// below.
				if (value == string.Empty)
					value = null;

				// The comparison ignores case, so changing only the letter case of the ID keeps
				// the current subscription.
				if (string.Compare(controlIDToPage, value, StringComparison.InvariantCultureIgnoreCase) != 0)
				{
					controlIDToPage = value;
					// This reattaches at once only after page init; earlier calls just store the
					// ID.
					AttachToControlToPage();
				}
			}
		}

		/// <summary>
		/// Can the child controls support viewstate
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("Disable the viewstate of the child controls")]
		[DefaultValue(true)]
		public bool DisableChildrenViewState
		{
			get
			{
				object o = this.ViewState["DisableChildrenViewState"];
				// Unset counts as true, which means child view state is off.
				return ((o == null) || ((bool)o == true));
			}
			set
			{
				if (value != DisableChildrenViewState)
				{
					this.ViewState["DisableChildrenViewState"] = value;

					//Is the child control already created
					if (pagerContainer != null)
						pagerContainer.EnableViewState = (value == false);
				}
			}
		}

		/// <summary>
		/// Should the pager be visible if no data (rows) are available
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("Specifies if SmartPager will be invisible if no data is available or the control to page is missing ")]
		[DefaultValue(true)]
		public bool HidePagerWhenNoData
		{
			get
			{
				object o = this.ViewState["HidePagerWhenNoData"];
				// Unset reads as true here, as it does for HidePagerWhenOnePage and
				// HidePagerInInsertMode; the edit-mode and read-only-mode flags below default to
				// false.
				return ((o == null) || ((bool)o == true));
			}
			set
			{
				if (value != HidePagerWhenNoData)
				{
					this.ViewState["HidePagerWhenNoData"] = value;
				}
			}
		}

		/// <summary>
		/// Should the pager be visible if there is only one row
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("Specifies if SmartPager will be invisible if only one page is available")]
		[DefaultValue(true)]
		public bool HidePagerWhenOnePage
		{
			get
			{
				object o = this.ViewState["HidePagerWhenOnePage"];
				return ((o == null) || ((bool)o == true));
			}
			set
			{
				if (value != HidePagerWhenOnePage)
				{
					this.ViewState["HidePagerWhenOnePage"] = value;
				}
			}
		}

		/// <summary>
		/// Should the pager be visible when in insert mode
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("If SmartPager will be invisible in Insert mode")]
		[DefaultValue(true)]
		public bool HidePagerInInsertMode
		{
			get
			{
				object o = this.ViewState["HidePagerInInsertMode"];
				return ((o == null) || ((bool)o == true));
			}
			set
			{
				if (value != HidePagerInInsertMode)
				{
					this.ViewState["HidePagerInInsertMode"] = value;
				}
			}
		}

		/// <summary>
		/// Should the pager be visible when in edit mode
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("If SmartPager will be invisible in Edit mode")]
		[DefaultValue(false)]
		public bool HidePagerInEditMode
		{
			get
			{
				object o = this.ViewState["HidePagerInEditMode"];
				return (o != null && (bool)o == true);
			}
			set
			{
				if (value != HidePagerInEditMode)
				{
					this.ViewState["HidePagerInEditMode"] = value;
				}
			}
		}

		/// <summary>
		/// Should the pager be visible when in read-only mode
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("If SmartPager will be invisible in ReadOnly mode")]
		[DefaultValue(false)]
		public bool HidePagerInReadOnlyMode
		{
			get
			{
				object o = this.ViewState["HidePagerInReadOnlyMode"];
				return (o != null && (bool)o == true);
			}
			set
			{
				if (value != HidePagerInReadOnlyMode)
				{
					this.ViewState["HidePagerInReadOnlyMode"] = value;
				}
			}
		}

		/// <summary>
		/// Template used to render the control
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Browsable(false)]
		[TemplateContainer(typeof(SmartPager))]
		public ITemplate PagerTemplate
		{
			get { return pagerTemplate; }
			set
			{
				// Assigning a different template rebuilds the children at once.
				if (pagerTemplate != value)
				{
					this.pagerTemplate = value;
					RecreateChildControls();
				}
			}
		}

		/// <summary>
		/// Determines if the root element of the control will be rendered as DIV or SPAN
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("Determines if the root element of the control will be rendered as DIV or SPAN")]
		[DefaultValue(ControlRenderMode.Block)]
		public ControlRenderMode RenderMode
		{
			get
			{
				object o = this.ViewState["RenderMode"];
				if (o != null)
					return (ControlRenderMode)o;
				return ControlRenderMode.Block;
			}
			set
			{
				// Only Block and Inline are accepted.
				if ((value != ControlRenderMode.Block) && (value != ControlRenderMode.Inline))
					throw new ArgumentOutOfRangeException("value");

				if (value != RenderMode)
					this.ViewState["RenderMode"] = value;
			}
		}

		/// <summary>
		/// The type of pager to display when PagerTemplate is null
		/// </summary>
		[Category("smartDBforms.NET properties")]
		[Description("Determines which of the predefined templates to use if PagerTemplate is empty.")]
		[DefaultValue(SmartPagerType.Numeric)]
		public SmartPagerType PagerType
		{
			get
			{
				object o = this.ViewState["PagerType"];
				if (o != null)
					return (SmartPagerType)o;
				return SmartPagerType.Numeric;
			}
			set
			{
				if ((value != SmartPagerType.Numeric) &&
					(value != SmartPagerType.DropDown))
					throw new ArgumentOutOfRangeException("value");

				if (value != PagerType)
				{
					this.ViewState["PagerType"] = value;
					// The type only selects a built-in template, so children are rebuilt only when
					// no PagerTemplate is set.
					if (PagerTemplate == null)
						RecreateChildControls();
				}
			}
		}
		#endregion

		#region $RdId$ Private helpers for data binding
		private Control GetPagerContainer()
		{
			if (pagerContainer == null)
			{
				// Created on demand as the single host for template controls; its EnableViewState
				// is the inverse of DisableChildrenViewState.
				pagerContainer = new Control();
				pagerContainer.ID = "_pgrCnt";
				this.Controls.Add(pagerContainer);
				pagerContainer.EnableViewState = (DisableChildrenViewState == false);
			}
			return pagerContainer;
		}

		/// <summary>
		/// Resets the child controls collection. Called when we need to force the recreation
		/// of the child controls
		/// </summary>
		private void ResetChildControls()
		{
			//Clear these client controls
			this.ChildControlsCreated = true;
			this.Controls.Clear();
			this.ClearChildState();
			pagerContainer = null;
			// Dropping the container reference makes GetPagerContainer create a fresh one, and
			// ChildControlsCreated false lets the next EnsureChildControls run CreateChildControls
			// again.
			this.ChildControlsCreated = false;
		}
		#endregion

		#region $RdId$ Private helpers for event handling
		private SmartDBView FindControlToPage()
		{
			if (string.IsNullOrEmpty(ControlIDToPage))
				return null;

			Control c = null;
			Control parent;
			// Searches the pager's own naming container first, then each enclosing one outward,
			// and stops at the first match.
			for (parent = NamingContainer;
				(c == null) && (parent != null);
				parent = parent.NamingContainer)
			{
				c = parent.FindControl(ControlIDToPage);
			}
			// A target that cannot be found, or has the wrong type, raises an HttpException that
			// carries the pager's ID; only an empty ControlIDToPage returns null.
			if (c == null)
				throw new HttpException(this.ID + ": The referenced control '" + ControlIDToPage + "' could not be found");

			SmartDBView smartdbview = (c as SmartDBView);

			if (smartdbview == null)
				throw new HttpException(this.ID + ": The property ControlIDToPage references unsupported control. Controls of type " + c.GetType().Name + " are not supported. Only control of type " + typeof(SmartDBView).Name + " can be paged");

			return smartdbview;
		}

		/// <summary>
		/// Handles the navigation of the data control when one of the pager commands
		/// is encountered. This is called automatically if any of the templates features
		/// a button with CommandName "First", "Prev", "Next", "Last", "Page", "PrevGroup"
		/// or "NextGroup". All other CommandNames are discarded.
		/// </summary>
		private bool HandlePagerCommand
			(
				string commandName,
				string commandArgument,
				bool causesValidation
			)
		{
			bool handled = false;
			CommandEventArgs commandArgs = new CommandEventArgs(commandName, commandArgument);
			// Command is raised for every button command before it is interpreted; the name and
			// argument are then read back from the args.
			OnCommand(commandArgs);
			commandName = commandArgs.CommandName;
			commandArgument = (commandArgs.CommandArgument==null ? null : commandArgs.CommandArgument.ToString());
			// Page.IsValid is read only for buttons that cause validation. When the page is
			// invalid no new index is set, but the command still counts as handled.
			bool isValid = !causesValidation || Page.IsValid;
			SmartDBView view = FindControlToPage();
			if (view == null)
				return false;

			int newIndex = -1;

			// The view's row index is the zero-based page index; newIndex stays -1 to mean no
			// change.
			int rowIndex = view.RowIndex;
			int rowsCount = view.RowsCount;
			if (string.Compare(commandName, "First", true, CultureInfo.InvariantCulture) == 0) 
			{
				if (view != null) 
				{
					if (isValid) 
						newIndex = 0;
				}
				handled = true;
			}
			else if (string.Compare(commandName, "Last", true, CultureInfo.InvariantCulture) == 0) 
			{
				if (view != null) 
				{
					if (isValid) 
						newIndex = Math.Max(0, rowsCount-1);
				}
				handled = true;
			}
			else if (string.Compare(commandName, "Prev", true, CultureInfo.InvariantCulture) == 0) 
				{
				if (view != null) 
				{
					if (isValid) 
						newIndex = Math.Max(rowIndex-1, 0);
				}
				handled = true;
			}
			else if (string.Compare(commandName, "Next", true, CultureInfo.InvariantCulture) == 0) 
			{
				if (view != null) 
				{
					if (isValid) 
						newIndex = Math.Min(rowIndex+1, Math.Max(0, rowsCount-1));
				}
				handled = true;
			}
			else if (string.Compare(commandName, "Page", true, CultureInfo.InvariantCulture) == 0) 
			{
				if (view != null) 
				{
					if (isValid) {
						try {
							// The argument is a one-based page number, so "3" gives index 2. A
							// null, non-numeric or overflowing argument throws a SystemException
							// and leaves newIndex at -1; "0" gives -1 and likewise changes
							// nothing.
							int p = int.Parse(commandArgument, CultureInfo.InvariantCulture);
							newIndex = p - 1;
						}
						catch (SystemException) {
							//an invalid page number means no changes in index
						}
					}
				}
				handled = true;
			}
			else if (string.Compare(commandName, "PrevGroup", true, /*ignoreCase*/ CultureInfo.InvariantCulture) == 0) {
				if (view != null) 
				{
					if (isValid) 
					{
						//Calculate current group index
						int currentPageIndex = rowIndex;
						int visiblePageNumbers = VisiblePageNumbers;
						if (currentPageIndex >= 0 && visiblePageNumbers > 0)
						{
							int currentGroupIndex = GetGroupIndex(currentPageIndex, visiblePageNumbers);
							if (currentGroupIndex > 0)
							{
								//Calculate new page index
								int newPageIndex = currentGroupIndex * visiblePageNumbers - 1;
								newIndex = newPageIndex;
							}
						}
					}
				}
				handled = true;
			}
			else if (string.Compare(commandName, "NextGroup", true, /*ignoreCase*/ CultureInfo.InvariantCulture) == 0)
			{
				if (view != null) 
				{
					if (isValid) 
					{
						//Calculate current group index
						int currentPageIndex = rowIndex;
						int visiblePageNumbers = VisiblePageNumbers;
						if (currentPageIndex >= 0 && rowsCount > 0 && visiblePageNumbers > 0)
						{
							int currentGroupIndex = GetGroupIndex(currentPageIndex, visiblePageNumbers);
							int maxGroupIndex = GetGroupIndex(rowsCount - 1, visiblePageNumbers);
							if (currentGroupIndex < maxGroupIndex)
							{
								//Calculate new page index
								int newPageIndex = (currentGroupIndex+1) * visiblePageNumbers;
								newPageIndex = Math.Min(newPageIndex, rowsCount - 1);
								newIndex = newPageIndex;
							}
						}
					}
				}
				handled = true;
			}

			// Any index of 0 or more goes through PageChanging; a handler that sets Cancel keeps
			// the view where it is.
			if (newIndex >= 0) 
			{
				SmartPagerPageChangingArgs pce = new SmartPagerPageChangingArgs(rowIndex, newIndex);
				OnPageChanging(pce);
				if (pce.Cancel == false)
				{
					view.RowIndex = newIndex;
				}
			}

			return handled;
		}

		/// <summary>
		/// Walks the whole subtree, including the inside of data controls, because those controls
		/// turn nested button clicks into their own command events instead of letting them bubble
		/// to the pager.
		/// </summary>
		private void HookChildCommands(Control control)
		{
			if (control == null)
				return;

			if (control is Repeater)
			{
				Repeater repeater = (Repeater)control;
				repeater.ItemCommand += OnChildItemCommand;
			}
			else if (control is DataList)
			{
				DataList dataList = (DataList)control;
				dataList.ItemCommand += OnChildItemCommand;
			}
			else if (control is DataGrid)
			{
				DataGrid dataGrid = (DataGrid)control;
				dataGrid.ItemCommand += OnChildItemCommand;
			}
			else if (control is GridView)
			{
				GridView gridView = (GridView)control;
				gridView.RowCommand += OnChildItemCommand;
			}
			else if (control is ListControl)
			{
				ListControl list = (ListControl)control;
				// Lists marked with the _NoPaging attribute are skipped, so they can sit in a
				// template without paging.
				if (list.Attributes[NoPagingAttribute] == null)
					list.SelectedIndexChanged += OnListSelectedIndexChanged;
			}

			foreach (Control c in control.Controls)
			{
				HookChildCommands(c);
			}
		}
		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			ListControl list = sender as ListControl;
			if (list == null)
				return;

			if (list.SelectedIndex < 0) //Nothing was selected
				return;

			//Page to the selected page number
			HandlePagerCommand(PageCommandName, list.SelectedValue, list.CausesValidation);
		}
		private void OnChildItemCommand(object sender, CommandEventArgs e)
		{
			//Get the originating sender of the command
			object commandSource = null;

			//Handle command events of Repeater, DataList, DataGrid, and GridView
			if ((e as RepeaterCommandEventArgs) != null)
				commandSource = ((RepeaterCommandEventArgs) e).CommandSource;
			else if ((e as DataGridCommandEventArgs) != null)
				commandSource = ((DataGridCommandEventArgs) e).CommandSource;
			else if ((e as DataListCommandEventArgs) != null)
				commandSource = ((DataListCommandEventArgs) e).CommandSource;
			else if ((e as GridViewCommandEventArgs) != null)
				commandSource = ((GridViewCommandEventArgs) e).CommandSource;

			// Recovers the originating button from the data control's event args, so the command
			// takes the same path as a directly bubbled one; any other args leave the source null,
			// and OnBubbleEvent ignores it.
			OnBubbleEvent(commandSource, e);
			return;
		}
		#endregion

		#region $RdId$ Private helpers
		private static int GetGroupIndex(int pageIndex, int visiblePageNumbers)
		{
			// Integer division: with 10 per group, indexes 0 to 9 form group 0 and index 23 is in
			// group 2. Every caller checks that visiblePageNumbers is greater than 0 first.
			return pageIndex / visiblePageNumbers;
		}
		#endregion

		#region $RdId$ Section Private HMI helpers
		private void AttachToControlToPage()
		{
			// Does nothing until page init has completed; OnPageInitComplete repeats the call at
			// that point.
			if (initComplete == false)
				return;
			SmartDBView view = FindControlToPage();
			// Rewires only when the target changes, so the DataBound handler is never added twice
			// to the same view.
			if (view != boundView)
			{
				if (boundView != null)
					boundView.DataBound -= OnDataControlDataBound;
				if (view != null)
					view.DataBound += OnDataControlDataBound;

				boundView = view;
			}
		}
		#endregion

		#region $RdId$ Private - UPDATE PANEL STUFF
		private void RecreateChildControls()
		{
			// Used whenever a property that shapes the children changes.
			ResetChildControls();
			SetRequiresDataBinding(true);
		}

		#endregion $end$

		#region $RdId$ Private -  Private helper functions
		private void EnsureDataBound()
		{
			// Binds from stored values at most once per requiresDataBinding cycle.
			if (GetRequiresDataBinding())
				BindPager(false, false);
		}
		private bool GetRequiresDataBinding()
		{
			return requiresDataBinding;
		}
		private void SetRequiresDataBinding(bool value)
		{
			requiresDataBinding = value;
		}
		private ITemplate GetPagerTemplate()
		{
			// A custom template takes precedence; otherwise PagerType selects the drop-down or
			// page-numbers template, creating a new instance on each call.
			if (PagerTemplate != null)
				return PagerTemplate;
			if (PagerType == SmartPagerType.DropDown)
				return new DropDownPagerTemplate();
			else
				return new SmartPagerTemplates.PageNumbersTemplate();
		}
		#endregion $end$

		#region $RdId$ Private events for our pager scheme
		protected virtual void OnCommand(CommandEventArgs e)
		{
			if (Command != null)
				Command(this, e);
		}

		protected virtual void OnPageChanging(SmartPagerPageChangingArgs e)
		{
			if (PageChanging != null)
				PageChanging(this, e);
		}
		#endregion
	}
	#endregion

	#region $RdId$ SmartPagerPageChangingArgs
	public class SmartPagerPageChangingArgs : CancelEventArgs
	{
		#region $RdId$ Private data
		private int currentPageIndex;
		private int newPageIndex;
		#endregion

		#region $RdId$ Construction
		/// <summary>
		/// Both indexes are zero-based row indexes of the view; Cancel starts as false.
		/// </summary>
		public SmartPagerPageChangingArgs(int iCurrentPageZeroBased, int iNewPageZeroBased): base(false)
		{
			currentPageIndex = iCurrentPageZeroBased;
			newPageIndex = iNewPageZeroBased;
		}
		#endregion

		#region $RdId$ Public properties
		public int CurrentPageIndexZeroBased
		{
			get { return currentPageIndex; }
		}
		public int NewPageIndexZeroBased
		{
			get { return newPageIndex; }
		}
		#endregion
	}
	#endregion
}
