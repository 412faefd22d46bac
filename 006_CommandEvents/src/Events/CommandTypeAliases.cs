/*
 * Events.CommandEventArgs is the other version of CommandEvents.CommandEventArgs: its command and
 * payload are the same two types under other names.
 */
global using CommandHandler = wd1kNj7KhH1GjP6V3j.IUiCommand;
global using EventPayload = Yn7sYRnaJ9r1n0MMCO.CommandArgument;
