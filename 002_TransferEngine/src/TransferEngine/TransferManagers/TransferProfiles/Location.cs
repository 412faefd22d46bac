/*
 * Which folder of a profile something applies to: source, destination or both.
 */
namespace TransferEngine.TransferManagers.TransferProfiles
{
    public enum Location
    {
        Source,
        Destination,
        Both
    }
}
