/*
 * The command that a CommandEventArgs carries to its handlers.
 */
namespace CommandEvents {
    internal interface IUiCommand {
    }
}
