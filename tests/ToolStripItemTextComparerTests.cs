/*
 * Runs the same ordering check on both ToolStripItemTextComparer classes, using two names that
 * differ only in case and one null text.
 */
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class ToolStripItemTextComparerTests
    {
        [Fact]
        public void BothComparersSortByTextIgnoringCaseWithNullFirst()
        {
            foreach (IComparer comparer in new IComparer[] { new App.Ui.Sorting.ToolStripItemTextComparer(), new Menus.ToolStripItemTextComparer() })
            {
                var items = new ArrayList { new ToolStripMenuItem("beta"), new ToolStripMenuItem("Alpha"), new ToolStripMenuItem((string)null), new ToolStripMenuItem("ALPHA") };
                items.Sort(comparer);
                Assert.Null(((ToolStripItem)items[0]).Text);
                Assert.Equal("beta", ((ToolStripItem)items[3]).Text);
                // The two spellings of alpha compare equal, so the test does not assert their
                // order after the sort.
                Assert.Equal(0, comparer.Compare(items[1], items[2]));
            }
        }
    }
}
