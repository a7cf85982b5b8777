/*
 * Log entry that also records the id of the camera it concerns, adding a settable camera id to the
 * hyperlinked entry it extends.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using AppEventLog;
using SecurityMonitorPro;

namespace CameraLogs
{
	internal sealed class CameraLogEntry : HyperlinkedLogEntry, ICameraLogEntry
	{
		private int cameraId;

		public int CameraId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return cameraId;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				cameraId = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CameraLogEntry()
		{
		}
	}
}
