/*
 * Provides NewScriptWizard with the map, helper superclass, datapool and iterator choices for a
 * new script. SetVisible fills the page's control each time the page is shown, reading the
 * datastore from the owning wizard and loading defaults remembered for that datastore. The getters
 * return the control's values while the page is visible and fall back to stored preferences, or to
 * "", when it is not. When the remember boxes are ticked, the map and helper choices are saved per
 * datastore. Stored defaults that name a file no longer on disk are cleared and replaced by the
 * local map or the base superclass.
 */
namespace Privaro.Test.Ft.VisualStudio.Script
{
    using System;
    using System.IO;

    using Privaro.Test.Ft.Datapool;
    using Privaro.Test.Ft.Script.Impl;
    using Privaro.Test.Ft.Services.Ide;
    using Privaro.Test.Ft.Util;
    using Privaro.Test.Ft.VisualStudio.Project;
    using Privaro.Test.Ft.Ui.WizardDialog;

    /// <summary>
    /// Summary description for SelectNewScriptAssetsPage.
    /// </summary>
    internal class SelectNewScriptAssetsPage : WizardPage
    {
        private string[] iteratorDescriptions;
        private SelectNewScriptAssetsPageControl pageControl = null;

        /// <summary>
        /// A localized label that also serves as the "local map" value; GetDefaultMap compares
        /// stored names against it.
        /// </summary>
        private string LOCAL_MAP = Message.Fmt("vs.local_map");
        private string LOCAL_DATAPOOL = Message.Fmt("vs.local_datapool");
        /// <summary>
        /// Set by SetVisible; while false, the getters skip the control and use stored preferences
        /// instead.
        /// </summary>
        private bool isVisible = false;
        /// <summary>
        /// Stays null until the page is first shown, so a getter called before that passes null to
        /// the preference lookups.
        /// </summary>
        private string datastore = null;

        public SelectNewScriptAssetsPage()
            : base()
        {
            pageControl = new SelectNewScriptAssetsPageControl();
            SetControl(this.pageControl);
        }

        public override void SetVisible(bool visible)
        {
            isVisible = visible;
            if (visible)
            {
                // The cast requires this page to belong to a NewScriptWizard; any other owner
                // throws an InvalidCastException here.
                NewScriptWizard wizard = (NewScriptWizard)GetWizard();
                datastore = wizard.GetDatastore();

                string superclass = "PrivaroTestScript";
                string datapool = LOCAL_DATAPOOL;
                // The language passed to the control is fixed to "vb", whatever language the
                // wizard was given.
                pageControl.SetParams(datastore, "vb", LOCAL_MAP,
                    superclass, datapool,
                    FileManager.GetScriptLanguageSuffix("vb"));

                SetTitle(Message.Fmt("vs.selectnewscriptassetspage.title"));
                SetDescription(Message.Fmt("vs.selectnewscriptassetspage.desc"));

                bool createEmpty = wizard.GetCreateEmpty();
                // Picks the page image by index: 2 for an empty script, 9 for one that will be
                // recorded.
                if (createEmpty)
                {
                    SetImage(2);
                }
                else
                {
                    SetImage(9);
                }
                pageControl.selectMapLabel.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.selectmaplabel");

                string map = this.GetDefaultMap(datastore);
                pageControl.mapField.Text = map;
                pageControl.browseForMapButton.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.browsemaplabel");

                pageControl.selectSuperClassLabel.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.selectsuperslasslabel");
                string helper = this.GetDefaultHelper(datastore);
                pageControl.superClassField.Text = helper;
                pageControl.browseForSuperClassButton.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.browseclasslabel");

                pageControl.selectDatapoolLabel.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.selectdatapoollabel");
                string defaultDatapool = this.GetDefaultDatapool(datastore);
                pageControl.datapoolField.Text = defaultDatapool;
                pageControl.browseForDatapoolButton.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.browsedatapoollabel");

                pageControl.labelIteratorClass.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.selectiteratorlabel");
                iteratorDescriptions = this.GetIteratorDescriptions();
                // The items are refilled on every show, so showing the page again lists each
                // entry once. Index 0 throws if no iterators are registered.
                pageControl.comboBoxIteratorClass.Items.Clear();
                pageControl.comboBoxIteratorClass.Items.AddRange(iteratorDescriptions);
                pageControl.comboBoxIteratorClass.SelectedIndex = 0;
                pageControl.comboBoxIteratorClass.Text = iteratorDescriptions[0];

                pageControl.labelRememberSettings.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.defaults");

                pageControl.checkMapDefault.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.checkmapdefault");
                pageControl.checkSuperClassDefault.Text = Message.Fmt(
                    "vs.selectnewscriptassetspage.checksuperclassdefault");
            }
        }

        public override void PerformHelp()
        {
            rational_ide.GetIDE().OpenHelp("SelectTestObjectMapHelp.htm");
        }

