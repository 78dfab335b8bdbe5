/*
 * Lists the data store's scripts and shared maps as a wizard page and turns the user's selection
 * into the file names that a map merge is given. SetVisible sets the page texts and loads the list
 * each time the page is shown. GetFromFilesArray then walks the selected items, calls
 * CheckoutIfNecessary on each selected script and reports progress to the monitor it is given.
 * GetWorkLeftSize reads the counts that GetFromFilesArray stored, so it must be called after it.
 */
using System.Collections;
using System.Windows.Forms;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Map
{
	/// <summary>
	/// This page lets tests and maps be selected for merging
	///   into a map
	/// </summary>
	class MergeMapSelectPage : WizardPage
	{
		/// <summary>
		/// The selection count, set by GetFromFilesArray and read afterwards by GetWorkLeftSize.
		/// </summary>
		int monitorWorkSize;
		/// <summary>
		/// Progress units reported for each selected item, so that all selections together use
		/// about 1000 units.
		/// </summary>
		int monitorIncrement;
		string datastore;

		MergeMapSelectPageControl pageControl = null;
		bool isVisible = false;

		public MergeMapSelectPage( string datastore ) : base()
		{
			this.datastore = datastore;

			pageControl = new MergeMapSelectPageControl();
			SetControl( pageControl );
		}

		/// <summary>
		/// Sets up the page's texts and list when it is shown
		/// </summary>
		/// <param name="visible">Is the page being shown?</param>
		public override void SetVisible( bool visible )
		{  
			isVisible = visible;
			if ( visible == true ) 
			{
				// set some properties of the page before showing it
				SetTitle( Message.Fmt("vs.mergemapselectpage.title") );
				SetDescription( Message.Fmt("vs.mergemapselectpage.desc") ); 
				SetImage( 5 );

				pageControl.checkReconnect.Text = Message.Fmt( "vs.mergemapselectpage.checkreconnect" );
				LoadListView();
			}
		}

		public ArrayList GetFromFilesArray( IActionMonitor monitor )
		{
			ArrayList fileArray = new ArrayList(32);
			ListView.SelectedListViewItemCollection assetListItems = pageControl.listAssets.SelectedItems;
			if (assetListItems == null)
			{
				monitorWorkSize = 0;
			}
			else
			{
				monitorWorkSize =  assetListItems.Count;
			}
			// Spreads 1000 units over the selection. For example, 3 items give 1000 / 3 = 333
			// each, which is 999 in total. With no selection, or with 1000 or more items, each
			// item counts 1.
			if (monitorWorkSize < 1000 && monitorWorkSize > 0)
			{
				monitorIncrement = 1000 / monitorWorkSize;
			}
			else
			{
				monitorIncrement = 1 ;
			}

			IEnumerator enumerator = assetListItems.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				ListViewItem item = (ListViewItem) enumerator.Current;
				string file = null;
				// The tag is the asset type that LoadListView stored on the item, so this cast
				// relies on every item coming from that method.
				if ((CopyTestObjectsAssetType) item.Tag == CopyTestObjectsAssetType.SCRIPT)
				{
					string testName = item.Text;
					ScriptDefinition srcSd = ScriptDefinition.Load(datastore,testName);
					CMScriptTransaction srcCMScript = new CMScriptTransaction(srcSd);
					srcCMScript.CheckoutIfNecessary("",true,false);
					// The file passed on is the data store relative name of the script's definition.
					file = FileManager.GetDataStoreRelativeName(testName,FileManager.SCRIPT_DEFINITION);
				}
				else
				{
					// Maps are passed on by the name that GetSharedMaps listed.
					file = item.Text;
				}
				if (file != null)
				{
					fileArray.Add(file);
				}
				// Progress advances once for each selected item, whatever its type.
				monitor.Worked(monitorIncrement);
			}

			return fileArray;
		}

		private void LoadListView()
		{
			DatastoreDefinition source = DatastoreDefinition.Get(datastore);
			DatastoreDefinition.Refresh(datastore);
			// Scripts are added first, with image index 1. Maps follow with image index 0. The
			// tag, not the icon, is what GetFromFilesArray checks.
			IEnumerator srcScriptEnumerator = source.GetScripts();

			if( srcScriptEnumerator != null )
			{
				srcScriptEnumerator.Reset();
				while( srcScriptEnumerator.MoveNext() == true )
				{
					string scriptName = (string) srcScriptEnumerator.Current;
					ListViewItem lvi = new ListViewItem(scriptName,1);
					pageControl.listAssets.Items.Add(lvi);
					lvi.Tag = CopyTestObjectsAssetType.SCRIPT;
				}
			}

			//
			// list the maps
			//
			IEnumerator srcMapEnumerator = source.GetSharedMaps();
			if (srcMapEnumerator != null)
			{
				srcMapEnumerator.Reset();
				while( srcMapEnumerator.MoveNext() == true )
				{
					string mapName = (string) srcMapEnumerator.Current;
					ListViewItem lvi = new ListViewItem(mapName,0);
					pageControl.listAssets.Items.Add(lvi);
					lvi.Tag = CopyTestObjectsAssetType.MAP;
				}
			}
		}

		public int GetWorkLeftSize()
		{
			if (monitorWorkSize >= 1000)
			{
				return 1000;
			}
			else
			{
				// Returns the part of the wizard's 2000 units that the selection walk did not use.
				// For example, 3 items at 333 each give 2000 - 999 = 1001, and no selection gives
				// 2000.
				return 2000 - monitorIncrement * monitorWorkSize;
			}
		}

		public bool GetUseMap()
		{
			// True only while the reconnect box is both checked and enabled.
			return pageControl.GetUseMap();
		}

		public override void PerformHelp() 
		{
			rational_ide.GetIDE().OpenHelp( "MergeMapSelectPage.htm" );
		}
	}
}
