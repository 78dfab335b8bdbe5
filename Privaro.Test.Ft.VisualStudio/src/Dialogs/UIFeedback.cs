using System;
using System.Drawing;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Services;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	/// <summary>
	/// A modeless progress window for work done on the IDE's own thread. Nothing is shown until
	/// BeginTask; every later call lets the window paint and take the user's Cancel, which
	/// CheckCancel then turns into a RationalCMInterruptedException. Done closes it.
	/// </summary>
	public class UIFeedback : IActionMonitor
	{
		private Form window;
		private Label taskLabel;
		private Label detailLabel;
		private ProgressBar progressBar;
		private Button cancelButton;
		private int total = -1;
		private int worked;
		private string detail = "";
		private bool canceled;

		public void BeginTask(string name, int totalWork)
		{
			BeginTask(name, totalWork, false);
		}

		public void BeginTask(string name, int totalWork, bool showCancel)
		{
			if (window == null)
				CreateWindow();
			taskLabel.Text = name;
			cancelButton.Visible = showCancel;
			total = totalWork;
			ShowProgress();
			window.Show();
			Pump();
		}

		/// <summary>Names the step now under way; the work given is the step's own, which the bar does not show.</summary>
		public void SubTask(string name, int work)
		{
			detail = name;
			ShowProgress();
			Pump();
		}

		public void Worked(int work)
		{
			worked = work;
			ShowProgress();
			Pump();
		}

		public void SetItemCount(int count, int weight)
		{
			total = count * weight;
			ShowProgress();
			Pump();
		}

		public void Verbose(string message)
		{
			detail = message;
			ShowProgress();
			Pump();
		}

		public void CheckCancel()
		{
			if (IsCanceled())
				throw new RationalCMInterruptedException();
		}

		public bool IsCanceled()
		{
			Pump();
			return canceled;
		}

		public void Done()
		{
			if (window == null)
				return;
			window.Close();
			window.Dispose();
			window = null;
		}

		private void ShowProgress()
		{
			if (window == null)
				return;
			detailLabel.Text = detail;
			if (total < 0)
			{
				progressBar.Style = ProgressBarStyle.Marquee;
				return;
			}
			progressBar.Style = ProgressBarStyle.Blocks;
			progressBar.Maximum = Math.Max(total, 1);
			progressBar.Value = Math.Max(0, Math.Min(worked, progressBar.Maximum));
		}

		/// <summary>Lets the window paint and handle its Cancel button while the caller works.</summary>
		private void Pump()
		{
			if (window != null)
				System.Windows.Forms.Application.DoEvents();
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			canceled = true;
			cancelButton.Enabled = false;
		}

		private void CreateWindow()
		{
			window = new Form();
			taskLabel = new Label();
			detailLabel = new Label();
			progressBar = new ProgressBar();
			cancelButton = new Button();

			taskLabel.Name = "taskLabel";
			taskLabel.SetBounds(12, 12, 376, 18);
			detailLabel.Name = "detailLabel";
			detailLabel.SetBounds(12, 34, 376, 18);
			progressBar.Name = "progressBar";
			progressBar.SetBounds(12, 58, 376, 18);
			cancelButton.Name = "cancelButton";
			cancelButton.Text = Message.Fmt("vs.uifeedback.cancel");
			cancelButton.SetBounds(313, 86, 75, 23);
			cancelButton.Click += new EventHandler(cancelButton_Click);

			window.Controls.Add(taskLabel);
			window.Controls.Add(detailLabel);
			window.Controls.Add(progressBar);
			window.Controls.Add(cancelButton);
			window.Name = "UIFeedback";
			window.Text = Message.Fmt("ide.tool_title");
			window.ClientSize = new Size(400, 121);
			window.FormBorderStyle = FormBorderStyle.FixedDialog;
			window.ControlBox = false;
			window.ShowInTaskbar = false;
			window.StartPosition = FormStartPosition.CenterScreen;
		}
	}
}
