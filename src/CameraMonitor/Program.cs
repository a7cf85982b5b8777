namespace CameraMonitor
{
    using System;
    using CommandLineParser;

    /// <summary>
    /// Starts the program: reads the command line and runs the main window.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            ParserResult result = Parser.Parse(args);

            // A language on the command line overrides the stored one; null keeps the stored one.
            MainForm mainForm = new MainForm(result.Language);
            mainForm.RunCommand(result);
            System.Windows.Forms.Application.Run(mainForm);
        }
    }
}
