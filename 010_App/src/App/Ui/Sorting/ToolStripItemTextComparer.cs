/*
 * Orders two toolstrip items by their Text, ignoring case, as a non-generic IComparer that sorting
 * routines can call.
 */
using System.Collections;
using System.Windows.Forms;

namespace App.Ui.Sorting
{
	internal class ToolStripItemTextComparer : IComparer
	{
		public int Compare(object e, object o)
		{
			// An argument that is not a ToolStripItem throws InvalidCastException here.
			var toolStripItem = (ToolStripItem)e;
			var toolStripItem2 = (ToolStripItem)o;
			// The comparison uses the current culture, and a null Text sorts before any non-null
			// Text.
			return string.Compare(toolStripItem.Text, toolStripItem2.Text, true);
		}
	}
}
