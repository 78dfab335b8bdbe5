using System;
using System.Text;
using System.Windows.Forms;
using Privaro.Test.Ft.Services.Ide;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	/// <summary>
	/// The add-in's message boxes: each is modal and carries the tool's caption.
	/// </summary>
	public class UIMessage : IMessageDialog
	{
		public void ShowError(string message)
		{
			Show(message, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowWarning(string message)
		{
			Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public void ShowThrowableAsError(Exception e)
		{
			ShowError(e.Message);
		}

		public void ShowThrowableAsErrorDetail(string message, Exception e)
		{
			ShowError(message + "\n\n" + e.Message);
		}

		public bool AskYesNoQuestion(string question)
		{
			return Show(question, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>The question, then each item on a line of its own.</summary>
		public bool AskYesNoQuestion(string question, object[] items)
		{
			StringBuilder text = new StringBuilder(question);
			text.Append("\n");
			foreach (object item in items)
				text.Append("\n").Append(item);
			return AskYesNoQuestion(text.ToString());
		}

		public DialogResult AskYesNoCancelQuestion(string question)
		{
			return Show(question, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
		}

		/// <summary>The answer AskYesNoCancelQuestion gives for Yes.</summary>
		public DialogResult YES()
		{
			return DialogResult.Yes;
		}

		/// <summary>The answer AskYesNoCancelQuestion gives for Cancel.</summary>
		public DialogResult CANCEL()
		{
			return DialogResult.Cancel;
		}

		private static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, Message.Fmt("ide.tool_title"), buttons, icon);
		}
	}
}
