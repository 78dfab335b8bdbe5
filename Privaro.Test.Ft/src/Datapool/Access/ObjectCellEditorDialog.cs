/*
 * A fixed-size modal dialog with a multiline text box and OK and Cancel buttons. The text box is
 * internal, so code in the assembly can set its text before showing the dialog and read it back
 * after it closes with OK.
 */
using System;
using System.Windows.Forms;

using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.Datapool.Access
{
	/// <summary>
	/// The datapool editor's dialog for the text of a cell that holds an object.
	/// </summary>
	internal class ObjectCellEditorDialog : Form
	{
		internal TextBox textBoxValue;
		private Button buttonOK;
		private Button buttonCancel;

		public ObjectCellEditorDialog()
		{
			textBoxValue = new TextBox();
			buttonOK = new Button();
			buttonCancel = new Button();
			// Layout is suspended while every control is set up; ResumeLayout(false) ends that
			// without forcing an immediate layout pass.
			SuspendLayout();
			textBoxValue.Location = new System.Drawing.Point(8, 8);
			textBoxValue.Multiline = true;
			textBoxValue.Name = "textBoxValue";
			textBoxValue.Size = new System.Drawing.Size(336, 120);
			textBoxValue.TabIndex = 0;
			// A button with a DialogResult closes a modal form with that result when clicked.
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new System.Drawing.Point(192, 136);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new System.Drawing.Size(72, 24);
			buttonOK.TabIndex = 1;
			buttonOK.Text = Message.Fmt("vs.objectcelleditor.ok");
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(272, 136);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new System.Drawing.Size(72, 24);
			buttonCancel.TabIndex = 2;
			buttonCancel.Text = Message.Fmt("vs.objectcelleditor.cancel");
			// The multiline box keeps AcceptsReturn false, so Enter in it presses OK instead of
			// adding a line break.
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			// 8 + 336 + 8 = 352 wide; the buttons end at 136 + 24 = 160, plus an 8 margin makes
			// 168 high.
			ClientSize = new System.Drawing.Size(352, 168);
			Controls.Add(textBoxValue);
			Controls.Add(buttonOK);
			Controls.Add(buttonCancel);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ObjectCellEditorDialog";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ResumeLayout(false);
		}
	}
}
