// Stand-in for Visual Studio's Solution Explorer: the tree of the solution, its projects, and in
// each project the folders and files under the project's folder, a file named without its suffix
// as the datastore's project shows its scripts. One item at a time is selected.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using EnvDTE;

namespace StandIn.VisualStudio
{
	internal sealed class UIHierarchy
	{
		private readonly Solution solution;
		// The path of names of the selected item.
		internal string selected;

		public UIHierarchy(Solution solution)
		{
			this.solution = solution;
		}

		private UIHierarchyItem Root
		{
			get { return new UIHierarchyItem(this, solution.Name, solution.Name, null, null); }
		}

		internal List<UIHierarchyItem> ProjectItems(UIHierarchyItem root)
		{
			List<UIHierarchyItem> items = new List<UIHierarchyItem>();
			foreach (Project project in solution.Projects.list)
				items.Add(new UIHierarchyItem(this, project.Name, root.Path + "\\" + project.Name, project.Folder, project.FullName));
			return items;
		}

		public UIHierarchyItems UIHierarchyItems
		{
			get { return new UIHierarchyItems(new List<UIHierarchyItem>(new UIHierarchyItem[] {Root})); }
		}

		/// <summary>The item at the path of names, the solution's first.</summary>
		public UIHierarchyItem GetItem(string names)
		{
			string[] path = names.Split('\\');
			UIHierarchyItem item = Root;
			if (!String.Equals(path[0], item.Name, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("Invalid index: " + names);
			for (int i = 1; i < path.Length; i++)
				item = new UIHierarchyItems(item.Children()).Item(path[i]);
			return item;
		}
	}

	internal sealed class UIHierarchyItems
	{
		private readonly List<UIHierarchyItem> list;

		public UIHierarchyItems(List<UIHierarchyItem> list)
		{
			this.list = list;
		}

		public UIHierarchyItem Item(object index)
		{
			if (index is int && (int)index >= 1 && (int)index <= list.Count)
				return list[(int)index - 1];
			foreach (UIHierarchyItem item in list)
			{
				if (String.Equals(item.Name, index as string, StringComparison.OrdinalIgnoreCase))
					return item;
			}
			throw new ArgumentException("Invalid index: " + index);
		}

		public IEnumerator GetEnumerator()
		{
			List<EnvDTE.UIHierarchyItem> items = new List<EnvDTE.UIHierarchyItem>();
			foreach (UIHierarchyItem item in list)
				items.Add(ComProxy.Wrap<EnvDTE.UIHierarchyItem>(item));
			return items.GetEnumerator();
		}
	}

	internal sealed class UIHierarchyItem
	{
		private readonly UIHierarchy tree;
		internal readonly string Name;
		internal readonly string Path;
		// The folder the item stands for (null for the solution and for a file), and the project
		// file, which the tree does not show.
		private readonly string folder;
		private readonly string projectFile;

		public UIHierarchyItem(UIHierarchy tree, string name, string path, string folder, string projectFile)
		{
			this.tree = tree;
			Name = name;
			Path = path;
			this.folder = folder;
			this.projectFile = projectFile;
		}

		internal List<UIHierarchyItem> Children()
		{
			if (folder == null)
				return Path.IndexOf('\\') < 0 ? tree.ProjectItems(this) : new List<UIHierarchyItem>();
			List<UIHierarchyItem> items = new List<UIHierarchyItem>();
			List<string> names = new List<string>();
			string[] folders = Directory.GetDirectories(folder);
			string[] files = Directory.GetFiles(folder);
			Array.Sort(folders, StringComparer.OrdinalIgnoreCase);
			Array.Sort(files, StringComparer.OrdinalIgnoreCase);
			foreach (string child in folders)
				items.Add(new UIHierarchyItem(tree, DevEnv.FileName(child), Path + "\\" + DevEnv.FileName(child), child, projectFile));
			foreach (string file in files)
			{
				string name = System.IO.Path.GetFileNameWithoutExtension(DevEnv.FileName(file));
				if (DevEnv.Normalize(file) != DevEnv.Normalize(projectFile) && !names.Contains(name))
				{
					names.Add(name);
					items.Add(new UIHierarchyItem(tree, name, Path + "\\" + name, null, projectFile));
				}
			}
			return items;
		}

		public UIHierarchyItems UIHierarchyItems
		{
			get { return new UIHierarchyItems(Children()); }
		}

		public void Select(vsUISelectionType how)
		{
			if (how != vsUISelectionType.vsUISelectionTypeSelect)
				throw new NotImplementedException(how.ToString());
			tree.selected = Path;
		}

		public bool IsSelected
		{
			get { return String.Equals(tree.selected, Path, StringComparison.OrdinalIgnoreCase); }
		}
	}
}
