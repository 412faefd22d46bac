/*
 * Carries a command handler and its payload through an event; handlers can swap either field on
 * the same instance.
 */
using System;
using System.Runtime.CompilerServices;
namespace Events
{

	internal class CommandEventArgs : EventArgs
	{
		private CommandHandler command;

		private EventPayload payload;

		/// <summary>
		/// Leaves both fields null, so readers must allow for a missing command or payload until
		/// one is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CommandEventArgs()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CommandEventArgs(CommandHandler command, EventPayload payload)
		{
			this.command = command;
			this.payload = payload;
		}

		public CommandHandler Command
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return command;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				command = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EventPayload GetPayload()
		{
			return payload;
		}

		/// <summary>
		/// Replaces the payload in place, so every later reader of this instance gets the new
		/// value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPayload(EventPayload value)
		{
			payload = value;
		}
	}
}
