/*
 * How two file sizes are compared; the drop-down lists the modes in this order.
 */
namespace TransferProfiles.TransferFilters
{
    internal enum FileSizeComparisonMode
    {
        Between,
        GreaterThan,
        LesserThan,
        EqualTo
    }
}
