/*
 * Groups selection items by the directory part of their keys. Each hashtable key is the item key
 * up to its last directory separator, mapped to an ArrayList of items in the order they were
 * added. For example, on Windows C:\ds\a.java and C:\ds\b.java share the group C:\ds.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	[ComVisible(false)]
	public class PartitionMgr
	{
        private Hashtable m_table = new Hashtable();

		public PartitionMgr()
		{
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			return m_table.GetEnumerator();
		}

        private string MakeKey(ISelectionItem si)
        {
            string key = si.MakeKey();
            int npos = key.LastIndexOf(Path.DirectorySeparatorChar);

            // A key with no separator is used whole.
            if (npos != -1)
            {
                key = key.Substring(0, npos);
            }

            return key;
        }
        
        public void Add(ISelectionItem si)
		{
			ArrayList coll = null;
			string key = MakeKey(si);
			bool bBranchExists = m_table.ContainsKey(key);

			if (!bBranchExists)
			{
				coll = new ArrayList();
				m_table[key] = coll;
			}
			else
			{
				coll = (ArrayList) m_table[key];
			}

			coll.Add(si);
		}
    }
}
