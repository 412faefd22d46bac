/*
 * The argument that a command carried by a CommandEventArgs runs with.
 */
namespace Yn7sYRnaJ9r1n0MMCO {
    internal class CommandArgument {
    }
}
