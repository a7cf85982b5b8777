/*
 * Holds the format texts of the media-folder check messages as properties, each returning a fixed
 * composite format. Almost all of a message comes from its arguments. The format itself supplies
 * only the order, the punctuation and a few joining words such as "because" and "or". A caller
 * must pass at least one argument more than the highest placeholder index.
 */
namespace SecurityMonitorPro.StringResource
{
    /// <summary>
    /// Format texts of the media-folder checks; each is filled with the arguments its caller gives.
    /// </summary>
    public static class AppLocalization
    {
        public static string CameraChecker_CheckMediaFolderLocation_Camera_s_media_folder_is_not_available___Please_check_network_connection___or__select_different_folder_from_Video_and__Photo_settings_tab_ => "{0}: {1}, {2} {3} {4} {5}.";
        public static string CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__1__please_message_2_ => "{0}: {1} {2}. {3} {4}.";
        /// <summary>
        /// Eight arguments. {3} is set in parentheses, and a full stop parts {0} to {3} from {4} to
        /// {7}.
        /// </summary>
        public static string CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__and_there_is_insuffiions_disk_sapce_exist_on__1__Drive_0____2_____please_perform_disk_cleanup_to_clear_up_some_space__for___Then__3__or_4__ => "{0} {1} {2} ({3}). {4} {5} {6} {7}.";
        public static string CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__drive__1_____then__2__or_3__ => "{0}: {1} {2} {3} {4} {5} {6} {7}.";
        public static string CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0__and_0__drive__1____please_perform_disk_cleanup_0__using_windows_explorer_on__drive__1_2_Then__2__or_3_ => "{0}: {1} {2} ({3}). {4} or {5}.";
        /// <summary>
        /// Nine arguments, the most of any of these formats. After the leading colon they are
        /// joined by single spaces.
        /// </summary>
        public static string CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings__0_and_0__folder___1__is_not_started_due_to_no_access_to_drive__2_____on_the_camera_located_at__3_______Please_change_theirs_permissions___or_4__then__5__or_6__ => "{0}: {1} {2} {3} {4} {5} {6} {7} {8}.";
        /// <summary>
        /// This is the only format with one argument. It ends in "because" with no full stop, so
        /// the rest of the sentence must follow it.
        /// </summary>
        public static string CameraChecker_CheckMediaFolderLocation_Clicking_the_message_will_open_settings_and_stop_all_actions_on_the___1__camera_located_at_address___0___ => "{0} because";
        /// <summary>
        /// {1}, {2} and {3} stand with no spaces between them, so any spacing or line breaks must
        /// come inside those arguments.
        /// </summary>
        public static string CameraChecker_CreateNetworkNotAvailableNotification__0__camera_s_media_folder_is_not_available__1_Please_check_network_connection__2_Or_select_different_folder_from_Video_and__Photo_settings_tab => "{0} {1}{2}{3} {4} {5}.";
        public static string CameraChecker_OnTempFolderPermissionsCommandExecuted_Clicking_the_message_will_open_setting_and_stop_all_actions_on_the___0__and_access_denied_to_temporary_working_folder___please_change_theirs_permissions__Or_ => "{0}: {1} because {2} {3} {4} {5}.";
    }
}
