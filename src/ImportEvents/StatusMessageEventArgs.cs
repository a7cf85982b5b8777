/*
 * Event data that carries one status message string, set from the constructor argument and read
 * through GetMessage; SetMessage can replace it later.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace ImportEvents
{
	internal class StatusMessageEventArgs : EventArgs
	{
		private string message;

		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetMessage(string value)
		{
			message = value;
		}

		[SpecialName]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetMessage()
		{
			return message;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StatusMessageEventArgs(string token)
		{
			SetMessage(token);
		}
	}
}
