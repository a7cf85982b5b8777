// Stand-in for the camera's video broadcasting server: every HTTP GET on the broadcasting address
// and port is a viewer, sent the camera's latest frames at the broadcast resolution as a
// Motion-JPEG stream (HttpListener) until it leaves; viewers past the maximum are turned away.
namespace Cameras.Gdip
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using Cameras.Settings;

    /// <summary>Serves the latest frames over HTTP until disposed.</summary>
    internal sealed class FrameBroadcaster : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<Image> getFrame;
        private readonly Func<IBroadcastingSettings> getSettings;
        private int viewers;

        /// <summary>Starts listening on the URL prefix.</summary>
        public FrameBroadcaster(string prefix, Func<Image> getFrame, Func<IBroadcastingSettings> getSettings)
        {
            this.getFrame = getFrame;
            this.getSettings = getSettings;
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Camera broadcasting" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    return;
                }
                new Thread(() => Stream(context.Response)) { IsBackground = true, Name = "Camera broadcast viewer" }.Start();
            }
        }

        /// <summary>Sends frames to one viewer until it leaves or broadcasting stops; past the maximum, Service Unavailable.</summary>
        private void Stream(HttpListenerResponse response)
        {
            using (response)
            {
                if (Interlocked.Increment(ref viewers) > getSettings().MaxConcurrentViewers)
                {
                    Interlocked.Decrement(ref viewers);
                    response.StatusCode = (int)HttpStatusCode.ServiceUnavailable;
                    return;
                }
                response.ContentType = "multipart/x-mixed-replace; boundary=frame";
                try
                {
                    while (listener.IsListening)
                    {
                        using (var frame = getFrame())
                        {
                            if (frame != null)
                            {
                                using (var scaled = new Bitmap(frame, getSettings().VideoResolution ?? frame.Size))
                                using (var jpeg = new MemoryStream())
                                {
                                    scaled.Save(jpeg, ImageFormat.Jpeg);
                                    byte[] header = Encoding.ASCII.GetBytes("--frame\r\nContent-Type: image/jpeg\r\nContent-Length: " + jpeg.Length + "\r\n\r\n");
                                    response.OutputStream.Write(header, 0, header.Length);
                                    jpeg.WriteTo(response.OutputStream);
                                    response.OutputStream.Write(new byte[] { 13, 10 }, 0, 2);
                                }
                            }
                        }
                        Thread.Sleep(200);
                    }
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is IOException || ex is ObjectDisposedException || ex is InvalidOperationException)
                {
                    // The viewer went away, or broadcasting stopped.
                }
                finally
                {
                    Interlocked.Decrement(ref viewers);
                }
            }
        }
    }
}
