/*
 * Lets the user edit one camera's broadcasting settings (bitrate, viewer limit, local IP address,
 * port and video resolution) as a page in a settings form. The constructor loads the camera's
 * broadcasting settings into a holder and fills the controls from it. If the stored port or
 * address turns out unusable, a replacement is written into the camera settings and a clone is
 * pushed to CameraManager at once. ValidatePage tests the typed port against other cameras and a
 * trial socket bind, and GetPageData turns the control state back into the holder it returns.
 * Every port check reads the shared camera list in CameraManager, and a camera that is
 * broadcasting keeps its current port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using Application;
using Cameras;
using Cameras.Settings;
using Cameras.Settings.Ex;
using CameraSettingsData;
using DSUtilities.Controls;
using SecurityMonitorPro.StringResource;
using DSUtilities.Templates.SettingsForm;
using System.Runtime.CompilerServices;
using DSUtilities.Net;

namespace CameraSettingsUi
{
    /// <summary>
    /// Code behind for <see cref="BroadcastSettingsPage"/>.
    /// </summary>
    internal sealed class BroadcastSettingsPage : SettingsPage
    {
        #region PRIVATE FIELDS

        /// <summary>
        /// Holder that GetPageData fills from the controls and returns; the form is first populated
        /// from its settings.
        /// </summary>
        private readonly BroadcastingSettingsHolder _page;

        /// <summary>
        /// Camera settings passed in by the dialog. Automatically chosen ports and addresses are
        /// written here, and its Id is what separates this camera from the others in every port
        /// check.
        /// </summary>
        private readonly ICameraSettings _cameraSettings;

        private readonly NetworkUtilities _networkUtilities;

        #endregion PRIVATE FIELDS

        #region CONTROLS

        private IContainer components;
        internal Label descriptionLabel;
        private Label _bitrateLabel;
        private ComboBox _bitrateComboBox;
        private Label _ipAddressCaptionLabel;
        private Label _portLabel;
        private Label _maxViewersLabel;
        private Label _resolutionLabel;
        /// <summary>
        /// When a network is available, exactly one of this combo box or _ipAddressLabel is shown:
        /// the combo box when more than one local address exists, the label when there is only one.
        /// </summary>
        private ComboBox _addressComboBox;
        private PortTextBox _portTextBox;
        private ComboBox _maxConcurrentViewersComboBox;
        private ComboBox _resolutionComboBox;
        private Label _ipAddressLabel;
        private InfoTip _infoTip;
        private ErrorProviderEx _errorProvider;
        private Button _resetButton;
        /// <summary>
        /// Shown, together with _noInterfaceLabel, in place of the address controls when no network
        /// is available.
        /// </summary>
        private LinkLabel _noInterfaceLinkLabel;
        private Label _noInterfaceLabel;

        #endregion CONTROLS

        //======================================================================

        #region CONSTRUCTION

        /// <summary>
        /// Initializes a new instance of the <see cref="BroadcastSettingsPage"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BroadcastSettingsPage(ICameraSettings cameraSettings)
        {
            // Controls must exist before PopulateForm runs at the end of the constructor.
            InitializeComponent();

            _page = new BroadcastingSettingsHolder();

            _networkUtilities = new NetworkUtilities();

            _page.LoadSettings(cameraSettings.BroadcastingSettings);

            // Must be assigned before PopulateForm, because PopulatePort and PopulateAddressList
            // read and write _cameraSettings and call IsCameraBroadcasting, which matches cameras
            // on its Id.
            _cameraSettings = cameraSettings;

            PopulateForm(_page.GetSettings());
        }

        #endregion CONSTRUCTION

        //======================================================================

        #region PRIVATE METHODS

        #region FORM

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateForm(IBroadcastingSettings settings)
        {
            // Cleared first so that PopulateAddressList's AddRange does not stack on items already
            // in the list.
            _addressComboBox.Items.Clear();

            // ToComboBoxIndex maps the enum to the fixed order of the bitrate items; an unknown
            // value selects index 1.
            _bitrateComboBox.SelectedIndex = ToComboBoxIndex(settings.Bitrate);
            // Viewer counts start at 1, so a count of 3 selects index 2. GetPageData reads the
            // item text back rather than the index, so item i must hold the text of i + 1.
            _maxConcurrentViewersComboBox.SelectedIndex = settings.MaxConcurrentViewers - 1;

            PopulatePort(settings);

            PopulateAddresses(settings);

            if (settings.VideoResolution != null)
            {
                // Builds the "WxH" item text, for example 1280 and 720 give "1280x720". If no item
                // has that text, the selection is left as it was.
                _resolutionComboBox.SelectedItem = settings.VideoResolution.Value.Width + "x" + settings.VideoResolution.Value.Height;
            }
        }

        #region HELPERS

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulatePort(IBroadcastingSettings settings)
        {
            // The stored port is kept if this camera is already broadcasting, with no bind test.
            // Otherwise it is kept only if no other camera has it and a trial bind on it succeeds.
            if (IsCameraBroadcasting() ||
                (!IsPortUsedByOtherCamera(settings.Port) &&
                 IsPortAvailable(new IPEndPoint(IPAddress.Any, settings.Port))))
            {
                _portTextBox.Text = settings.Port.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // FindFreePort tries the stored port first and then scans upward from 1030.
                var freePort = FindFreePort(settings.Port);
                // The chosen port is written to the dialog's settings and a copy of them is saved
                // through UpdateCamera before the user confirms the page. Reopening the page then
                // shows the same port.
                _cameraSettings.BroadcastingSettings.Port = freePort;
                // The text box is what GetPageData reads, so the replacement port reaches _page
                // through it.
                _portTextBox.Text = freePort.ToString(CultureInfo.InvariantCulture);
                CameraManager.GetInstance().UpdateCamera((ICameraSettings)_cameraSettings.Clone());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateAddresses(IBroadcastingSettings settings)
        {
            // With no network available, both address controls are hidden and the link to the
            // network settings is shown instead.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                PopulateAddressList(settings);

                _noInterfaceLinkLabel.Visible = false;
                _noInterfaceLabel.Visible = false;
            }
            else
            {
                _addressComboBox.Visible = false;
                _ipAddressLabel.Visible = false;
                _noInterfaceLinkLabel.Visible = true;
                _noInterfaceLabel.Visible = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateAddressList(IBroadcastingSettings settings)
        {
            // Items are the strings from GetAllLocalIPAddresses, which is why Contains and the
            // string casts below can compare against the stored address text.
            _addressComboBox.Items.AddRange(_networkUtilities.GetAllLocalIPAddresses().ToArray());

            // More than one address: the user picks one from the combo box. Otherwise the single
            // address is only shown in a label.
            if (_addressComboBox.Items.Count > 1)
            {
                if (!string.IsNullOrEmpty(settings.BroadcastingIpAddress))
                {
                    if (_addressComboBox.Items.Contains(settings.BroadcastingIpAddress))
                    {
                        _addressComboBox.SelectedItem = settings.BroadcastingIpAddress;
                    }
                    else
                    {
                        // The stored address is no longer a local address, so the first listed one
                        // replaces it. It is written into the camera settings and saved right
                        // away, just as a replaced port is.
                        _addressComboBox.SelectedItem = _cameraSettings.BroadcastingSettings.BroadcastingIpAddress = (string)_addressComboBox.Items[0];
                        CameraManager.GetInstance().UpdateCamera((ICameraSettings)_cameraSettings.Clone());
                    }
                }
                else
                {
                    // No address stored yet: the first one is preselected but is not saved until
                    // GetPageData runs.
                    _addressComboBox.SelectedItem = _addressComboBox.Items[0];
                }

                _addressComboBox.Visible = true;
            }
            else
            {
                // With a single address, a stored address that does not match it is replaced and
                // saved the same way.
                if (_addressComboBox.Items.Contains(settings.BroadcastingIpAddress))
                {
                    _ipAddressLabel.Text = settings.BroadcastingIpAddress;
                }
                else
                {
                    _cameraSettings.BroadcastingSettings.BroadcastingIpAddress = _addressComboBox.Items[0].ToString();
                    _ipAddressLabel.Text = _addressComboBox.Items[0].ToString();
                    CameraManager.GetInstance().UpdateCamera((ICameraSettings)_cameraSettings.Clone());
                }

                _addressComboBox.Visible = false;
                _ipAddressLabel.Visible = true;
            }
        }

        /// <summary>
        /// Inverse of ToBitrate for the five listed values. For example, Bitrate1Mbs maps to 3 and
        /// back. Any other enum value falls back to index 1, which ToBitrate reads as
        /// Bitrate256Mbs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int ToComboBoxIndex(BroadcastingBitrate bitrate)
        {
            switch (bitrate)
            {
                case BroadcastingBitrate.Bitrate75Mbs:
                    return 0;
                case BroadcastingBitrate.Bitrate256Mbs:
                    return 1;
                case BroadcastingBitrate.Bitrate512Mbs:
                    return 2;
                case BroadcastingBitrate.Bitrate1Mbs:
                    return 3;
                case BroadcastingBitrate.Bitrate1_5Mbs:
                    return 4;
                default:
                    return 1;
            }
        }

        #endregion HELPERS

        #endregion FORM

        #region UNBOXING

        /// <summary>
        /// Returns a <see cref="BroadcastingBitrate"/> based off of a the input from <see cref="_bitrateComboBox"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static BroadcastingBitrate ToBitrate(int index)
        {
            // Item indexes 0 to 4 follow the same order as ToComboBoxIndex. Any other index,
            // including -1 for no selection, throws.
            switch (index)
            {
                case 0:
                    return BroadcastingBitrate.Bitrate75Mbs;

                case 1:
                    return BroadcastingBitrate.Bitrate256Mbs;

                case 2:
                    return BroadcastingBitrate.Bitrate512Mbs;

                case 3:
                    return BroadcastingBitrate.Bitrate1Mbs;

                case 4:
                    return BroadcastingBitrate.Bitrate1_5Mbs;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion UNBOXING

        #region VALIDATING

        /// <summary>
        /// Validates the inputted data to prevent conflicts with <see cref="IBroadcastingSettings.Port"/> and other errors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool ValidatePage()
        {
            // A broadcasting camera whose port text is unchanged passes without any checks,
            // because its own running broadcast would make the bind test fail.
            if (IsCameraBroadcasting())
            {
                if (string.CompareOrdinal(_portTextBox.Text, _cameraSettings.BroadcastingSettings.Port.ToString(CultureInfo.InvariantCulture))
                    == 0)
                {
                    return true;
                }
            }

            // The text is converted to an int for both checks, so it must hold a number.
            if (IsPortUsedByOtherCamera(Convert.ToInt32(_portTextBox.Text)) || !IsPortAvailable(new IPEndPoint(IPAddress.Any, Convert.ToInt32(_portTextBox.Text))))
            {
                // The error stays on the text box until the text changes or the page's visibility
                // changes, because both clear the error provider.
                ShowErrorFor(_portTextBox, string.Format(CultureInfo.CurrentUICulture, Strings.PortAlreadyinUsePleaseSelectaDifferentPortNumber));
                // Asks the hosting form to bring this page into view so the error can be seen; the
                // reset button then offers a free port.
                RaiseSetPageInViewRequestedEvent();
                _resetButton.Visible = true;
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowErrorFor(Control control, string error)
        {
            _errorProvider.SetError(control, error);
            control.Focus();
        }

        #endregion VALIDATING

        #region GETTING

        /// <summary>
        /// Returns the page data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ISettingsPageData GetPageData()
        {
            // Each value is read from its control and written into the holder's settings, which
            // are then returned as the page data.
            _page.GetSettings().Bitrate =
                ToBitrate(_bitrateComboBox.SelectedIndex);

            _page.GetSettings().MaxConcurrentViewers =
                Convert.ToInt32(_maxConcurrentViewersComboBox.SelectedItem);

            // With one address, the combo box is hidden and the address comes from the label
            // through GetSingleAddress.
            _page.GetSettings().BroadcastingIpAddress =
                (_addressComboBox.Items.Count > 1)
                    ? _addressComboBox.SelectedItem.ToString()
                    : GetSingleAddress(15);

            _page.GetSettings().Port = Convert.ToInt32(_portTextBox.Text);

            // Splits the selected "WxH" text at 'x'; "640x480" gives width 640 and height 480.
            _page.GetSettings().VideoResolution =
                new Size(
                    Convert.ToInt32(_resolutionComboBox.SelectedItem.ToString().Split('x')[0]),
                    Convert.ToInt32(_resolutionComboBox.SelectedItem.ToString().Split('x')[1]));

            return _page;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetSingleAddress(int maxLength)
        {
            // Falls back to the stored address when the label is empty or longer than maxLength
            // characters (15 at the only call site).
            return (_ipAddressLabel.Text.Length > maxLength || string.IsNullOrEmpty(_ipAddressLabel.Text)) ? _page.GetSettings().BroadcastingIpAddress : _ipAddressLabel.Text;
        }

        #region HELPERS

        #region RESET

        /// <summary>
        /// Resets the dialog's camera settings rather than _page and refreshes the controls from
        /// them. The current port is kept if the camera is broadcasting; otherwise a free port is
        /// searched for, starting from the default port.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ResetToDefaults()
        {
            // Kept before SetDefaults, which may overwrite it.
            var port = _cameraSettings.BroadcastingSettings.Port;

            _cameraSettings.BroadcastingSettings.SetDefaults();

            _cameraSettings.BroadcastingSettings.Port = IsCameraBroadcasting()
                ? port
                : FindFreePort(_cameraSettings.BroadcastingSettings.Port);

            LoadSettingsIntoForm(_cameraSettings.BroadcastingSettings);
        }

        /// <summary>
        /// Loads <see cref="IBroadcastingSettings"/> into the GUI
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadSettingsIntoForm(IBroadcastingSettings settings)
        {
            _bitrateComboBox.SelectedIndex = ToComboBoxIndex(settings.Bitrate);

            _maxConcurrentViewersComboBox.SelectedIndex = settings.MaxConcurrentViewers - 1;
            _portTextBox.Text = settings.Port.ToString(CultureInfo.InvariantCulture);

            // Unlike PopulateForm, the address list here ignores any stored address and selects
            // the first entry.
            _addressComboBox.Items.Clear();

            PopulateDefaultAddresses();

            if (settings.VideoResolution != null)
            {
                _resolutionComboBox.SelectedItem = settings.VideoResolution.Value.Width + "x" + settings.VideoResolution.Value.Height;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopulateDefaultAddresses()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                var addresses = _networkUtilities.GetAllLocalIPAddresses().ToArray();
                _addressComboBox.Items.AddRange(addresses);

                if (_addressComboBox.Items.Count > 1)
                {
                    _addressComboBox.SelectedItem = _addressComboBox.Items[0];

                    _addressComboBox.Visible = true;
                    _ipAddressLabel.Visible = false;
                }
                else
                {
                    // Only the single-address case shows the address through the label, and it
                    // does not write it back into the settings.
                    _ipAddressLabel.Text = _addressComboBox.Items[0].ToString();

                    _ipAddressLabel.Visible = true;
                    _addressComboBox.Visible = false;
                }

                _noInterfaceLinkLabel.Visible = false;
                _noInterfaceLabel.Visible = false;
            }
            else
            {
                _addressComboBox.Visible = false;
                _ipAddressLabel.Visible = false;
                _noInterfaceLinkLabel.Visible = true;
                _noInterfaceLabel.Visible = true;
            }
        }

        #endregion RESET

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCameraBroadcasting()
        {
            // Compares by settings Id, so any camera in CameraManager's list with this Id counts.
            var camerasMatchingId =
                CameraManager.Cameras.Where(
                    camera =>
                        _cameraSettings.Id == camera.Settings.Id);

            // The Starting and Restarting states also count as broadcasting, so the port is kept
            // stable while a broadcast is coming up.
            return camerasMatchingId.Any(
                camera => camera.BroadcastingStatus == BroadcastingState.Broadcasting ||
                          camera.BroadcastingStatus == BroadcastingState.Starting ||
                          camera.BroadcastingStatus == BroadcastingState.Restarting);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int FindFreePort(int port)
        {
            // The requested port is tried first, so a caller's preferred port wins when it is
            // free.
            var localEndPoint = new IPEndPoint(IPAddress.Any, port);

            if (IsPortAvailable(localEndPoint) && !IsPortUsedByOtherCamera(port))
            {
                return port;
            }

            // Scans upward from 1030 while i is below IPEndPoint.MaxPort (65535), so the last port
            // tried is 65534. The first port that both binds and is not stored by another camera
            // is returned.
            for (var i = 1030; i < IPEndPoint.MaxPort; i++)
            {
                localEndPoint = new IPEndPoint(IPAddress.Any, i);

                if (IsPortAvailable(localEndPoint) && !IsPortUsedByOtherCamera(i))
                {
                    return i;
                }
            }

            // Returned when no port in the range passes both checks.
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsPortAvailable(EndPoint localEndPoint)
        {
            // Tests only IPv4 TCP on the given endpoint. A successful bind means the port is free
            // now, but nothing holds it after the socket is closed.
            var mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream,
                ProtocolType.Tcp);

            try
            {
                mSocket.Bind(localEndPoint);

                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                // Closed on every path so the trial bind never keeps the port occupied.
                mSocket.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsPortUsedByOtherCamera(int socketPort)
        {
            // Compares against the ports stored in the other cameras' settings, whether or not
            // they are broadcasting; this camera is excluded by Id.
            return
                CameraManager.Cameras.Any(
                    camera => camera.Settings.BroadcastingSettings.Port == socketPort && !(_cameraSettings.Id == camera.Settings.Id));
        }

        #endregion HELPERS

        #endregion GETTING

        #region EVENTS

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _portTextBox_TextChanged(object sender, EventArgs e)
        {
            // Any edit removes the "port in use" error so it does not linger while the user
            // corrects it.
            ClearErrors();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearErrors()
        {
            _errorProvider.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _resetButton_Click(object sender, EventArgs e)
        {
            // Only the port text changes here; the settings themselves take the new port when
            // GetPageData reads the text box.
            var port = _cameraSettings.BroadcastingSettings.Port;

            _portTextBox.Text = IsCameraBroadcasting()
                ? port.ToString(CultureInfo.InvariantCulture)
                : FindFreePort(1030).ToString(CultureInfo.InvariantCulture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _noInterfaceLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Starts the shell item ncpa.cpl through Process.Start so the user can set up a
            // network connection.
            Process.Start("ncpa.cpl");
        }

        #endregion EVENTS

        #endregion PRIVATE METHODS

        //======================================================================

        #region OVERRIDES

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Clears any port error each time the page is shown or hidden, so a stale error is not
            // shown when the user returns to it.
            ClearErrors();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // components owns the error provider created in InitializeComponent, so disposing it
            // releases the provider as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion OVERRIDES

        //======================================================================

        #region DESIGNER

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BroadcastSettingsPage));
            this.descriptionLabel = new Label();
            this._bitrateLabel = new Label();
            this._bitrateComboBox = new ComboBox();
            this._ipAddressCaptionLabel = new Label();
            this._portLabel = new Label();
            this._maxViewersLabel = new Label();
            this._resolutionLabel = new Label();
            this._addressComboBox = new ComboBox();
            this._portTextBox = new PortTextBox();
            this._maxConcurrentViewersComboBox = new ComboBox();
            this._resolutionComboBox = new ComboBox();
            this._ipAddressLabel = new Label();
            this._infoTip = new InfoTip();
            this._errorProvider = new ErrorProviderEx(this.components);
            this._resetButton = new Button();
            this._noInterfaceLinkLabel = new LinkLabel();
            this._noInterfaceLabel = new Label();
            ((ISupportInitialize)(this._infoTip)).BeginInit();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            //
            // descriptionLabel
            //
            resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
            this._errorProvider.SetError(this.descriptionLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this.descriptionLabel, ((ErrorIconAlignment)(resources.GetObject("descriptionLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this.descriptionLabel, ((int)(resources.GetObject("descriptionLabel.IconPadding"))));
            this.descriptionLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this.descriptionLabel.Name = "descriptionLabel";
            //
            // _bitrateLabel
            //
            resources.ApplyResources(this._bitrateLabel, "_bitrateLabel");
            this._errorProvider.SetError(this._bitrateLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._bitrateLabel, ((ErrorIconAlignment)(resources.GetObject("_bitrateLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._bitrateLabel, ((int)(resources.GetObject("_bitrateLabel.IconPadding"))));
            this._bitrateLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._bitrateLabel.Name = "_bitrateLabel";
            //
            // _bitrateComboBox
            //
            resources.ApplyResources(this._bitrateComboBox, "_bitrateComboBox");
            this._bitrateComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._errorProvider.SetError(this._bitrateComboBox, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._bitrateComboBox.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._bitrateComboBox, ((ErrorIconAlignment)(resources.GetObject("_bitrateComboBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._bitrateComboBox, ((int)(resources.GetObject("_bitrateComboBox.IconPadding"))));
            this._bitrateComboBox.Items.AddRange(new object[] {
                resources.GetString("_bitrateComboBox.Items"),
                resources.GetString("_bitrateComboBox.Items1"),
                resources.GetString("_bitrateComboBox.Items2"),
                resources.GetString("_bitrateComboBox.Items3"),
                resources.GetString("_bitrateComboBox.Items4")});
            this._bitrateComboBox.Name = "_bitrateComboBox";
            //
            // _ipAddressCaptionLabel
            //
            resources.ApplyResources(this._ipAddressCaptionLabel, "_ipAddressCaptionLabel");
            this._errorProvider.SetError(this._ipAddressCaptionLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._ipAddressCaptionLabel, ((ErrorIconAlignment)(resources.GetObject("_ipAddressCaptionLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._ipAddressCaptionLabel, ((int)(resources.GetObject("_ipAddressCaptionLabel.IconPadding"))));
            this._ipAddressCaptionLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._ipAddressCaptionLabel.Name = "_ipAddressCaptionLabel";
            //
            // _portLabel
            //
            resources.ApplyResources(this._portLabel, "_portLabel");
            this._errorProvider.SetError(this._portLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._portLabel, ((ErrorIconAlignment)(resources.GetObject("_portLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._portLabel, ((int)(resources.GetObject("_portLabel.IconPadding"))));
            this._portLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._portLabel.Name = "_portLabel";
            //
            // _maxViewersLabel
            //
            resources.ApplyResources(this._maxViewersLabel, "_maxViewersLabel");
            this._errorProvider.SetError(this._maxViewersLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._maxViewersLabel, ((ErrorIconAlignment)(resources.GetObject("_maxViewersLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._maxViewersLabel, ((int)(resources.GetObject("_maxViewersLabel.IconPadding"))));
            this._maxViewersLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._maxViewersLabel.Name = "_maxViewersLabel";
            //
            // _resolutionLabel
            //
            resources.ApplyResources(this._resolutionLabel, "_resolutionLabel");
            this._errorProvider.SetError(this._resolutionLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._resolutionLabel, ((ErrorIconAlignment)(resources.GetObject("_resolutionLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._resolutionLabel, ((int)(resources.GetObject("_resolutionLabel.IconPadding"))));
            this._resolutionLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._resolutionLabel.Name = "_resolutionLabel";
            //
            // _addressComboBox
            //
            resources.ApplyResources(this._addressComboBox, "_addressComboBox");
            this._addressComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._errorProvider.SetError(this._addressComboBox, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._addressComboBox.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._addressComboBox, ((ErrorIconAlignment)(resources.GetObject("_addressComboBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._addressComboBox, ((int)(resources.GetObject("_addressComboBox.IconPadding"))));
            this._addressComboBox.Name = "_addressComboBox";
            //
            // _portTextBox
            //
            resources.ApplyResources(this._portTextBox, "_portTextBox");
            this._errorProvider.SetError(this._portTextBox, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._portTextBox, ((ErrorIconAlignment)(resources.GetObject("_portTextBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._portTextBox, ((int)(resources.GetObject("_portTextBox.IconPadding"))));
            this._portTextBox.Name = "_portTextBox";
            this._portTextBox.TextChanged += new EventHandler(this._portTextBox_TextChanged);
            //
            // _maxConcurrentViewersComboBox
            //
            resources.ApplyResources(this._maxConcurrentViewersComboBox, "_maxConcurrentViewersComboBox");
            this._maxConcurrentViewersComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._errorProvider.SetError(this._maxConcurrentViewersComboBox, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._maxConcurrentViewersComboBox.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._maxConcurrentViewersComboBox, ((ErrorIconAlignment)(resources.GetObject("_maxConcurrentViewersComboBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._maxConcurrentViewersComboBox, ((int)(resources.GetObject("_maxConcurrentViewersComboBox.IconPadding"))));
            this._maxConcurrentViewersComboBox.Items.AddRange(new object[] {
                resources.GetString("_maxConcurrentViewersComboBox.Items"),
                resources.GetString("_maxConcurrentViewersComboBox.Items1"),
                resources.GetString("_maxConcurrentViewersComboBox.Items2"),
                resources.GetString("_maxConcurrentViewersComboBox.Items3"),
                resources.GetString("_maxConcurrentViewersComboBox.Items4")});
            this._maxConcurrentViewersComboBox.Name = "_maxConcurrentViewersComboBox";
            //
            // _resolutionComboBox
            //
            resources.ApplyResources(this._resolutionComboBox, "_resolutionComboBox");
            this._resolutionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._errorProvider.SetError(this._resolutionComboBox, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._resolutionComboBox.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._resolutionComboBox, ((ErrorIconAlignment)(resources.GetObject("_resolutionComboBox.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._resolutionComboBox, ((int)(resources.GetObject("_resolutionComboBox.IconPadding"))));
            this._resolutionComboBox.Items.AddRange(new object[] {
                resources.GetString("_resolutionComboBox.Items"),
                resources.GetString("_resolutionComboBox.Items1"),
                resources.GetString("_resolutionComboBox.Items2"),
                resources.GetString("_resolutionComboBox.Items3"),
                resources.GetString("_resolutionComboBox.Items4"),
                resources.GetString("_resolutionComboBox.Items5"),
                resources.GetString("_resolutionComboBox.Items6")});
            this._resolutionComboBox.Name = "_resolutionComboBox";
            //
            // _ipAddressLabel
            //
            resources.ApplyResources(this._ipAddressLabel, "_ipAddressLabel");
            this._errorProvider.SetError(this._ipAddressLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._ipAddressLabel, ((ErrorIconAlignment)(resources.GetObject("_ipAddressLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._ipAddressLabel, ((int)(resources.GetObject("_ipAddressLabel.IconPadding"))));
            this._ipAddressLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._ipAddressLabel.Name = "_ipAddressLabel";
            //
            // _infoTip
            //
            resources.ApplyResources(this._infoTip, "_infoTip");
            this._errorProvider.SetError(this._infoTip, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._infoTip, ((ErrorIconAlignment)(resources.GetObject("_infoTip.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._infoTip, ((int)(resources.GetObject("_infoTip.IconPadding"))));
            this._infoTip.Name = "_infoTip";
            this._infoTip.TabStop = false;
            //
            // _errorProvider
            //
            this._errorProvider.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            //
            // _resetButton
            //
            resources.ApplyResources(this._resetButton, "_resetButton");
            this._errorProvider.SetError(this._resetButton, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._resetButton, ((ErrorIconAlignment)(resources.GetObject("_resetButton.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._resetButton, ((int)(resources.GetObject("_resetButton.IconPadding"))));
            this._resetButton.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._resetButton.Name = "_resetButton";
            this._resetButton.UseVisualStyleBackColor = true;
            this._resetButton.Click += new EventHandler(this._resetButton_Click);
            //
            // _noInterfaceLinkLabel
            //
            resources.ApplyResources(this._noInterfaceLinkLabel, "_noInterfaceLinkLabel");
            this._noInterfaceLinkLabel.ActiveLinkColor = SystemColors.HotTrack;
            this._errorProvider.SetError(this._noInterfaceLinkLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._noInterfaceLinkLabel, ((ErrorIconAlignment)(resources.GetObject("_noInterfaceLinkLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._noInterfaceLinkLabel, ((int)(resources.GetObject("_noInterfaceLinkLabel.IconPadding"))));
            this._noInterfaceLinkLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._noInterfaceLinkLabel.LinkBehavior = LinkBehavior.HoverUnderline;
            this._noInterfaceLinkLabel.LinkColor = SystemColors.HotTrack;
            this._noInterfaceLinkLabel.Name = "_noInterfaceLinkLabel";
            this._noInterfaceLinkLabel.TabStop = true;
            this._noInterfaceLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this._noInterfaceLinkLabel_LinkClicked);
            //
            // _noInterfaceLabel
            //
            resources.ApplyResources(this._noInterfaceLabel, "_noInterfaceLabel");
            this._errorProvider.SetError(this._noInterfaceLabel, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this._noInterfaceLabel, ((ErrorIconAlignment)(resources.GetObject("_noInterfaceLabel.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._noInterfaceLabel, ((int)(resources.GetObject("_noInterfaceLabel.IconPadding"))));
            this._noInterfaceLabel.ImageKey = Strings.AddEditCamera_Configure_Actions_StartFolder_Description;
            this._noInterfaceLabel.Name = "_noInterfaceLabel";
            //
            // BroadcastSettingsPage
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this._noInterfaceLinkLabel);
            this.Controls.Add(this._resetButton);
            this.Controls.Add(this._infoTip);
            this.Controls.Add(this._portTextBox);
            this.Controls.Add(this._resolutionComboBox);
            this.Controls.Add(this._maxConcurrentViewersComboBox);
            this.Controls.Add(this._addressComboBox);
            this.Controls.Add(this._resolutionLabel);
            this.Controls.Add(this._maxViewersLabel);
            this.Controls.Add(this._portLabel);
            this.Controls.Add(this._ipAddressCaptionLabel);
            this.Controls.Add(this._bitrateComboBox);
            this.Controls.Add(this._bitrateLabel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this._ipAddressLabel);
            this.Controls.Add(this._noInterfaceLabel);
            this._errorProvider.SetError(this, Strings.AddEditCamera_Configure_Actions_StartFolder_Description);
            this._errorProvider.SetIconAlignment(this, ((ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "BroadcastSettingsPage";
            ((ISupportInitialize)(this._infoTip)).EndInit();
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion DESIGNER
    }
}
