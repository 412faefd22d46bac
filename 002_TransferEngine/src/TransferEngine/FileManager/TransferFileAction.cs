/*
 * What TransferFile does with a file; Copy is the only value.
 */
namespace TransferEngine.FileManager
{
    public enum TransferFileAction
    {
        Copy
    }
}
