namespace Privaro.Test.Ft.VisualStudio.Cm{
    /// <summary>
    /// This class is returned by the FileVBMaker Class instantiate method. It handles a Visual basic file without using the editor
    /// </summary>

    public class FileVBNoEditor : FileCommon, IFileContent {
	public FileVBNoEditor(string sLocation):base(sLocation) {}

        /// <summary>
        /// This method updates the package name contained within the class object.
        /// </summary>
        /// <param name="sOldName">Old package name</param>
        /// <param name="sNewName">New package name</param>

        public void Update(string sOldName, string sNewName) {
            ReplaceNoEditor(PackageName2ClassName(sOldName), PackageName2ClassName(sNewName));
        }
    }
}
