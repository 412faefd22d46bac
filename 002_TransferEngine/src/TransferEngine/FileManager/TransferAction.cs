/*
 * Kind of transfer under way; Uploading is the only value.
 */
namespace TransferEngine.FileManager
{
    public enum TransferAction
    {
        Uploading
    }
}
