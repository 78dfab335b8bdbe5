/*
 * A modal dialog that lists selected items with check boxes and, for the chosen item, its
 * file-level details and a problem text. The dialog keeps no item data itself; it hands its list
 * views and labels to a SelectionItemMgr, which fills them and reacts to selection, mastership and
 * hijack choices. The caller builds the dialog, then calls Initialize to reveal the optional
 * mastership and hijack controls, and may set a problem message or fill the lists through the two
 * getters. MastershipStateChanged may be called from any thread and marshals the refresh onto the
 * UI thread. The Help button and F1 both open the same help topic.
 */
using System;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using System.Windows.Forms;
using System.Drawing;
using Privaro.Test.Ft.VisualStudio.Cm;

namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	// This class manages the ClearCase Details Dialog.

	internal class ClearCaseDetailsDialog : Form
	{
		/// <summary>
		/// Shared by both list views for their row icons; it is created with the components
		/// container, so Dispose releases it.
		/// </summary>
		private ImageList imageListCMSmall;
		private System.Windows.Forms.ListView SelectionListView;
		private System.Windows.Forms.ListView DetailsListView;
		private System.Windows.Forms.ColumnHeader State;
		private System.Windows.Forms.ColumnHeader ItemName;
		private System.Windows.Forms.ColumnHeader DetailState;
		private System.Windows.Forms.ColumnHeader FileName;
		private System.Windows.Forms.ColumnHeader ProjectName;
		private System.Windows.Forms.ColumnHeader ProjectPath;
		private System.Windows.Forms.Label SelectionElements;
		private System.Windows.Forms.Label DetailsLabel;
		private System.Windows.Forms.Label ProblemLabel;
		private System.Windows.Forms.RadioButton HijackKeepRadioButton;
		private System.Windows.Forms.RadioButton HijackReplaceRadioButton;
		private System.Windows.Forms.Button RequestMastershipButton;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CMCancelButton;
		/// <summary>
		/// Receives every selection change, mastership request and hijack choice; each handler in
		/// this class passes it the controls it should update.
		/// </summary>
		private SelectionItemMgr m_selectionItemMgr;
		/// <summary>
		/// Owns the image list created in InitializeComponent, so disposing this container in
		/// Dispose frees it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Written by MastershipStateChanged before the refresh runs and read by
		/// MastershipStateChangedEventHandler to enable or gray the mastership button.
		/// </summary>
		private bool m_bShouldEnableRequestMastership;
		private System.Windows.Forms.Button buttonHelp;

		/// <summary>
		/// InitializeComponent must run before InitControlText, because InitControlText sets Text
		/// on controls that only exist once InitializeComponent has created them.
		/// </summary>
		public ClearCaseDetailsDialog (SelectionItemMgr selectionItemMgr)
		{
			this.m_selectionItemMgr = selectionItemMgr;
			InitializeComponent ();
			InitControlText ();
		}

		/// <summary>
		/// A null message leaves the previous problem text in place, while an empty string clears
		/// it.
		/// </summary>
		public void SetErrorMessage (string sMessage)
		{
			if (sMessage != null)
			{
				this.ProblemLabel.Text = sMessage;
			}
		}

		/// <summary>
		/// Only ever shows controls and never hides them, so passing false leaves whatever
		/// visibility was set before. Layout is suspended so that the controls made visible are
		/// laid out together once.
		/// </summary>
		public void Initialize (bool bMastership, bool bHijacked)
		{
			this.SuspendLayout ();

			if (bMastership)
			{
				this.RequestMastershipButton.Visible = true;
			}

			if (bHijacked)
			{
				this.HijackReplaceRadioButton.Visible = true;
				this.HijackKeepRadioButton.Visible = true;
				// The Keep radio button starts checked, but it is checked before its
				// CheckedChanged handler is attached, so no event tells the manager about that
				// default; this call sends it explicitly.
				this.m_selectionItemMgr.SetConvertHijackToCheckout (true);
			}

			this.ResumeLayout (true);
		}

		/// <summary>
		/// Disposes the component container only on an explicit dispose, not on finalization, then
		/// lets the base form dispose its controls.
		/// </summary>
		protected override void Dispose ( bool disposing )
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose ();
			}

			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.components = new System.ComponentModel.Container ();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager (typeof(ClearCaseDetailsDialog));
			this.SelectionListView = new System.Windows.Forms.ListView ();
			this.State = new System.Windows.Forms.ColumnHeader ();
			this.ItemName = new System.Windows.Forms.ColumnHeader ();
			this.ProjectName = new System.Windows.Forms.ColumnHeader ();
			this.imageListCMSmall = new System.Windows.Forms.ImageList (this.components);
			this.DetailsListView = new System.Windows.Forms.ListView ();
			this.DetailState = new System.Windows.Forms.ColumnHeader ();
			this.FileName = new System.Windows.Forms.ColumnHeader ();
			this.ProjectPath = new System.Windows.Forms.ColumnHeader ();
			this.SelectionElements = new System.Windows.Forms.Label ();
			this.DetailsLabel = new System.Windows.Forms.Label ();
			this.ProblemLabel = new System.Windows.Forms.Label ();
			this.HijackKeepRadioButton = new System.Windows.Forms.RadioButton ();
			this.HijackReplaceRadioButton = new System.Windows.Forms.RadioButton ();
			this.RequestMastershipButton = new System.Windows.Forms.Button ();
			this.OKButton = new System.Windows.Forms.Button ();
			this.CMCancelButton = new System.Windows.Forms.Button ();
			this.buttonHelp = new System.Windows.Forms.Button ();
			this.SuspendLayout ();
			// 
			// SelectionListView
			// 
			this.SelectionListView.Anchor = System.Windows.Forms.AnchorStyles.Top;
			// Each row in the selection list gets a check box.
			this.SelectionListView.CheckBoxes = true;
			this.SelectionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.State,
																							   this.ItemName,
																							   this.ProjectName});
			this.SelectionListView.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SelectionListView.FullRowSelect = true;
			this.SelectionListView.GridLines = true;
			this.SelectionListView.HideSelection = false;
			this.SelectionListView.Location = new System.Drawing.Point (8, 32);
			this.SelectionListView.MultiSelect = false;
			this.SelectionListView.Name = "SelectionListView";
			this.SelectionListView.Size = new System.Drawing.Size (504, 105);
			this.SelectionListView.SmallImageList = this.imageListCMSmall;
			this.SelectionListView.TabIndex = 0;
			this.SelectionListView.View = System.Windows.Forms.View.Details;
			// Selection changes in the upper list go to SelectedElements_Click, which updates the
			// detail list through the manager.
			this.SelectionListView.SelectedIndexChanged += new System.EventHandler (this.SelectedElements_Click);
			// 
			// State
			// 
			// 
			// ItemName
			// 
			this.ItemName.Width = 225;
			// 
			// ProjectName
			// 
			this.ProjectName.Width = 200;
			// 
			// imageListCMSmall
			// 
			this.imageListCMSmall.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListCMSmall.ImageSize = new System.Drawing.Size (16, 16);
			// The icons come from this form's resource file under this key; the image list has no
			// images unless that resource is present.
			this.imageListCMSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("imageListCMSmall.ImageStream")));
			this.imageListCMSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// DetailsListView
			// 
			this.DetailsListView.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.DetailsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.DetailState,
																							  this.FileName,
																							  this.ProjectPath});
			this.DetailsListView.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DetailsListView.FullRowSelect = true;
			this.DetailsListView.GridLines = true;
			this.DetailsListView.HideSelection = false;
			this.DetailsListView.Location = new System.Drawing.Point (8, 240);
			this.DetailsListView.MultiSelect = false;
			this.DetailsListView.Name = "DetailsListView";
			this.DetailsListView.Size = new System.Drawing.Size (503, 114);
			this.DetailsListView.SmallImageList = this.imageListCMSmall;
			this.DetailsListView.TabIndex = 1;
			this.DetailsListView.View = System.Windows.Forms.View.Details;
			// Selection changes in the lower list go to SelectedDetailElements_Click, the only
			// event wired to that handler.
			this.DetailsListView.SelectedIndexChanged += new System.EventHandler (this.SelectedDetailElements_Click);
			// 
			// DetailState
			// 
			// 
			// FileName
			// 
			this.FileName.Width = 170;
			// 
			// ProjectPath
			// 
			this.ProjectPath.Width = 240;
			// 
			// SelectionElements
			// 
			this.SelectionElements.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.SelectionElements.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SelectionElements.Location = new System.Drawing.Point (16, 8);
			this.SelectionElements.Name = "SelectionElements";
			this.SelectionElements.Size = new System.Drawing.Size (198, 16);
			this.SelectionElements.TabIndex = 2;
			// Clicking the label above the upper list runs the same handler as a selection change
			// in that list.
			this.SelectionElements.Click += new System.EventHandler (this.SelectedElements_Click);
			// 
			// DetailsLabel
			// 
			this.DetailsLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.DetailsLabel.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.DetailsLabel.Location = new System.Drawing.Point (16, 144);
			this.DetailsLabel.Name = "DetailsLabel";
			this.DetailsLabel.Size = new System.Drawing.Size (504, 18);
			this.DetailsLabel.TabIndex = 3;
			// 
			// ProblemLabel
			// 
			this.ProblemLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.ProblemLabel.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ProblemLabel.Location = new System.Drawing.Point (16, 168);
			this.ProblemLabel.Name = "ProblemLabel";
			this.ProblemLabel.Size = new System.Drawing.Size (503, 63);
			this.ProblemLabel.TabIndex = 4;
			// 
			// HijackKeepRadioButton
			// 
			this.HijackKeepRadioButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			// Keep is the default hijack choice; setting it here, before the handler is attached
			// below, raises no CheckedChanged call.
			this.HijackKeepRadioButton.Checked = true;
			this.HijackKeepRadioButton.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HijackKeepRadioButton.Location = new System.Drawing.Point (8, 360);
			this.HijackKeepRadioButton.Name = "HijackKeepRadioButton";
			this.HijackKeepRadioButton.Size = new System.Drawing.Size (503, 14);
			this.HijackKeepRadioButton.TabIndex = 5;
			this.HijackKeepRadioButton.TabStop = true;
			// Hidden until Initialize is called with bHijacked set.
			this.HijackKeepRadioButton.Visible = false;
			this.HijackKeepRadioButton.CheckedChanged += new System.EventHandler (this.HijackKeepRadioButton_CheckedChanged);
			// 
			// HijackReplaceRadioButton
			// 
			this.HijackReplaceRadioButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.HijackReplaceRadioButton.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.HijackReplaceRadioButton.Location = new System.Drawing.Point (8, 381);
			this.HijackReplaceRadioButton.Name = "HijackReplaceRadioButton";
			this.HijackReplaceRadioButton.Size = new System.Drawing.Size (503, 14);
			this.HijackReplaceRadioButton.TabIndex = 6;
			// The Replace button has no handler of its own; choosing it unchecks Keep, whose
			// CheckedChanged handler then passes false to the manager.
			this.HijackReplaceRadioButton.Visible = false;
			// 
			// RequestMastershipButton
			// 
			this.RequestMastershipButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.RequestMastershipButton.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.RequestMastershipButton.Location = new System.Drawing.Point (8, 400);
			this.RequestMastershipButton.Name = "RequestMastershipButton";
			this.RequestMastershipButton.Size = new System.Drawing.Size (152, 23);
			this.RequestMastershipButton.TabIndex = 7;
			// Hidden until Initialize is called with bMastership set.
			this.RequestMastershipButton.Visible = false;
			this.RequestMastershipButton.Click += new System.EventHandler (this.RequestMastershipButton_Click);
			// 
			// OKButton
			// 
			this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			// Setting DialogResult makes OK and Cancel close a modally shown dialog with that
			// result, without any click handler.
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OKButton.Location = new System.Drawing.Point (288, 400);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size (73, 23);
			this.OKButton.TabIndex = 8;
			// 
			// CMCancelButton
			// 
			this.CMCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.CMCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CMCancelButton.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CMCancelButton.Location = new System.Drawing.Point (368, 400);
			this.CMCancelButton.Name = "CMCancelButton";
			this.CMCancelButton.Size = new System.Drawing.Size (73, 23);
			this.CMCancelButton.TabIndex = 9;
			// 
			// buttonHelp
			// 
			this.buttonHelp.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.buttonHelp.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonHelp.Location = new System.Drawing.Point (448, 400);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size (73, 23);
			this.buttonHelp.TabIndex = 10;
			this.buttonHelp.Click += new System.EventHandler (this.buttonHelp_Click);
			// 
			// ClearCaseDetailsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size (5, 14);
			this.ClientSize = new System.Drawing.Size (532, 432);
			this.Controls.Add (this.buttonHelp);
			this.Controls.Add (this.DetailsLabel);
			this.Controls.Add (this.CMCancelButton);
			this.Controls.Add (this.OKButton);
			this.Controls.Add (this.RequestMastershipButton);
			this.Controls.Add (this.HijackReplaceRadioButton);
			this.Controls.Add (this.HijackKeepRadioButton);
			this.Controls.Add (this.ProblemLabel);
			this.Controls.Add (this.SelectionElements);
			this.Controls.Add (this.DetailsListView);
			this.Controls.Add (this.SelectionListView);
			this.Font = new System.Drawing.Font ("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			// The minimum size bounds the proportional list heights computed in the Resize handler
			// from below.
			this.MinimumSize = new System.Drawing.Size (540, 450);
			this.Name = "ClearCaseDetailsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			// Resizing recomputes the list widths and heights; the other controls keep their
			// designer positions.
			this.Resize += new System.EventHandler (this.ClearCaseDetailsDialog_Resize);
			// F1 opens the same help topic as the Help button. The form previews the keys, so F1
			// reaches it whichever control has the focus.
			this.KeyPreview = true;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler (this.ClearCaseDetailsDialog_KeyUp);
			this.ResumeLayout (false);
		}
		#endregion

		// This method initalizes all of the text used by this dialog.

		private void InitControlText ()
		{
			// Every header, label, button and title text is looked up by key through Message.Fmt,
			// so the designer code sets no visible text.
			this.State.Text = Message.Fmt ("vs.clearcasedetailsdialog.state");
			this.ItemName.Text = Message.Fmt ("vs.clearcasedetailsdialog.itemname");
			this.ProjectName.Text = Message.Fmt ("vs.clearcasedetailsdialog.projectname");
			this.DetailState.Text = Message.Fmt ("vs.clearcasedetailsdialog.detailstate");
			this.FileName.Text = Message.Fmt ("vs.clearcasedetailsdialog.filename");
			this.ProjectPath.Text = Message.Fmt ("vs.clearcasedetailsdialog.projectpath");
			this.SelectionElements.Text = Message.Fmt ("vs.clearcasedetailsdialog.selectedelements");
			this.DetailsLabel.Text = Message.Fmt ("vs.clearcasedetailsdialog.itemdetails");
			this.HijackKeepRadioButton.Text = Message.Fmt ("vs.clearcasedetailsdialog.converthijacked");
			this.HijackReplaceRadioButton.Text = Message.Fmt ("vs.clearcasedetailsdialog.replacehijacked");
			this.RequestMastershipButton.Text = Message.Fmt ("vs.clearcasedetailsdialog.requestmastership");
			this.OKButton.Text = Message.Fmt ("vs.clearcasedetailsdialog.ok");
			this.CMCancelButton.Text = Message.Fmt ("vs.clearcasedetailsdialog.cancel");
			this.buttonHelp.Text = Message.Fmt ("vs.clearcasedetailsdialog.help");

			this.Text = Message.Fmt ("vs.clearcasedetailsdialog.title");
		}

		/// <summary>
		/// Returns the live lower list, so rows a caller adds appear at once and are seen by the
		/// selection handlers.
		/// </summary>
		public ListView GetDetailViewer()
		{
			return this.DetailsListView;
		}

		/// <summary>
		/// Returns the live upper list that the check boxes and selection handler act on.
		/// </summary>
		public ListView GetScriptViewer()
		{
			return this.SelectionListView;
		}

		/// <summary>
		/// Also used as the delegate passed to Invoke, which is why it has the standard
		/// event-handler signature.
		/// </summary>
		public void MastershipStateChangedEventHandler(object sender, EventArgs e)
		{
			// This runs on the UI thread. It refreshes the lists and problem text, then enables the
			// mastership button only while some file still needs mastership.
			this.m_selectionItemMgr.RefreshViewer (this.SelectionListView, this.DetailsListView, this.ProblemLabel);
			if (this.m_bShouldEnableRequestMastership)
				this.EnableRequestMastershipButton();
			else
				this.GrayRequestMastershipButton();
		}

		public void MastershipStateChanged(bool bShouldEnableRequestMastership)
		{
			// The flag is stored first, so the handler reads it on either path.
			this.m_bShouldEnableRequestMastership = bShouldEnableRequestMastership;
			// This can be called off the UI thread, so the refresh is then marshalled to the thread
			// that owns the controls. Invoke blocks the caller until the handler has run on that
			// thread.
			if(this.InvokeRequired == true)
			{
				// For an EventHandler delegate with no arguments, Control.Invoke passes this
				// control as the sender and EventArgs.Empty, so the handler receives the same
				// values as on the direct path.
				Invoke(new EventHandler(this.MastershipStateChangedEventHandler));
			}
			else
			{
				this.MastershipStateChangedEventHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Called from the mastership handler when the stored flag is false.
		/// </summary>
		public void GrayRequestMastershipButton()
		{
			this.RequestMastershipButton.Enabled = false;
		}

		/// <summary>
		/// Called from the mastership handler when the stored flag is true.
		/// </summary>
		public void EnableRequestMastershipButton()
		{
			this.RequestMastershipButton.Enabled = true;
		}

		/// <summary>
		/// The list is read directly rather than from sender because the sender may be the label.
		/// Switching rows raises SelectedIndexChanged once with nothing selected; the count check
		/// skips that call. MultiSelect is off, so the first selected item is the only one.
		/// </summary>
		private void SelectedElements_Click (object sender, EventArgs e)
		{
			// The selection list's SelectedIndexChanged and a click on its label both come here.
			System.Windows.Forms.ListView lv = this.SelectionListView;
			System.Windows.Forms.ListView.SelectedListViewItemCollection selectedCollection = lv.SelectedItems;
			if (selectedCollection.Count > 0)
				this.m_selectionItemMgr.SelectionChanged (lv, selectedCollection[0], this.DetailsLabel, this.ProblemLabel);
		}
		
		/// <summary>
		/// Only the lower list is wired here, so the sender cast always yields that list; an empty
		/// selection is skipped as in the upper list.
		/// </summary>
		private void SelectedDetailElements_Click (object sender, EventArgs e)
		{
			System.Windows.Forms.ListView lv = (System.Windows.Forms.ListView) sender;
			System.Windows.Forms.ListView.SelectedListViewItemCollection selectedCollection = lv.SelectedItems;
			if (selectedCollection.Count > 0)
				this.m_selectionItemMgr.DetailSelectionChanged (lv, selectedCollection[0]);
		}

		/// <summary>
		/// Both lists get the form width less 24 pixels, and their heights scale with the form
		/// height. Multiplying before dividing keeps integer precision: at the minimum size of 540
		/// by 450 the lists are 516 wide, the upper one 450 * 106 / 480 = 99 high and the lower one
		/// 450 * 114 / 480 = 106 high.
		/// </summary>
		private void ClearCaseDetailsDialog_Resize (object sender, System.EventArgs e)
		{
			this.SelectionListView.Width = this.Width - 24;
			this.DetailsListView.Width = this.Width - 24;

			this.SelectionListView.Height =  this.Height * 106 / 480;
			this.DetailsListView.Height =  this.Height * 114 / 480;
		}

		/// <summary>
		/// The dialog changes no state here; the button's enabled state only changes when
		/// MastershipStateChanged is called.
		/// </summary>
		private void RequestMastershipButton_Click(object sender, EventArgs e)
		{
			this.m_selectionItemMgr.RequestMastership();
		}

		/// <summary>
		/// Runs both when Keep is checked and when it is unchecked by choosing Replace, so the
		/// manager always gets the current choice.
		/// </summary>
		private void HijackKeepRadioButton_CheckedChanged (object sender, EventArgs e)
		{
			this.m_selectionItemMgr.SetConvertHijackToCheckout (this.HijackKeepRadioButton.Checked);
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			this.PerformHelp ();
		}

		/// <summary>
		/// The form previews keys, so releasing F1 reaches this handler whichever control has the
		/// focus.
		/// </summary>
		private void ClearCaseDetailsDialog_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				this.PerformHelp ();
			} 
		}

		/// <summary>
		/// Public so callers outside the dialog can open its help topic; it asks the object
		/// returned by rational_ide.GetIDE to open the named help page.
		/// </summary>
		public void PerformHelp()
		{
			rational_ide.GetIDE().OpenHelp("NT_CC_Details.htm");
		}
	}
}
