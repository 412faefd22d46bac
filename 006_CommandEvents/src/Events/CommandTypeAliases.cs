/*
 * Events.CommandEventArgs is the other version of CommandEvents.CommandEventArgs: its command and
 * payload are the same two types under other names.
 */
global using CommandHandler = CommandEvents.IUiCommand;
global using EventPayload = CommandEvents.CommandArgument;
