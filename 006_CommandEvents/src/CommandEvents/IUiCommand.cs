/*
 * The command that a CommandEventArgs carries to its handlers.
 */
namespace wd1kNj7KhH1GjP6V3j {
    internal interface IUiCommand {
    }
}
