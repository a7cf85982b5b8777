namespace ImportWizard
{
    using System.Collections.Generic;
    using Cameras.Settings;
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// What the import wizard's progress page imports: the file, its cameras, and whether the
    /// cameras already present are removed first.
    /// </summary>
    public class ImportPageData : IPageData
    {
        public string FileLocation { get; set; }

        public string ImportFileName { get; set; }

        public int NumberOfCamerasToImport { get; set; }

        public bool RemovePrevious { get; set; }

        public List<ICameraSettings> ImportCameraList { get; set; } = new List<ICameraSettings>();
    }
}
