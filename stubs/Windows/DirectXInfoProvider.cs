// Stand-in for the DirectX probe the main window makes on Windows 8 (version 6.2): Mono has no
// DirectX, and the version test never matches here.
namespace DirectXInformation
{
    using System;

    /// <summary>
    /// Reads the DirectX installation when created; there is none to read.
    /// </summary>
    public class DirectXInfoProvider : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
