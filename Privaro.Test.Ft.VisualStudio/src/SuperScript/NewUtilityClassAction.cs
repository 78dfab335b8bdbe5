namespace Privaro.Test.Ft.VisualStudio.SuperScript
{
	using System;
	using System.Windows.Forms;
	using Privaro.Test.Ft.Application;
	using Privaro.Test.Ft.VisualStudio.Dialogs;

	using System.IO;

	/// <summary>
	/// This class is responsible for creating a new utility class in a Test Datastore.
	/// </summary>
	public class NewUtilityClassAction
	{
		private String datastore;					// Local variables holding the arguments.
		private String classFile;
		private String lang;

		public NewUtilityClassAction(String datastore, String classFile, String lang)
		{
			this.datastore = datastore;
			this.classFile = classFile;
			this.lang = lang;
		}

		/// <summary>
		/// The work is done in here.  Although we are runnable, we do not actually provide
		/// instantiation of a new thread in this method.  We only duplicate the runnable interface
		/// standard method name.
		/// </summary>
		public bool Run()
		{
			try
			{
				FileInfo slf = new FileInfo(this.classFile);
				String className = slf.FullName.Substring(this.datastore.Length);
				className = className.Substring(0, className.Length - slf.Extension.Length);
				className = className.Replace(Path.DirectorySeparatorChar.ToString(), ".").Trim(new Char[] {'.'});
				FtClientManager.GetClient(this.datastore, false).CreateUtilityClass(className, this.lang);
				return true;
			}
			catch (Exception e)
			{
				// Any failure is shown to the user and reported to the caller as false.
				UIMessage uiMessage = new UIMessage();
				uiMessage.ShowThrowableAsError(e);
				return false;
			}
		}
	}

}
