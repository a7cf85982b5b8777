/*
 * Nested helper classes of MainForm, each holding one or two values in public fields and exposing
 * one method that either tests an item against the stored value or forwards the stored values to a
 * call. The tests compare several kinds of item: detached window entries by form Guid, camera
 * windows by camera, WMI objects by id, drives by name, upload profiles and upload-timer pairs by
 * Guid string or timer, and cameras by settings Id. The other classes pass stored arguments on to
 * MainForm or to the media analyzer window. The fields must be assigned before the method runs,
 * because an unassigned field keeps its default of Guid.Empty, null or zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Windows.Forms;
using AuthenticationManager;
using Cameras;
using Cameras.Settings.Ex;
using DSUtilities;
using FileUploader;
using MediaInputDeviceUtilities;
using Timer = System.Timers.Timer;

namespace CameraMonitor
{
	internal sealed partial class MainForm : Form, IAuthenticator, ILockable
	{
		private sealed partial class CameraWindowGuidHolder
		{
			/// <summary>
			/// If left unassigned this is Guid.Empty, so Matches then accepts any entry whose
			/// GetFormGuid returns Guid.Empty.
			/// </summary>
			public Guid cameraWindowGuid;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool Matches(DetachedWindowEntry record)
			{
				return record.GetFormGuid() == this.cameraWindowGuid;
			}
		}

		/// <summary>
		/// Applies the same test as CameraWindowGuidHolder and, unlike DetachedFormGuidMatcher,
		/// does not also require the entry to have a detached form.
		/// </summary>
		private sealed class GuidFirstPredicate
		{
			public Guid cameraWindowGuid;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool Matches(DetachedWindowEntry record)
			{
				return record.GetFormGuid() == this.cameraWindowGuid;
			}
		}

		private sealed class CameraMatchPredicate
		{
			public ICamera camera;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesCamera(CameraWindow.CameraWindow window)
			{
				return window.Camera == this.camera;
			}
		}

		private sealed class FeatureIdFilter
		{
			public uint FeatureId;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesFeature(ManagementObject feature)
			{
				// The enum member's name is used as the WMI property name; the indexer returns
				// object, so the cast unboxes and throws if the value is null or is not a boxed
				// uint.
				return (uint)feature[DeviceAttributes.bstrId.ToString()] == this.FeatureId;
			}
		}

		private sealed class CycleToggleState
		{
			/// <summary>
			/// Holds a flag so that a later parameterless call can apply it through
			/// SetCameraCycleEnabled on Owner.
			/// </summary>
			public MainForm Owner;

			public bool enableCycle;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void Invoke()
			{
				this.Owner.SetCameraCycleEnabled(this.enableCycle);
			}
		}

		private sealed class MotionDetectedState
		{
			public MainForm Owner;

			public object sender;

			public MotionDetectedEventArgs MotionArgs;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public void Invoke()
			{
				this.Owner.OnMotionDetected(this.sender, this.MotionArgs);
			}
		}

		private sealed class DriveRootMatcher
		{
			public string rootFolder;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesDrive(DriveInfo drive)
			{
				// DriveInfo.Name carries a trailing separator, so "c:\" matches "C:\" while "C:"
				// does not.
				return string.Compare(drive.Name, this.rootFolder, StringComparison.OrdinalIgnoreCase) == 0;
			}
		}

		private sealed class ProfileGuidFilter
		{
			public string profileGuid;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesProfile(IFtpUploadProfile uploadProfile)
			{
				// Case is ignored, so "ABC" matches "abc"; the call throws if the profile's Guid
				// string is null.
				return uploadProfile.Guid.Equals(this.profileGuid, StringComparison.OrdinalIgnoreCase);
			}
		}

		private sealed class CameraIdFilter
		{
			public int cameraId;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesCameraId(ICamera camera)
			{
				// Throws InvalidCastException if the camera is not ICameraProperties or if its
				// Settings is not a CameraSettingsDecor.
				return ((CameraSettingsDecor)(object)((ICameraProperties)camera).Settings).Id == this.cameraId;
			}
		}

		private sealed class TimerFilter
		{
			public Timer timer;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesTimer(KeyValuePair<string, Timer> uploadTimer)
			{
				return uploadTimer.Value.Equals(this.timer);
			}
		}

		private sealed class UploadProfileFilter
		{
			public IFtpUploadProfile ftpUploadProfile;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			public bool MatchesKey(KeyValuePair<string, Timer> uploadTimer)
			{
				// This comparison is ordinal and case-sensitive, unlike ProfileGuidFilter, so a
				// key "ABC" does not match a profile Guid "abc".
				return uploadTimer.Key.Equals(this.ftpUploadProfile.Guid);
			}
		}

		/// <summary>
		/// Tells the open media analyzer window that a camera was removed.
		/// </summary>
		private sealed class CameraEventPoster
		{
			public SecurityMonitorPro.CameraEventArgs cameraEventArgs;

			public void RemoveCamera()
			{
				// When no analyzer window is open, the ?. operator skips the whole call, and the
				// argument, including Camera.Settings, is not evaluated.
				Helpers.DialogHelper.GetMediaAnalyzerWindow()?.RemoveCamera(this.cameraEventArgs.Camera.Settings);
			}
		}

		/// <summary>
		/// Tells the open media analyzer window that a camera was added.
		/// </summary>
		private sealed class AddCameraClosure
		{
			public Cameras.Settings.ICameraSettings cameraSettings;

			public void AddCamera()
			{
				Helpers.DialogHelper.GetMediaAnalyzerWindow()?.AddCamera(this.cameraSettings);
			}
		}

		/// <summary>
		/// Tells the open media analyzer window that a camera's settings changed.
		/// </summary>
		private sealed class ModifyCameraClosure
		{
			public Cameras.Settings.ICameraSettings cameraSettings;

			public void ModifyCamera()
			{
				Helpers.DialogHelper.GetMediaAnalyzerWindow()?.ModifyCamera(this.cameraSettings);
			}
		}

		/// <summary>
		/// Matches the entry of a camera window that has a detached form open; entries keep a null
		/// form after the window is attached again.
		/// </summary>
		private sealed class DetachedFormGuidMatcher
		{
			public Guid guid;

			public bool MatchesFormGuid(DetachedWindowEntry entry)
			{
				// Because && short-circuits, HasDetachedForm is only consulted for the entry whose
				// Guid already matches.
				return entry.GetFormGuid() == this.guid && entry.HasDetachedForm();
			}
		}

		/// <summary>
		/// An open form and the same form as a main form (null when it is not one).
		/// </summary>
		private sealed class FormPair<TOpen, TMain>
		{
			public readonly TOpen openForm;

			public readonly TMain mainForm;

			/// <summary>
			/// Neither argument is checked, so either one may be null, and mainForm is null when
			/// the open form is not a main form.
			/// </summary>
			public FormPair(TOpen openForm, TMain mainForm)
			{
				this.openForm = openForm;
				this.mainForm = mainForm;
			}
		}
	}
}
