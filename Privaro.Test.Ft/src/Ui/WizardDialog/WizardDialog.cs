/*
 * Shows an IWizard's pages in one modal form. The constructor sets itself as the wizard's
 * container, has the wizard add its pages, and hides every page's control in one panel sized to
 * the largest of them. It then shows the starting page. Moving to a page hides the old control,
 * shows the new one, and refreshes the banner and buttons from that page and the wizard; pages ask
 * for the same refresh through UpdateButtons and UpdateTitleBar. Finish stores the current page's
 * answer in finish and closes with OK, while Cancel closes through its button's DialogResult.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.Ui.WizardDialog
{
	/// <summary>
	/// The modal dialog that shows a wizard's pages one at a time, under a banner with the page's
	/// title, its description or error message, and its image, over Help, Back, Next, Finish and
	/// Cancel. Finish and Cancel only close it: whoever showed it then calls the wizard's
	/// PerformFinish or PerformCancel. The last page stays shown when it closes, so the dialog can
	/// be shown again as it was.
	/// </summary>
	public class WizardDialog : Form, IWizardContainer
	{
		/// <summary>
		/// The image list cuts its strip into squares of BANNER_IMAGE_SIZE, and PlaceControls
		/// derives every position from MARGIN and the button sizes.
		/// </summary>
		private const int BANNER_HEIGHT = 64;
		private const int BANNER_IMAGE_SIZE = 48;
		private const int MARGIN = 8;
		private const int BUTTON_WIDTH = 75;
		private const int BUTTON_HEIGHT = 23;

		private IWizard wizard;
		/// <summary>
		/// Null until a page is shown, and it stays null when the wizard has no pages;
		/// UpdateButtons and UpdateTitleBar then do nothing.
		/// </summary>
		private WizardPage currentPage;
		private bool finish;

		private Panel bannerPanel;
		private Label titleLabel;
		private Label messageLabel;
		private PictureBox imageBox;
		private ImageList bannerImages;
		private Label topRule;
		private Panel pagePanel;
		private Label bottomRule;
		private Button helpButton;
		private Button backButton;
		private Button nextButton;
		private Button finishButton;
		private Button cancelButton;

		/// <summary>
		/// Has the wizard add its pages, places every page's control on the dialog, and shows the
		/// first page.
		/// </summary>
		public WizardDialog(IWizard wizard)
		{
			this.wizard = wizard;
			InitializeComponent();
			// The container is set before AddPages, and refresh calls made while pages are being
			// added return early because no page is current yet.
			wizard.SetContainer(this);
			wizard.AddPages();
			Size pageSize = new Size(0, 0);
			for (WizardPage page = wizard.GetStartingPage(); page != null; page = wizard.GetNextPage(page))
			{
				Control control = page.GetControl();
				if (control == null)
					continue;
				control.Visible = false;
				control.Location = new Point(0, 0);
				pagePanel.Controls.Add(control);
				// The page area takes the largest width and the largest height over all controls,
				// so pages of 300x200 and 250x260 give 300x260.
				pageSize = new Size(Math.Max(pageSize.Width, control.Width), Math.Max(pageSize.Height, control.Height));
			}
			PlaceControls(pageSize);
			ShowPage(wizard.GetStartingPage());
		}

		/// <summary>True when the dialog last closed through Finish and the page accepted it.</summary>
		public bool GetFinish()
		{
			return finish;
		}

		public void UpdateButtons()
		{
			if (currentPage == null)
				return;
			backButton.Enabled = wizard.GetPreviousPage(currentPage) != null;
			nextButton.Enabled = currentPage.CanFlipToNextPage();
			finishButton.Enabled = wizard.CanFinish();
		}

		public void UpdateTitleBar()
		{
			if (currentPage == null)
				return;
			titleLabel.Text = currentPage.GetTitle();
			string error = currentPage.GetErrorMessage();
			bool isError = error != null && error.Length > 0;
			// A non-empty error message takes the description's place and turns red; an empty one
			// brings the description back.
			messageLabel.Text = isError ? error : currentPage.GetDescription();
			messageLabel.ForeColor = isError ? Color.Red : SystemColors.ControlText;
			int index = currentPage.GetImage();
			// An index outside the image list, such as -1, shows no image.
			imageBox.Image = index >= 0 && index < bannerImages.Images.Count ? bannerImages.Images[index] : null;
		}

		/// <summary>Leaves the current page for the given one, which is shown once its control is.</summary>
		private void ShowPage(WizardPage page)
		{
			// Back on the first page or Next on the last gives null, which leaves the current page
			// shown.
			if (page == null)
				return;
			if (currentPage != null)
			{
				currentPage.SetVisible(false);
				if (currentPage.GetControl() != null)
					currentPage.GetControl().Visible = false;
			}
			currentPage = page;
			if (page.GetControl() != null)
				page.GetControl().Visible = true;
			UpdateTitleBar();
			UpdateButtons();
			// The banner and buttons already match the new page by the time it is told it is
			// visible.
			page.SetVisible(true);
		}

		private void helpButton_Click(object sender, EventArgs e)
		{
			if (currentPage != null)
				currentPage.PerformHelp();
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			ShowPage(wizard.GetPreviousPage(currentPage));
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			ShowPage(wizard.GetNextPage(currentPage));
		}

		private void finishButton_Click(object sender, EventArgs e)
		{
			// With no current page, Finish counts as accepted. The dialog closes with OK whatever
			// the page answers, and finish keeps that answer for GetFinish.
			finish = currentPage == null || currentPage.PreProcessFinish();
			DialogResult = DialogResult.OK;
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(WizardDialog));
			bannerPanel = new Panel();
			titleLabel = new Label();
			messageLabel = new Label();
			imageBox = new PictureBox();
			bannerImages = new ImageList();
			topRule = new Label();
			pagePanel = new Panel();
			bottomRule = new Label();
			helpButton = new Button();
			backButton = new Button();
			nextButton = new Button();
			finishButton = new Button();
			cancelButton = new Button();
			SuspendLayout();

			bannerImages.ColorDepth = ColorDepth.Depth24Bit;
			bannerImages.ImageSize = new Size(BANNER_IMAGE_SIZE, BANNER_IMAGE_SIZE);
			bannerImages.Images.AddStrip((Image) resources.GetObject("bannerImages.Strip"));

			bannerPanel.BackColor = SystemColors.Window;
			titleLabel.Name = "titleLabel";
			titleLabel.Font = new Font(Font, FontStyle.Bold);
			messageLabel.Name = "messageLabel";
			imageBox.Name = "imageBox";
			imageBox.SizeMode = PictureBoxSizeMode.CenterImage;
			bannerPanel.Controls.Add(titleLabel);
			bannerPanel.Controls.Add(messageLabel);
			bannerPanel.Controls.Add(imageBox);
			topRule.BorderStyle = BorderStyle.Fixed3D;
			bottomRule.BorderStyle = BorderStyle.Fixed3D;
			pagePanel.Name = "pagePanel";

			helpButton.Name = "helpButton";
			helpButton.Text = Message.Fmt("vs.wizarddialog.help");
			helpButton.Click += new EventHandler(helpButton_Click);
			backButton.Name = "backButton";
			backButton.Text = Message.Fmt("vs.wizarddialog.back");
			backButton.Click += new EventHandler(backButton_Click);
			nextButton.Name = "nextButton";
			nextButton.Text = Message.Fmt("vs.wizarddialog.next");
			nextButton.Click += new EventHandler(nextButton_Click);
			finishButton.Name = "finishButton";
			finishButton.Text = Message.Fmt("vs.wizarddialog.finish");
			finishButton.Click += new EventHandler(finishButton_Click);
			cancelButton.Name = "cancelButton";
			cancelButton.Text = Message.Fmt("vs.wizarddialog.cancel");
			cancelButton.DialogResult = DialogResult.Cancel;

			Controls.Add(bannerPanel);
			Controls.Add(topRule);
			Controls.Add(pagePanel);
			Controls.Add(bottomRule);
			Controls.Add(helpButton);
			Controls.Add(backButton);
			Controls.Add(nextButton);
			Controls.Add(finishButton);
			Controls.Add(cancelButton);
			AcceptButton = finishButton;
			CancelButton = cancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Name = "WizardDialog";
			Text = Message.Fmt("ide.tool_title");
			ResumeLayout(false);
		}

		/// <summary>Lays the dialog out around a page area of the given size.</summary>
		private void PlaceControls(Size pageSize)
		{
			// The dialog is always wide enough for five buttons with margins, 5 * (75 + 8) + 8 =
			// 423: a 300-pixel page gives 423 and a 500-pixel page gives 516.
			int width = Math.Max(pageSize.Width + 2 * MARGIN, 5 * (BUTTON_WIDTH + MARGIN) + MARGIN);
			bannerPanel.SetBounds(0, 0, width, BANNER_HEIGHT);
			imageBox.SetBounds(width - BANNER_IMAGE_SIZE - MARGIN, MARGIN, BANNER_IMAGE_SIZE, BANNER_IMAGE_SIZE);
			titleLabel.SetBounds(MARGIN, MARGIN, width - BANNER_IMAGE_SIZE - 3 * MARGIN, 18);
			messageLabel.SetBounds(3 * MARGIN, 28, width - BANNER_IMAGE_SIZE - 5 * MARGIN, BANNER_HEIGHT - 28);
			topRule.SetBounds(0, BANNER_HEIGHT, width, 2);
			pagePanel.SetBounds(MARGIN, BANNER_HEIGHT + 2 + MARGIN, pageSize.Width, pageSize.Height);
			int y = pagePanel.Bottom + MARGIN;
			bottomRule.SetBounds(0, y, width, 2);
			y += 2 + MARGIN;
			helpButton.SetBounds(MARGIN, y, BUTTON_WIDTH, BUTTON_HEIGHT);
			// Cancel, Finish and Next are placed right to left from the right edge; at width 423
			// they start at 340, 257 and 174.
			int x = width - MARGIN - BUTTON_WIDTH;
			cancelButton.SetBounds(x, y, BUTTON_WIDTH, BUTTON_HEIGHT);
			x -= BUTTON_WIDTH + MARGIN;
			finishButton.SetBounds(x, y, BUTTON_WIDTH, BUTTON_HEIGHT);
			x -= BUTTON_WIDTH + MARGIN;
			nextButton.SetBounds(x, y, BUTTON_WIDTH, BUTTON_HEIGHT);
			// Back sits right against Next with no margin between them, starting at 99 when the
			// width is 423.
			x -= BUTTON_WIDTH;
			backButton.SetBounds(x, y, BUTTON_WIDTH, BUTTON_HEIGHT);
			// The client height ends one margin below the button row.
			ClientSize = new Size(width, y + BUTTON_HEIGHT + MARGIN);
		}
	}
}
