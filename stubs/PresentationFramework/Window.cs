// Stand-in for WPF's PresentationFramework assembly, which Mono does not have. It is copied beside the
// program at run time (never compiled against) so that classes with fields of these types load.
#if PRESENTATIONFRAMEWORK_STUB
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    /// <summary>Stand-in for WPF's window state.</summary>
    public enum WindowState
    {
        Normal = 0,
        Minimized = 1,
        Maximized = 2
    }

    /// <summary>Stand-in for WPF's window: it cannot open under Mono.</summary>
    public class Window
    {
    }
}
#endif
