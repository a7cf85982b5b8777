/*
 * Same shape as CameraCommandArgs2 in a different namespace: a camera id plus an optional owner
 * window, set only by the constructors, with ParentWindow null when omitted.
 */
namespace App.Commands.CameraCommandArgsWithWindow
{
	using AppEventLog;
	using System.Windows.Forms;

	sealed class CameraCommandArgsWithWindow2 : CommandArgs
	{
		public int CameraId { get; private set; }
		public IWin32Window ParentWindow { get; private set; }


		public CameraCommandArgsWithWindow2(int cameraId)
		{
			CameraId = cameraId;
		}

		public CameraCommandArgsWithWindow2(IWin32Window ownerWindow, int cameraId) : this(cameraId)
		{
			ParentWindow = ownerWindow;
		}
	}
}
