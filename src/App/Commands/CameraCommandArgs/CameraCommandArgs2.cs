/*
 * Holds a camera id and an optional owner window; the one-argument constructor leaves ParentWindow
 * null, and neither value changes after construction.
 */
namespace App.Commands.CameraCommandArgs
{
	using AppEventLog;
	using System.Windows.Forms;

	sealed class CameraCommandArgs2 : CommandArgs
	{
		public int CameraId { get; private set; }
		public IWin32Window ParentWindow { get; private set; }


		public CameraCommandArgs2(int cameraId)
		{
			CameraId = cameraId;
		}

		public CameraCommandArgs2(IWin32Window ownerWindow, int cameraId) : this(cameraId)
		{
			ParentWindow = ownerWindow;
		}
	}
}
