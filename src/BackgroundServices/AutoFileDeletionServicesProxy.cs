namespace BackgroundServices
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Threading;
    using DSUtilities.IO;

    /// <summary>
    /// Deletes the oldest recordings and photos of the media folder: those older than the age
    /// limit, then, oldest first, as many as the drive needs to have the free space asked for.
    /// Started, it makes a pass at once and every hour.
    /// </summary>
    public class AutoFileDeletionServicesProxy : IBackgroundService
    {
        private static readonly TimeSpan passInterval = TimeSpan.FromHours(1);

        private readonly object passLock = new object();
        private IAutoFileDeletionSettings settings;
        private Timer timer;

        private AutoFileDeletionServicesProxy()
        {
        }

        public static AutoFileDeletionServicesProxy Instance { get; } = new AutoFileDeletionServicesProxy();

        public State State { get; private set; }

        /// <summary>Raised after each pass with the number of files it deleted.</summary>
        public event EventHandler<AutoFileDeletionCompletedEventArgs> AutoFileDeletionCompleted;

        public void ApplyAutoFileDeletionSettings(IAutoFileDeletionSettings settings)
        {
            this.settings = settings;
        }

        public void StartService()
        {
            State = State.WaitingForTrigger;
            timer?.Dispose();
            timer = new Timer(_ => ForceDeleteFiles(true), null, TimeSpan.Zero, passInterval);
        }

        public void StopService()
        {
            timer?.Dispose();
            timer = null;
            State = State.Stopped;
        }

        /// <summary>Makes a pass on a pool thread.</summary>
        public void ForceDeleteFilesAsync(bool notify)
        {
            ThreadPool.QueueUserWorkItem(_ => ForceDeleteFiles(notify));
        }

        /// <summary>Makes a pass now; with notify, AutoFileDeletionCompleted reports it.</summary>
        public void ForceDeleteFiles(bool notify)
        {
            IAutoFileDeletionSettings current = settings;
            if (current == null || current.DeletionCriteria == AutoFileDeletionCriteria.None || !Directory.Exists(current.TargetFolderPath))
            {
                return;
            }

            lock (passLock)
            {
                State stateBefore = State;
                State = State.Running;
                try
                {
                    List<FileInfo> files = new DirectoryInfo(current.TargetFolderPath).GetFiles("*", SearchOption.AllDirectories)
                        .OrderBy(file => file.LastWriteTimeUtc).ToList();
                    int byAge = 0;
                    int bySpace = 0;
                    if (current.DeletionCriteria.HasFlag(AutoFileDeletionCriteria.CreateTime))
                    {
                        DateTime oldest = DateTime.UtcNow.AddDays(-current.MaxFileAgeInDays);
                        byAge = files.TakeWhile(file => file.LastWriteTimeUtc < oldest).Count(TryDelete);
                        files.RemoveAll(file => !File.Exists(file.FullName));
                    }

                    if (current.DeletionCriteria.HasFlag(AutoFileDeletionCriteria.DiskUsage))
                    {
                        // The space a deleted file gave back is counted, not measured again.
                        ulong free = IOFactory.Instance.CreateDirectoryValidator().GetFreeDiskSpace(current.TargetFolderPath);
                        foreach (FileInfo file in files)
                        {
                            if (free >= (ulong)Math.Max(0, current.MinFreeDiskSpace))
                            {
                                break;
                            }

                            long length = file.Length;
                            if (TryDelete(file))
                            {
                                bySpace++;
                                free += (ulong)length;
                            }
                        }
                    }

                    if (notify)
                    {
                        AutoFileDeletionCompleted?.Invoke(this, new AutoFileDeletionCompletedEventArgs(byAge, bySpace));
                    }
                }
                finally
                {
                    State = stateBefore;
                }
            }
        }

        /// <summary>A file in use or protected is left for a later pass.</summary>
        private static bool TryDelete(FileInfo file)
        {
            try
            {
                file.Delete();
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is SecurityException)
            {
                return false;
            }
        }
    }
}
