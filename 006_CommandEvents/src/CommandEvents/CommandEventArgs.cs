/*
 * Event data pairing a command with the argument it runs with; both are stored as given, without
 * checks, and can be replaced after construction.
 */
using System;

namespace CommandEvents {
    internal class CommandEventArgs : EventArgs {
        private IUiCommand command;
        private CommandArgument argument;
        /// <summary>
        /// Leaves both fields null, so readers of Command or GetArgument must allow for that until
        /// the values are set.
        /// </summary>
        public CommandEventArgs() { }
        public CommandEventArgs(IUiCommand command, CommandArgument argument) {
            this.command = command;
            this.argument = argument;
        }
        public IUiCommand Command {
            get {
                return command;
            }
            set {
                command = value;
            }
        }
        public CommandArgument GetArgument() {
            return argument;
        }
        public void SetArgument(CommandArgument value) {
            argument = value;
        }
    }
}
