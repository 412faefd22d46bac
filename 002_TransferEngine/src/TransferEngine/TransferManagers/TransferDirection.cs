/*
 * Which side a request stays on, or which way it crosses.
 */
namespace TransferEngine.TransferManagers
{
    public enum TransferDirection
    {
        None,
        Left,
        LeftToRight,
        RightToLeft,
        Right
    }
}
