// Stand-in for the camera's video broadcasting server: every HTTP GET on the broadcasting address
// and port is answered with the camera's latest frame as a JPEG (HttpListener).
namespace Cameras.Gdip
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Net;
    using System.Threading;

    /// <summary>Serves the latest frame over HTTP until disposed.</summary>
    internal sealed class FrameBroadcaster : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<Image> getFrame;

        /// <summary>Starts listening on the URL prefix.</summary>
        public FrameBroadcaster(string prefix, Func<Image> getFrame)
        {
            this.getFrame = getFrame;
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
                using (var response = context.Response)
                using (var frame = getFrame())
                {
                    if (frame == null)
                    {
                        response.StatusCode = (int)HttpStatusCode.ServiceUnavailable;
                        continue;
                    }
                    response.ContentType = "image/jpeg";
                    try
                    {
                        frame.Save(response.OutputStream, ImageFormat.Jpeg);
                    }
                    catch (HttpListenerException)
                    {
                        // The viewer went away.
                    }
                }
            }
        }
    }
}
