using System;
using System.Collections;
using System.Windows.Forms;

namespace Examples
{
    /// <summary>
    /// Sorts menu items made from the given words with 010's ToolStripItemTextComparer, as
    /// a menu sorts its items, and prints their texts in order.
    /// </summary>
    internal static class SortMenuExample
    {
        public static int Run(string[] args)
        {
            var items = new ArrayList();
            for (int i = 1; i < args.Length; i++)
            {
                items.Add(new ToolStripMenuItem(args[i]));
            }
            items.Sort(new App.Ui.Sorting.ToolStripItemTextComparer());
            foreach (ToolStripItem item in items)
            {
                Console.WriteLine(item.Text);
            }
            return 0;
        }
    }
}
