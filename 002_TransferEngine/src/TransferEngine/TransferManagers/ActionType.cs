/*
 * Operations the transfer code tells apart: transfers, moves, deletes, renames, folder and
 * document creation, listings, connecting, and None.
 */
namespace TransferEngine.TransferManagers
{
    public enum ActionType
    {
        None,
        Transfer,
        Move,
        Delete,
        DeleteToRecycleBin,
        RecursiveDeleteDirectory,
        Rename,
        CreateDirectory,
        ChangeCurrentWorkingDirectory,
        CreateTextDocument,
        ListDirectory,
        OpenConnection
    }
}
