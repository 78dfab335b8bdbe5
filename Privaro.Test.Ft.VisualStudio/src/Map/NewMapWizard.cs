/*
 * Creates a new map file in a one-page wizard, either empty or filled from the scripts and maps
 * selected on its page. PerformFinish gets the selected files with progress reporting and makes
 * the map name relative to the data store. It then calls CreateMap when nothing is selected, or
 * CombineMaps otherwise, and can store the map as the data store's default in the preference
 * store. A static flag shared by all instances records whether the wizard is open, and finishing
 * or cancelling clears it.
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
	internal class NewMapWizard : Wizard 
	{
		private static bool bWizardOpen = false;
		private NewMapCopyTestObjectsPage newMapCopyTestObjectsPage;
		private string datastore;
		private string mapFile;
		private DTE  dte;

		private static bool SetWizardOpenFlag()
		{
			lock (typeof(NewMapWizard))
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
			lock (typeof(NewMapWizard))
			{
				bWizardOpen = false;
			}
		}

		public static bool IsNewMapWizardOpen()
		{
			lock (typeof(NewMapWizard))
			{
				return bWizardOpen;
			}
		}

		public NewMapWizard(  DTE dte, string datastore , string mapFile ) : base()
		{
			this.datastore = datastore;
			this.mapFile = mapFile;
			this.dte = dte;

		}

		public override void AddPages()
		{
			newMapCopyTestObjectsPage = new NewMapCopyTestObjectsPage( datastore );

			base.AddPage( newMapCopyTestObjectsPage );
		}

		public override bool PerformFinish()
		{
			// Cleared before any work, so it is already reset if map creation throws.
			UnsetWizardOpenFlag();
			
			UIFeedback monitor = new UIFeedback();
			try
			{
				monitor.BeginTask( "" , 2000 );
				monitor.SubTask( Message.Fmt("vs.newmapwizard.process_files") , 0);
				PreferenceStore pst = PreferenceStore.GetPreferenceStore();

				ArrayList fromFiles = newMapCopyTestObjectsPage.GetFromFilesArray( monitor );
				
				String fileName = mapFile;

				bool useNewMap = newMapCopyTestObjectsPage.GetUseNewMap();

				// create a new map
				monitor.SubTask(Message.Fmt("vs.newmapwizard.creating") , 0);
				int numOfScripts = fromFiles.Count;
				// Drops the first datastore.Length characters, so mapFile must begin with the data
				// store path. For example, a data store string of 5 characters removes the first
				// 5. A name shorter than the data store string makes Substring throw.
				fileName = fileName.Substring(datastore.Length);

				// With no selection, CreateMap is given null in place of a source, which gives an
				// empty map.
				if (numOfScripts == 0)
				{
					FtClientManager.GetClient( datastore, false ).CreateMap( null, fileName );
				}
				else
				{
					string[] scripts = new String[numOfScripts];

					int index;
					for (index = 0 ; index < numOfScripts ; index++)
					{
						scripts[index] = (string) fromFiles[index];
					}
					FtClientManager.GetClient( datastore, false ).CombineMaps( 	fileName,
						scripts,
						useNewMap);
				}
				int scalefactor = newMapCopyTestObjectsPage.GetWorkLeftSize();
				// What is left is reported in two halves, around the default-map step. For 4
				// items, 1000 / 2 = 500 twice, which brings the task to 2000.
				monitor.Worked( scalefactor/2 );
				//set map file as the active map
				if (newMapCopyTestObjectsPage.GetMakeMapAsDefault())
				{
					// The key is the fixed prefix joined to the data store string, and the value
					// is the data-store-relative map name.
					pst.SetValue( "datastore.default.map" + datastore, fileName );
				}
				monitor.Worked( scalefactor/2 );
			}
			catch (RationalTestRemoteException ex)
			{
				throw ex;
			}
			finally
			{  
				// Closes the progress task whether creation succeeds or throws.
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
