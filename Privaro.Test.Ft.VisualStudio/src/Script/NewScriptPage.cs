/*
 * Wizard page where the user picks a script name and location. When the page is shown, SetVisible
 * sets the title and labels and proposes the first free default name in the wizard's target
 * folder. Each edit in the control calls ValidatePage, which finds the enclosing datastore, checks
 * the name and builds scriptFile. When validation stops early, scriptFile keeps its previous
 * value.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Script 
{
	public class NewScriptPage : WizardPage
	{
		private NewScriptPageControl pageControl = null;
		private FtDebug debug = new FtDebug("NewScriptPage");
		private String datastore;
		private String scriptFile;
		private String scriptName;
		private String location;

		public NewScriptPage() : base() 
		{
			pageControl = new NewScriptPageControl(this);
			SetControl(pageControl);
		}
		
		public override void SetVisible(bool visible)
		{
			if (visible) 
			{
				NewScriptWizard wiz = (NewScriptWizard)GetWizard();
				datastore = wiz.GetDatastore();
				// Trailing backslashes are removed so the later joins that add "\\" produce no
				// doubled separator.
				this.location = wiz.GetTarget().TrimEnd(new Char[] {'\\'});
				String browseDialogTitle = Message.Fmt("vs.newscriptpage.browsetitle");
				String browseDialogMessage = Message.Fmt("vs.newscriptpage.browsedesc");
				pageControl.SetParams(browseDialogTitle, browseDialogMessage);
				bool createEmpty = wiz.GetCreateEmpty();//empty vs recording
				if (createEmpty) 
				{
					if (FtDebug.DEBUG) 
					{
						debug.debug("Create empty script ");
					}
					SetTitle(Message.Fmt("vs.newscriptwizard.create_new_script_wiz_title"));
					SetDescription(Message.Fmt("vs.newscriptwizard.create_new_script_wiz_desc"));
					SetImage(2);
				} 
				else 
				{
					SetTitle(Message.Fmt("vs.newscriptwizard.record_new_script_wiz_title"));
					SetDescription(Message.Fmt("vs.newscriptwizard.record_new_script_wiz_desc"));
					SetImage(9);
				}

				pageControl.buttonBrowse.Text = Message.Fmt("vs.newscriptpage.browse");
				pageControl.scriptNameLabel.Text = Message.Fmt("vs.newscriptpage.script_name_label");
				pageControl.scriptLocationLabel.Text= Message.Fmt("vs.newscriptpage.script_location_label");

				//Bug# 346700 - Get the next unique DefaultScript name
				int count = 0;
				String newScriptName = null;
				bool nameTaken = true;
				// Counts up from 1 until no .vb file with the formatted default name exists in the
				// location, so the first free numbered name is proposed.
				while(nameTaken)
				{
					count++;
					newScriptName = Message.Fmt("vs.newscriptpage.default_script_name", count);
					nameTaken = File.Exists(location + "\\" + newScriptName + ".vb");
				}
				pageControl.scriptNameField.Text = newScriptName;	
				pageControl.scriptLocationField.Text = location;
			}
		}

		public override void PerformHelp() 
		{
			rational_ide.GetIDE().OpenHelp("SelectNewScriptAssetsPage.htm");
		}
		
		public String GetScriptFile() 
		{
			return scriptFile;
		}
		
		public String GetDatastore() 
		{
			return datastore;
		}

		public void ValidatePage() 
		{
			SetErrorMessage(null);
			String location = pageControl.GetLocation();
			String lang = FileManager.GetScriptLanguageSuffix("vb");
			try 
			{
				DirectoryInfo file =  new DirectoryInfo(location);
				datastore = null;
				try 
				{
					// Walks from the chosen folder up through its parents and takes the first
					// existing folder that is a valid datastore; any exception during the walk
					// counts as no datastore.
					while (file != null) 
					{
						if (file.Exists && DatastoreDefinition.IsValidDatastore(file.FullName)) 
						{
							datastore = file.FullName;
							break;
						}
						file = file.Parent;
					}
				} 
				catch (System.Exception) 
				{
					datastore = null;
				}
				// Outside a datastore the page returns with no error message set and scriptFile
				// unchanged.
				if (datastore == null) 
				{
					return;
				}
			}
			catch (System.Exception exc) 
			{
				SetErrorMessage(CreateMessage(exc));
				return;
			}
			try 
			{
				scriptName = pageControl.GetScriptName();
				if (scriptName.IndexOf('.') != -1) 
				{
					String msg = Message.Fmt("newscriptaction.hasdot");
					SetErrorMessage(msg);
					return;
				}
				ScriptDefinition.VerifyScriptName(scriptName, lang);
			} 
			catch (System.Exception exc) 
			{
				SetErrorMessage(CreateMessage(exc));
				return;
			}
						
			// E.g. location "C:\ds\Tests", name "Login" and suffix "vb" give
			// "C:\ds\Tests\Login.vb".
			scriptFile = location + "\\" + scriptName + "." + lang;	
		}

		/// <summary>
		/// For the remote exception type, the nested message is used, prefixed with the nested
		/// class name when that name lacks the checked prefix or the message is empty. Other
		/// exceptions fall back to ToString unless they are the test exception type with a
		/// non-empty message.
		/// </summary>
		private static String CreateMessage(System.Exception exc)
		{
			String msg = exc.Message;
			if (exc is RationalTestRemoteException)
			{
				//retrieve the server side exception class and message
				String msgClass = ((NestedException)exc).GetNestedExceptionName();
				msg = ((NestedException)exc).GetNestedExceptionMessage();
				if (!msgClass.StartsWith("com.rational.") || msg == null || msg.Equals(""))
				{
					msg = msgClass + "\r\n" + msg;
				}
			}
			else if (!(exc is RationalTestException) || msg == null || msg.Equals(""))
			{
				msg = exc.ToString();
			}
							
			return msg;
		}
	}
}
