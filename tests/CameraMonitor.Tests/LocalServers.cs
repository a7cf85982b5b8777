namespace CameraMonitor.Tests
{
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;

    /// <summary>
    /// The loopback servers the tests start (HTTP camera, FTP, SMTP sink), the free ports they take, and the alarm sound they play.
    /// </summary>
    internal static class LocalServers
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Starts the server and waits, at most five seconds, until it accepts on the port.</summary>
        public static Process Start(string program, string arguments, int port)
        {
            var server = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            for (int i = 0; i < 50 && !Accepts(port); i++)
                Thread.Sleep(100);
            return server;
        }

        public static void Stop(Process server)
        {
            if (!server.HasExited)
                server.Kill();
            server.Dispose();
        }

        /// <summary>Puts a frame of one colour in the folder the HTTP camera serves, whole at once.</summary>
        public static void ServeFrame(string folder, Color color)
        {
            using (var bitmap = new Bitmap(80, 60))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(Path.Combine(folder, "next.png"), ImageFormat.Png);
            }

            File.Copy(Path.Combine(folder, "next.png"), Path.Combine(folder, "frame.png"), true);
        }

        /// <summary>Writes a WAV file that plays for a minute (1000 bytes a second), as an alarm sound.</summary>
        public static void WriteMinuteOfSound(string path)
        {
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF\0\0\0\0WAVEfmt "));
                writer.Write(16);
                writer.Write(new byte[8]);
                writer.Write(1000);
                writer.Write(new byte[4]);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(60000);
            }
        }

        /// <summary>The first frame of the Motion-JPEG stream that a broadcast sends its viewer.</summary>
        public static Image FirstFrame(WebResponse viewer)
        {
            var stream = viewer.GetResponseStream();
            int length = 0;
            for (string line = ReadLine(stream); line.Length > 0 || length == 0; line = ReadLine(stream))
            {
                if (line.StartsWith("Content-Length:"))
                    length = int.Parse(line.Substring(15));
            }

            var jpeg = new byte[length];
            for (int read = 0; read < length; read += stream.Read(jpeg, read, length - read))
            {
            }

            return Image.FromStream(new MemoryStream(jpeg));
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
                line.Append(b < 0 ? throw new EndOfStreamException() : (char)b);
            return line.ToString().Trim();
        }

        private static bool Accepts(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                    return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
