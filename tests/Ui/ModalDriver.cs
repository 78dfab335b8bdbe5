using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Privaro.Test.Ft.Tests.Ui
{
	/// <summary>
	/// Answers the modal dialogs, message boxes or forms, that the code under test opens on the
	/// test's thread, as a user would: each queued answer waits for the next dialog to open, then
	/// sets its controls and clicks its buttons. A dialog opened from within an answer (a question
	/// asked on Finish) takes the next answer; a dialog shown again takes another one. Dispose fails
	/// the test when a dialog opened with no answer left (the dialog is closed), when an answer
	/// threw, or when an answer found no dialog. Windows of two tests open at once on two threads
	/// can bring the test host down under Mono; the tests run one at a time (Runtime/Playback.cs).
	/// </summary>
	internal sealed class ModalDriver : IDisposable
	{
		private readonly Queue answers = new Queue();
		private readonly Timer timer = new Timer();
		private readonly ArrayList answered = new ArrayList();
		private Exception failure;

		public ModalDriver()
		{
			timer.Interval = 50;
			timer.Tick += new EventHandler(Tick);
			timer.Start();
		}

		/// <summary>Queues the answer to the next dialog that opens.</summary>
		public ModalDriver Answer(Action<Form> answer)
		{
			answers.Enqueue(answer);
			return this;
		}

		/// <summary>The control under root with the given name, or else with the given text (&amp; aside).</summary>
		public static Control Find(Control root, string nameOrText)
		{
			Control found = Find(root, nameOrText, true);
			if (found == null)
				found = Find(root, nameOrText, false);
			if (found == null)
				throw new InvalidOperationException("No control '" + nameOrText + "' in " + root.Text);
			return found;
		}

		/// <summary>Clicks the button as a user would; a disabled or hidden one cannot be clicked.</summary>
		public static void Click(Control root, string nameOrText)
		{
			Button button = (Button) Find(root, nameOrText);
			if (!button.Enabled || !button.Visible)
				throw new InvalidOperationException("Button '" + nameOrText + "' cannot be clicked");
			button.PerformClick();
		}

		/// <summary>The text a message box shows (Mono paints it rather than putting it in a label).</summary>
		public static string Text(Form box)
		{
			return (string) box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
		}

		/// <summary>The kind of message box, by its icon: Error, Warning, Question or Information.</summary>
		public static string Kind(Form box)
		{
			return box.GetType().GetField("alert_type", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box).ToString();
		}

		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
			if (failure != null)
				throw new InvalidOperationException("A dialog was not answered as planned", failure);
			if (answers.Count > 0)
				throw new InvalidOperationException(answers.Count + " answer(s) found no dialog to answer");
		}

		private static Control Find(Control root, string nameOrText, bool byName)
		{
			foreach (Control child in root.Controls)
			{
				if (byName ? child.Name == nameOrText : child.Text.Replace("&", "") == nameOrText)
					return child;
				Control found = Find(child, nameOrText, byName);
				if (found != null)
					return found;
			}
			return null;
		}

		private void Tick(object sender, EventArgs e)
		{
			Form dialog = null;
			foreach (Form form in System.Windows.Forms.Application.OpenForms)
			{
				if (form.Modal && form.Visible && !form.InvokeRequired)
					dialog = form;
			}
			if (dialog == null || answered.Contains(dialog))
				return;
			answered.Add(dialog);
			dialog.VisibleChanged += new EventHandler(Closed);
			Action<Form> answer = answers.Count == 0 ? null : (Action<Form>) answers.Dequeue();
			// Answered from the dialog's queue rather than from within this tick, so that the timer
			// ticks on for a dialog the answer opens in turn.
			dialog.BeginInvoke(new MethodInvoker(delegate { Run(dialog, answer); }));
		}

		private void Run(Form dialog, Action<Form> answer)
		{
			try
			{
				if (answer == null)
					throw new InvalidOperationException("A dialog opened with no answer: " + dialog.Text);
				answer(dialog);
			}
			catch (Exception ex)
			{
				if (failure == null)
					failure = ex;
				dialog.Close();
			}
		}

		private void Closed(object sender, EventArgs e)
		{
			Form dialog = (Form) sender;
			if (!dialog.Visible)
			{
				dialog.VisibleChanged -= new EventHandler(Closed);
				answered.Remove(dialog);
			}
		}
	}
}
