namespace j5bTGG0b2YBXkREdtvN
{
    using DSUtilities.Templates.Wizard;

    /// <summary>
    /// An import wizard page the file-selection step hides, so the wizard passes over it.
    /// </summary>
    public class JuGYHu0MNIuC9y4I2MB : Page
    {
    }
}