        /// <summary>
        /// Maps the combo text back to an iterator class name, comparing descriptions
        /// case-insensitively. Text that matches no description is returned unchanged, and "" is
        /// returned while the page is hidden.
        /// </summary>
        public string GetIteratorClass()
        {
            if (isVisible)
            {
                string iteratorClass = pageControl.comboBoxIteratorClass.Text;
                DatapoolFactory.IteratorClassName[] iterators =
                    DatapoolFactory.Get().GetIteratorClassNames();
                for (int i = 0; i < iterators.Length; i++)
                {
                    if (String.Compare(iterators[i].GetDescription(), iteratorClass, true) == 0)
                    {
                        iteratorClass = iterators[i].GetName();
                        break;
                    }
                }
                return iteratorClass;
            }
            return "";
        }

        /// <summary>
        /// Returns the description rather than the class name; NewScriptWizard.PerformFinish does
        /// the lookup to a class name itself.
        /// </summary>
        public string GetScriptIterator()
        {
            return pageControl.GetIteratorDescription();
        }

        private string[] GetIteratorDescriptions()
        {
            DatapoolFactory.IteratorClassName[] iterators =
                DatapoolFactory.Get().GetIteratorClassNames();
            // A null list from the factory yields an empty array rather than an exception.
            int count = (iterators != null ? iterators.Length : 0);
            string[] retVal = new string[count];
            for (int i = 0; i < count; i++)
            {
                retVal[i] = iterators[i].GetDescription();
            }
            return retVal;
        }

        private string GetDefaultMap(string datastore)
        {
            // 130190 Run And cover returns non-existant map from preference file

            string default_name = Datastore.GetDefaultMapName(datastore);

            if (default_name == null || default_name.Equals(""))
            {
                default_name = LOCAL_MAP;
            }

            // Any name other than the local map is read as a path relative to the datastore and
            // joined to it without a separator. For example, the stored "\maps\a.map" with
            // datastore "C:\ds" checks "C:\ds\maps\a.map", which works because GetMap stores names
            // with a leading backslash.
            if (default_name.Equals(LOCAL_MAP))
            {
                return LOCAL_MAP;
            }
            else
            {
                FileInfo map_file = new FileInfo(datastore + default_name);
                if (map_file.Exists)
                {
                    return default_name;
                }
                else
                {
                    // A stored default whose file is gone is cleared, so later shows of the page
                    // do not offer it again.
                    Datastore.ClearDefaultMapName(datastore);
                    return LOCAL_MAP;
                }
            }
        }

        private string GetDefaultHelper(string datastore)
        {
            // 130190 Run And cover returns non-existant helper (superclass) from preference file
            string default_name = ScriptPreferences.GetScriptPreferences().GetHelperSuperclass(datastore);

            if (default_name == null || default_name.Equals(""))
            {
                default_name = "PrivaroTestScript";
            }

            if (default_name.Equals("PrivaroTestScript"))
            {
                return default_name;
            }
            else
            {
                // Turns a dotted class name into a file path, so "lib.Base" under datastore
                // "C:\ds" becomes "C:\ds/lib/Base." followed by the vb script suffix.
                FileInfo helper_file = new FileInfo(datastore + "/"
                    + default_name.Replace('.', '/') + "." +
                     FileManager.GetScriptLanguageSuffix("vb"));
                if (helper_file.Exists)
                {
                    return default_name;
                }
                else
                {
                    // A missing helper file resets the stored superclass to "", and the next
                    // lookup then falls back to the base superclass.
                    ScriptPreferences.GetScriptPreferences().SetHelperSuperclass(
                        datastore, "");
                    return "PrivaroTestScript";
                }
            }
        }

        /// <summary>
        /// Always returns the local datapool label; the datastore argument is not used.
        /// </summary>
        private string GetDefaultDatapool(string datastore)
        {
            return LOCAL_DATAPOOL;
        }

        public string GetMap()
        {
            if (isVisible)
            {
                string map = pageControl.GetMap();
                // Saving is a side effect of the getter, so each call while the box is ticked
                // rewrites the preference.
                if (pageControl.GetRememberMap())
                {
                    if (map != "")
                    {
                        // Normalizes a remembered map to exactly one leading backslash:
                        // "maps\a.map\" becomes "\maps\a.map". That normalized value is also what
                        // gets returned, while an unremembered map is returned as typed.
                        map = "\\" + map.Trim('\\');
                    }
                    Datastore.SetDefaultMapName(datastore, map);
                }
                return map;
            }
            else
                return Datastore.GetDefaultMapName(datastore);
        }

        public string GetHelperName()
        {
            if (isVisible)
            {
                string helper = pageControl.GetHelperName();
                // When the box is ticked, the helper is saved exactly as entered, with no
                // existence check; GetDefaultHelper checks it the next time the page is shown.
                if (pageControl.GetRememberHelperName())
                {
                    ScriptPreferences.GetScriptPreferences().SetHelperSuperclass(
                        datastore, helper);
                }
                return helper;
            }
            return ScriptPreferences.GetScriptPreferences().GetHelperSuperclass(
                datastore);
        }

        public string GetDatapool()
        {
            // A hidden page gives "" instead of the stored default that GetMap and GetHelperName
            // fall back to.
            if (isVisible)
            {
                return pageControl.GetDatapool();
            }
            return "";
        }
    }
}
