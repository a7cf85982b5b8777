/*
 * Opens a recording in the media files dialog after checking that the file can be read. Execute
 * notes whether a file manager form is already open and brings the main form forward. It then
 * shows a message box and stops if the file is missing, unreachable on a network path or blocked
 * by a deny rule. The dialog opens only when no file manager form was open.
 */
namespace App.Commands.FileAccessCheck
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Windows.Forms;
	using AppEventLog;
	using Helpers;
	using Recordings;
	using StringResource = SecurityMonitorPro.StringResource;

	sealed class FileAccessCheckCommand : AppEventLog.ICommand
	{
		public bool CanExecute(CommandArgs e) => !DialogHelper.GetIsModalDialogShown() || DialogHelper.FindOpenFormOfType(typeof(FileManagerForm)) != null;

		public void Execute(CommandArgs e)
		{
			if (e == null) throw new ArgumentNullException(nameof(e));
			var cmdArgs = (RecordingFile)e;
			var form = DialogHelper.FindOpenFormOfType(typeof(FileManagerForm));
			DialogHelper.ActivateMainForm();

			// When the file is missing from a network path while no network is available, the
			// message says the location is inaccessible, not that the file was deleted or renamed.
			if (!File.Exists(cmdArgs.FileName))
			{
				if(DSUtilities.IO.NativeMethods.PathIsNetworkPath(cmdArgs.FileName))
				{
					if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
					{
						ShowMessage(StringResource.Strings.UnableToOpenFile + Environment.NewLine + StringResource.Strings.MediafolderLocationNotAccessible, StringResource.Strings.Access_Denied);
						return;
					}
				}
				ShowMessage(StringResource.Strings.UnableToOpenFile + Environment.NewLine + StringResource.Strings.FileDeletedOrRenamed,
					StringResource.Strings.FileNotFoundTitle);
				return;
			}
			if (!IsFileReadable(cmdArgs.FileName))
			{
				ShowMessage(StringResource.Strings.UnableToOpenFile + Environment.NewLine + StringResource.Strings.MediafolderLocationNotAccessible, StringResource.Strings.Access_Denied);
				return;
			}
			if (form == null)
			{
				// Picks one of four dialog calls by which of ParentWindow and MetadataStore are
				// set; for example, both null calls ShowMediaFilesDialog.
				if ((cmdArgs.ParentWindow == null) && (cmdArgs.MetadataStore == null)) DialogHelper.ShowMediaFilesDialog(cmdArgs.FileName);
				else if (cmdArgs.ParentWindow == null) DialogHelper.ShowMediaFilesDialogWithStore(cmdArgs.FileName, cmdArgs.MetadataStore);
				else if (cmdArgs.MetadataStore == null) DialogHelper.ShowMediaFilesDialogForOwner(cmdArgs.FileName, cmdArgs.ParentWindow);
				else DialogHelper.ShowMediaFilesDialogForOwnerWithStore(cmdArgs.FileName, cmdArgs.ParentWindow, cmdArgs.MetadataStore);
			}
		}

		private static void ShowMessage(string message, string title)
		{
			_ = MessageBox.Show(DialogHelper.MainForm, message, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, 0);
		}

		private static bool IsFileReadable(string filePath)
		{
			// Reads explicit and inherited rules. Any single Deny rule, for any right or account,
			// makes the file count as unreadable, and an empty rule list counts as readable.
			var usesPermissions = File.GetAccessControl(filePath).GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier)).Cast<System.Security.AccessControl.FileSystemAccessRule>();
			return usesPermissions.All(e => e.AccessControlType != System.Security.AccessControl.AccessControlType.Deny);
		}
	}
}
