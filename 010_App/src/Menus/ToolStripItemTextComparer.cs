/*
 * Compares ToolStripItems by Text, ignoring case, for sorts that take a non-generic IComparer.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Menus {
	#region ToolStripItemTextComparer
	class ToolStripItemTextComparer : IComparer {
		public int Compare(Object e, Object o) {
			ToolStripItem l = (ToolStripItem)e;
			ToolStripItem r = (ToolStripItem)o;
			// Culture-sensitive: "help" versus "Help" returns 0, and a null Text sorts first.
			return String.Compare(l.Text, r.Text, true);
		}
	}
	#endregion: ToolStripItemTextComparer
}
