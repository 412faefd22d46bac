/*
 * Event data pairing a command with the argument it runs with; both are stored as given, without
 * checks, and can be replaced after construction.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Web.Configuration;

namespace CommandEvents {
    internal class CommandEventArgs : EventArgs {
        private wd1kNj7KhH1GjP6V3j.IUiCommand command;
        private Yn7sYRnaJ9r1n0MMCO.CommandArgument argument;
        /// <summary>
        /// Leaves both fields null, so readers of Command or GetArgument must allow for that until
        /// the values are set.
        /// </summary>
        public CommandEventArgs() { }
        public CommandEventArgs(wd1kNj7KhH1GjP6V3j.IUiCommand command, Yn7sYRnaJ9r1n0MMCO.CommandArgument argument) {
            this.command = command;
            this.argument = argument;
        }
        public wd1kNj7KhH1GjP6V3j.IUiCommand Command {
            get {
                return command;
            }
            set {
                command = value;
            }
        }
        public Yn7sYRnaJ9r1n0MMCO.CommandArgument GetArgument() {
            return argument;
        }
        public void SetArgument(Yn7sYRnaJ9r1n0MMCO.CommandArgument value) {
            argument = value;
        }
    }
}
