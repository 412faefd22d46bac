/*
 * The argument that a command carried by a CommandEventArgs runs with.
 */
namespace CommandEvents {
    internal class CommandArgument {
    }
}
