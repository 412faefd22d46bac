/*
 * A drop-down for choosing how two file sizes are compared. The constructor fills it with four
 * items, and each item wraps one comparison mode and shows that mode's localized label.
 * GetSelectedMode reads the mode back from the selected item. SetSelectedMode builds a new item
 * and relies on the items' mode-based equality to select the matching entry already in the list.
 */
using System.Windows.Controls;
using System.Windows;
using TransferProfiles.TransferFilters;
using System;
using AlneVan.StringResources;
namespace FileSizeFilterControls
{
    class FileSizeComparisonComboBox : ComboBox
    {
        //
        // Summary:
        //     Gets the comparison mode that two file sizes need to take into account.
        //
        // Returns:
        //     The comparison mode that two file sizes need to take into account.
        public FileSizeComparisonMode GetSelectedMode()
        {
            // An item must be selected first; with SelectedItem null this call throws.
            return ((FileSizeComparisonItem)SelectedItem).GetMode();
        }

        //
        // Summary:
        //     Sets the comparison mode that two file sizes need to take into account.
        public void SetSelectedMode(FileSizeComparisonMode mode)
        {
            // This item is a new instance, not one from Items, so selection finds the list entry
            // through Equals, which compares modes. For example, passing GreaterThan selects the
            // second entry.
            SelectedItem = new FileSizeComparisonItem(mode);
        }

        public FileSizeComparisonComboBox()
        {
            InitializeItems();
            VerticalContentAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// The order of these calls sets the order in the drop-down, so Between is the first entry,
        /// at index 0.
        /// </summary>
        private void InitializeItems()
        {
            Items.Add(CreateItem(FileSizeComparisonMode.Between));
            Items.Add(CreateItem(FileSizeComparisonMode.GreaterThan));
            Items.Add(CreateItem(FileSizeComparisonMode.LesserThan));
            Items.Add(CreateItem(FileSizeComparisonMode.EqualTo));
        }

        /// <summary>
        /// Holds one comparison mode and supplies the text the combo box displays for it.
        /// </summary>
        private static FileSizeComparisonItem CreateItem(FileSizeComparisonMode mode)
        {
            return new FileSizeComparisonItem(mode);
        }

        private class FileSizeComparisonItem
        {
            private FileSizeComparisonMode _mode;

            public FileSizeComparisonMode GetMode()
            {
                return _mode;
            }

            private void SetMode(FileSizeComparisonMode mode)
            {
                _mode = mode;
            }

            public FileSizeComparisonItem(FileSizeComparisonMode mode)
            {
                SetMode(mode);
            }

            public override string ToString()
            {
                FileSizeComparisonMode mode = GetMode();
                switch (mode)
                {
                    case FileSizeComparisonMode.Between:
                        return Strings.Between;
                    case FileSizeComparisonMode.GreaterThan:
                        return Strings.GreaterThan;
                    case FileSizeComparisonMode.LesserThan:
                        return Strings.LesserThan;
                    case FileSizeComparisonMode.EqualTo:
                        return Strings.EqualTo;
                    default:
                        // Any value outside the four known modes is shown with the generic prompt
                        // text.
                        return Strings.SelectItem;
                }
            }

            /// <summary>
            /// Two items are equal when their modes are equal, which lets a freshly built item
            /// match an entry in the list. Null and DBNull always compare unequal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj != null && obj.GetType() != typeof(DBNull))
                {
                    return GetMode() == ((FileSizeComparisonItem)obj).GetMode();
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Uses the mode's integer value, so items that are equal under Equals always hash
                // alike.
                return (int)GetMode();
            }
        }
    }
}
