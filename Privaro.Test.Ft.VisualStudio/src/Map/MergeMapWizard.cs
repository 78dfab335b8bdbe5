/*
 * Runs a one-page wizard that merges the selected scripts and maps into an existing map file
 * through the data store's client. A static flag shared by all instances records whether the
 * wizard is open, and PerformFinish and PerformCancel both clear it. PerformFinish reads the
 * page's selection with progress reporting, passes the files and the reconnect choice to
 * CombineMaps, and then reports the rest of the progress.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Services;
using Microsoft.Win32;
using EnvDTE;
using VSLangProj;

namespace Privaro.Test.Ft.VisualStudio.Map
{
	internal class MergeMapWizard : Wizard 
	{
		/// <summary>
		/// Shared by every instance; each read and write holds a lock on the type.
		/// </summary>
		private static bool bWizardOpen = false;
		private MergeMapSelectPage mergeMapSelectPage;
		private string datastore;
		private string mapFile;
		private DTE dte;

		private static bool SetWizardOpenFlag()
		{
			lock (typeof(MergeMapWizard))
			{
				if( bWizardOpen == true )
				{
					return false;
				}
				// The assignment yields true. A second caller gets false until the flag is
				// cleared.
				return( bWizardOpen = true );
			}
		}

		private static void UnsetWizardOpenFlag()
		{
			lock (typeof(MergeMapWizard))
			{
				bWizardOpen = false;
			}
		}

		public static bool IsMergeMapWizardOpen()
		{
			lock (typeof(MergeMapWizard))
			{
				return bWizardOpen;
			}
		}

		public MergeMapWizard(  DTE dte, string datastore , string mapFile ) : base()
		{
			this.datastore = datastore;
			this.mapFile = mapFile;
			this.dte = dte;
		}

		public override void AddPages()
		{
			mergeMapSelectPage = new MergeMapSelectPage( datastore );

			base.AddPage( mergeMapSelectPage );
		}

		public override bool PerformFinish()
		{
			// Cleared before any work, so it is already reset if the merge throws.
			UnsetWizardOpenFlag();
			
			UIFeedback monitor = new UIFeedback();
			try
			{
				// 2000 units in total. Up to about 1000 go to the selection walk, and the rest
				// come from GetWorkLeftSize.
				monitor.BeginTask( "" , 2000 );
				monitor.SubTask( Message.Fmt("vs.newmappage.process_files") , 0);
				PreferenceStore pst = PreferenceStore.GetPreferenceStore();
				// file stuff
				ArrayList fromFiles = mergeMapSelectPage.GetFromFilesArray( monitor );
				
				String fileName = mapFile;

				bool useNewMap = mergeMapSelectPage.GetUseMap();

				// merge the selected assets into the map
				monitor.SubTask(Message.Fmt("vs.mergemapwizard.process_files") , 0);
				int numOfScripts = fromFiles.Count;
				// With nothing selected, the client is not called and the map is left as it is.
				if (numOfScripts != 0)
				{
					string[] scripts = new String[numOfScripts];

					int index;
					for (index = 0 ; index < numOfScripts ; index++)
					{
						scripts[index] = (string) fromFiles[index];
					}
					// The map file name is passed as given. NewMapWizard strips the data store
					// prefix first.
					FtClientManager.GetClient( datastore, false ).CombineMaps( 	fileName,
																				scripts,
																				useNewMap);
				}
				int scalefactor = mergeMapSelectPage.GetWorkLeftSize();
				// Only half of what is left is reported. For 3 items that is 1001 / 2 = 500, so
				// the task ends at 1499 of 2000.
				monitor.Worked( scalefactor/2 );
			}
			catch (RationalTestRemoteException ex)
			{
				throw ex;
			}
			finally
			{  
				// Closes the progress task whether the merge succeeds or throws.
				monitor.Done();
			}

			return( true );
		}
		public override bool PerformCancel()
		{
			UnsetWizardOpenFlag();
			return( base.PerformCancel() );
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}

}
