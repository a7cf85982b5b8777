namespace Cameras.Settings
{
    /// <summary>
    /// Text drawn over the picture, as RTF.
    /// </summary>
    public interface IGenericTextLabelSettings
    {
        string RtfString { get; set; }
    }
}
