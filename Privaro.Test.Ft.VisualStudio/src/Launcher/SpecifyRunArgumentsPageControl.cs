/*
 * A WinForms control that collects the run options: program arguments, iteration count,
 * interactive mode and an ARM toggle. The owning wizard page fills its public labels and combos
 * with localized text and items. The control keeps the trimmed argument text and the last valid
 * iteration count in fields that its TextChanged handlers update, and its getters hand those
 * values back to the page. The interactive box starts from a stored option, and the ARM box starts
 * from the first line of a configuration file when that file exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

using System.IO;


namespace Privaro.Test.Ft.VisualStudio.Launcher
{
	/// <summary>
	/// Summary description for SpecifyRunArgumentsPageControl.
	/// </summary>
	internal class SpecifyRunArgumentsPageControl : System.Windows.Forms.UserControl
	{
		private static FtDebug debug = new FtDebug("SpecifyRunArgumentsPageControl");

		/// <summary>
		/// These are public so that the wizard page can set their text, items and enabled state
		/// directly.
		/// </summary>
		public System.Windows.Forms.ComboBox comboProgramArgs;
		public System.Windows.Forms.Label labelProgramArgs;
		public System.Windows.Forms.ComboBox comboBoxIterationCount;
		public System.Windows.Forms.Label labelIterationCount;
		public System.Windows.Forms.CheckBox chkInteractive;
		public System.Windows.Forms.Label chkInteractiveDesc;
		public System.Windows.Forms.Label chkArmDesc;
		public System.Windows.Forms.CheckBox armEnabled;
		/// <summary>
		/// Stays empty until the argument text changes, so the page skips saving when nothing was
		/// typed.
		/// </summary>
		private string args = "";
		/// <summary>
		/// Matches the "1" entry the page selects at index 0.
		/// </summary>
		private string iterationCount = "1";

		public SpecifyRunArgumentsPageControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.comboProgramArgs = new System.Windows.Forms.ComboBox();
			this.labelProgramArgs = new System.Windows.Forms.Label();
			this.labelIterationCount = new System.Windows.Forms.Label();
			this.comboBoxIterationCount = new System.Windows.Forms.ComboBox();
			this.chkInteractive = new System.Windows.Forms.CheckBox();
			this.chkInteractiveDesc = new System.Windows.Forms.Label();
			this.armEnabled = new System.Windows.Forms.CheckBox();
			this.chkArmDesc= new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// comboProgramArgs
			// 
			this.comboProgramArgs.Location = new System.Drawing.Point(8, 32);
			this.comboProgramArgs.Name = "comboProgramArgs";
			this.comboProgramArgs.Size = new System.Drawing.Size(360, 21);
			this.comboProgramArgs.TabIndex = 0;
			this.comboProgramArgs.TextChanged += new System.EventHandler(this.comboProgramArgs_TextChanged);
			this.comboProgramArgs.SelectedIndexChanged += new EventHandler(this.comboProgramArgs_SelectedIndexChanged);
			// 
			// labelProgramArgs
			// 
			this.labelProgramArgs.AutoSize = true;
			this.labelProgramArgs.Location = new System.Drawing.Point(8, 8);
			this.labelProgramArgs.Name = "labelProgramArgs";
			this.labelProgramArgs.Size = new System.Drawing.Size(95, 16);
			this.labelProgramArgs.TabIndex = 1;
			this.labelProgramArgs.Text = "labelProgramArgs";
			// 
			// labelIterationCount
			// 
			this.labelIterationCount.AutoSize = true;
			this.labelIterationCount.Location = new System.Drawing.Point(8, 64);
			this.labelIterationCount.Name = "labelIterationCount";
			this.labelIterationCount.Size = new System.Drawing.Size(99, 16);
			this.labelIterationCount.TabIndex = 2;
			this.labelIterationCount.Text = "labelIterationCount";
			// 
			// comboBoxIterationCount
			// 
			this.comboBoxIterationCount.Location = new System.Drawing.Point(8, 88);
			this.comboBoxIterationCount.Name = "comboBoxIterationCount";
			this.comboBoxIterationCount.Size = new System.Drawing.Size(360, 21);
			this.comboBoxIterationCount.TabIndex = 3;
			this.comboBoxIterationCount.TextChanged += new EventHandler(this.comboBoxIterationCount_TextChanged);
			// 
			// chkInteractive
			// 
			this.chkInteractive.Checked = OptionManager.GetBoolean("rt.perform_playback_in_interactive_mode");
			this.chkInteractive.Location = new System.Drawing.Point(8, 120);
			this.chkInteractive.Name = "chkInteractive";
			this.chkInteractive.Size = new System.Drawing.Size(504, 20);
			this.chkInteractive.TabIndex = 4;
			this.chkInteractive.Text = "chkInteractive";
			this.chkInteractive.CheckedChanged += new System.EventHandler(this.chkInteractive_CheckedChanged);
			// 
			// chkInteractiveDesc
			// 
			this.chkInteractiveDesc.Location = new System.Drawing.Point(8, 145);
			this.chkInteractiveDesc.Name = "chkInteractiveDesc";
			this.chkInteractiveDesc.Size = new System.Drawing.Size(504, 50);
			this.chkInteractiveDesc.TabIndex = 0;
			this.chkInteractiveDesc.Text = "chkInteractiveDesc";
			if(System.IO.File.Exists(ArmRFTConstants.ARM_CONFIGURE_FILE))
			{
				string armConfigInfo = null;
				StreamReader armConfigFileReader = null;
				try
				{
					armConfigFileReader = new StreamReader(ArmRFTConstants.ARM_CONFIGURE_FILE);
					armConfigInfo = armConfigFileReader.ReadLine();
					if(FtDebug.DEBUG)debug.Debug("Got Access to the ARM streamReader");
				}
				catch (UnauthorizedAccessException uae)
				{
					if(FtDebug.DEBUG)debug.Debug(@"UnauthorizedAccessException occured : " +uae);
				}
				catch (IOException ioe)
				{
					if(FtDebug.DEBUG)debug.Debug(@"IOException occured while accessing config : " +ioe);
				}
				catch (Exception e)
				{
					if(FtDebug.DEBUG)debug.Debug(@"Exception occured while accessing config file : "+e);
				}
				finally
				{
					if(armConfigFileReader != null)
					{
						try
						{
							armConfigFileReader.Close();
						}
						catch(Exception e)
						{
							if(FtDebug.DEBUG)debug.Debug(@"Exception occured while closing the armConfigFileReader : "+e);
						}
					}
				}

				if(armConfigInfo != null)
				{
					if(armConfigInfo.Equals(ArmRFTConstants.ARM_CONFIGURE_ENABLE))
					{
						this.armEnabled.Checked = true;
						this.armEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
					}
					else if(armConfigInfo.Equals(ArmRFTConstants.ARM_CONFIGURE_DISABLE))
					{
						this.armEnabled.Checked = false;
						this.armEnabled.CheckState = System.Windows.Forms.CheckState.Unchecked;
					}
				}
				else
				{
					this.armEnabled.Checked = false;
					this.armEnabled.CheckState = System.Windows.Forms.CheckState.Unchecked;
				}
			}
			else
			{
				this.armEnabled.Checked = false;
				this.armEnabled.CheckState = System.Windows.Forms.CheckState.Unchecked;
			}
			this.armEnabled.Location = new System.Drawing.Point(8, 195);
			this.armEnabled.Name = "armEnabled";
			this.armEnabled.Size = new System.Drawing.Size(504, 20);
			this.armEnabled.TabIndex = 5;
			this.armEnabled.Text = Message.Fmt("vs.runmode.arm_label");
			this.armEnabled.CheckedChanged += new System.EventHandler(this.armEnabled_CheckedChanged);
			
			this.chkArmDesc.Location = new System.Drawing.Point(8, 215);
			this.chkArmDesc.Name = "chkArmDesc";
			this.chkArmDesc.Size = new System.Drawing.Size(504, 50);
			this.chkArmDesc.TabIndex = 0;
			this.chkArmDesc.Text = Message.Fmt("vs.runmode.arm_desc");

			// 
			// SpecifyRunArgumentsPageControl
			// 
			this.Controls.Add(this.armEnabled);
			this.Controls.Add(this.chkArmDesc);
			this.Controls.Add(this.chkInteractive);
			this.Controls.Add(this.chkInteractiveDesc);

			this.Controls.Add(this.comboBoxIterationCount);
			this.Controls.Add(this.labelIterationCount);
			this.Controls.Add(this.labelProgramArgs);
			this.Controls.Add(this.comboProgramArgs);
			this.Name = "SpecifyRunArgumentsPageControl";
			this.Size = new System.Drawing.Size(520, 270);
			this.ResumeLayout(false);
		}
		private void comboProgramArgs_TextChanged(object sender, System.EventArgs e)
		{
			// Trimming turns " -x " into "-x" and turns whitespace-only text into "".
			this.args = this.comboProgramArgs.Text.Trim();
		}

		private void comboProgramArgs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// The text must be all digits or a case-insensitive prefix of the localized "all" word. A
		/// full match is stored as "All"; a partial prefix keeps the last valid count. For example
		/// "12" is stored, "Al" keeps the old value, and "1x" shows an error and keeps the old
		/// value.
		/// </summary>
		private void comboBoxIterationCount_TextChanged(object sender, System.EventArgs e)
		{
			bool invalid = false;
			string dpAll = Message.Fmt("dpiterationcount.dp_all");
			string count = this.comboBoxIterationCount.Text;
			int length = count.Length;
			// Char.IsNumber also accepts non-ASCII numeric characters, not only the digits 0 to 9.
			for(int i=0;i<length;i++)
			{
				if(!Char.IsNumber(count, i))
				{
					// The compare uses the typed length, so it only tests whether the input starts
					// the "all" word.
					if(String.Compare(dpAll, 0, count, 0, length,true) == 0)
					{
						if(dpAll.Length == length)
						{
							// A full match is stored as the fixed word "All", whatever the
							// localized spelling is.
							count = "All";
						}
						else
						{
							// A partial prefix keeps the last valid count.
							invalid = true;
						}
					}
					else
					{
						invalid = true;
						// The message quotes the whole typed text, for example "1x".
						String msg  = Message.Fmt("integerdisplay.keytyped.errormsg",count);
						MessageBox.Show(msg, Message.Fmt("ide.error_title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					break;
				}
			}
			// An empty text has no characters to check, so it is stored as the count.
			if (!invalid)
			{
				this.iterationCount = count;
			}
		}
		public string GetArguments()
		{
			return this.args;
		}

		public string GetIterationCount()
		{
			return this.iterationCount;
		}
		public bool IsInteractive()
		{
			return chkInteractive.Checked;
		}
		public bool IsArmEnabled()
		{
            return armEnabled.Checked;
		}
		private void chkInteractive_CheckedChanged(object sender, System.EventArgs e)
		{
			if(chkInteractive.Checked)
			{
				chkInteractiveDesc.Text=Message.Fmt("vs.runmode.interactivedesc");
			}
			else
			{
				chkInteractiveDesc.Text=Message.Fmt("vs.runmode.non_interactivedesc");
			}
		}

		
		private void armEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
		}
	}
}
