/*
 * Sizes the six columns of the automated-transfer list from the list's current width.
 * ApplyColumnWidths computes the usable width once and passes it to one helper per column. Each
 * helper takes a fixed share of that width through ScaleWithMinimum, which never lets a column
 * shrink below its floor.
 */
using DSUtilities;
using AlneVan.AutomatedTransfers;
namespace ColumnLayouts
{
    internal static class ColumnLayout
    {
        /// <summary>
        /// The shares add up to 0.2+0.1+0.15+0.15+0.15+0.25 = 1.0, so when no floor applies the
        /// columns fill the usable width exactly. Once floors apply, the total can exceed it.
        /// </summary>
        public static void ApplyColumnWidths(AutomatedTransferListView listView)
        {
            double availableWidth = GetAvailableWidth(listView);
            listView.NameColumnWidth = GetNameColumnWidth(availableWidth);
            listView.StatusColumnWidth = GetStatusColumnWidth(availableWidth);
            listView.SourceColumnWidth = GetSourceColumnWidth(availableWidth);
            listView.DestinationColumnWidth = GetDestinationColumnWidth(availableWidth);
            listView.ActionRuleColumnWidth = GetActionRuleColumnWidth(availableWidth);
            listView.CompareSummaryColumnWidth = GetCompareSummaryColumnWidth(availableWidth);
        }

        private static double GetAvailableWidth(AutomatedTransferListView listView)
        {
            // Reserves 24 units scaled by the horizontal DPI factor. At a factor of 1.0 and an
            // ActualWidth of 1000, this gives 976.
            return listView.ActualWidth - 24.0 * DpiScaleFactors.ScaleFactorX;
        }

        private static double GetNameColumnWidth(double width)
        {
            // For example, 976 × 0.2 = 195.2. A usable width below 600 yields the 120 floor
            // instead.
            return ScaleWithMinimum(0.2, width, 120.0);
        }

        private static double ScaleWithMinimum(double ratio, double width, double minimum)
        {
            double scaledWidth = width * ratio;
            // A NaN product fails the comparison and is returned as is, rather than being replaced
            // by the minimum.
            if (!(scaledWidth < minimum))
            {
                return scaledWidth;
            }
            return minimum;
        }

        private static double GetStatusColumnWidth(double width)
        {
            return ScaleWithMinimum(0.1, width, 120.0);
        }

        private static double GetSourceColumnWidth(double width)
        {
            return ScaleWithMinimum(0.15, width, 150.0);
        }

        private static double GetDestinationColumnWidth(double width)
        {
            return ScaleWithMinimum(0.15, width, 150.0);
        }

        private static double GetActionRuleColumnWidth(double width)
        {
            return ScaleWithMinimum(0.15, width, 80.0);
        }

        private static double GetCompareSummaryColumnWidth(double width)
        {
            return ScaleWithMinimum(0.25, width, 150.0);
        }
    }
}
