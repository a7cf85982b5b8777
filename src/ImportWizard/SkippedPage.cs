namespace ImportWizard
{
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// An import wizard page the file-selection step hides, so the wizard passes over it.
    /// </summary>
    public class SkippedPage : Page
    {
    }
}
