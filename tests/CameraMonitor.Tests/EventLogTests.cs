/*
 * Unit checks on the shared event log and its helpers: adding, disabling, filtering and removing
 * entries with their events; adding from many threads; the text persister's line format; link and
 * entry factories reached by reflection; the save-interval calculator; and the alarm link command.
 * The constructor and Dispose both enable and clear the log, so each test starts and ends with an
 * empty, enabled log. Dispose also deletes the temp file the persister test writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AppEventLog;
using AsyncAudioPlayerContract;
using AudioLinks;
using Cameras;
using SecurityMonitorPro;
using Xunit;

namespace CameraMonitor.Tests
{
    /// <summary>
    /// The program's one event log is shared, so these tests run one after another in one class.
    /// </summary>
    public class EventLogTests : IDisposable
    {
        private readonly IEventLog log = Factory.Instance.GetEventLog();
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own file name.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "evl-" + Guid.NewGuid().ToString("N") + ".txt");

        public EventLogTests()
        {
            // Undoes a log left disabled by an earlier test before the entries are cleared.
            log.Enabled = true;
            log.Clear();
        }

        public void Dispose()
        {
            log.Enabled = true;
            log.Clear();
            // The file is deleted whether or not the test wrote it.
            File.Delete(file);
        }

        private static LogEntry Entry(string text, LogEntryType type = LogEntryType.Information)
        {
            return new LogEntry { Description = text, EntryType = type };
        }

        private static DateTime Parse(string text) => DateTime.Parse(text, CultureInfo.InvariantCulture);

        private static object CallFactory(string method, params object[] args)
        {
            // Finds the public static method by name, parameter count and parameter types. Single
            // throws if no overload fits or several do.
            Type factory = typeof(LogEntry).Assembly.GetType("LogEntries.LogEntryFactory", true);
            MethodInfo info = factory.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length
                    && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a == null ? null : a.GetType()), new TypeFit()));
            return info.Invoke(null, args);
        }

        private sealed class TypeFit : IEqualityComparer<Type>
        {
            /// <summary>
            /// SequenceEqual passes the parameter type first and the argument type second. An
            /// argument fits when its type can be assigned to the parameter.
            /// </summary>
            public bool Equals(Type parameter, Type argument) => argument == null ? !parameter.IsValueType : parameter.IsAssignableFrom(argument);

            /// <summary>
            /// A constant hash is enough, since SequenceEqual only calls Equals.
            /// </summary>
            public int GetHashCode(Type type) => 0;
        }

        [Fact]
        public void AddEntryKeepsOrderAndRaisesEntryAdded()
        {
            var added = new List<LogEntry>();
            EventHandler<EntryAddedEventArgs> handler = (s, e) => added.Add(e.LogEntry);
            log.EntryAdded += handler;
            try
            {
                LogEntry first = Entry("one"), second = Entry("two");
                log.AddEntry(first);
                log.AddEntry(second);

                Assert.Equal(new[] { first, second }, log.Entries);
                // The event reports the same instances in the same order as Entries.
                Assert.Equal(new[] { first, second }, added);
            }
            finally
            {
                log.EntryAdded -= handler;
            }
        }

        [Fact]
        public void DisabledLogDropsEntriesWithoutEvent()
        {
            bool raised = false;
            EventHandler<EntryAddedEventArgs> handler = (s, e) => raised = true;
            log.EntryAdded += handler;
            log.Enabled = false;
            log.AddEntry(Entry("dropped"));
            log.EntryAdded -= handler;

            // A disabled log neither keeps the entry nor raises EntryAdded.
            Assert.False(raised);
            Assert.Empty(log.Entries);
        }

        [Fact]
        public void GetAllFiltersAndRemoveAllReportsOnlyRealRemovals()
        {
            log.AddEntry(Entry("keep"));
            log.AddEntry(Entry("drop", LogEntryType.Error));
            int cleared = 0;
            EventHandler handler = (s, e) => cleared++;
            log.EntriesCleared += handler;
            try
            {
                Assert.Equal("drop", log.GetAll(e => e.EntryType == LogEntryType.Error).Single().Description);

                log.RemoveAll(e => e.Description == "none");
                // A RemoveAll that matches nothing raises no EntriesCleared.
                Assert.Equal(0, cleared);

                log.RemoveAll(e => e.EntryType == LogEntryType.Error);
                Assert.Equal(1, cleared);
                Assert.Equal("keep", log.Entries.Single().Description);

                log.Clear();
                // Clear raises EntriesCleared too, bringing the count to two.
                Assert.Equal(2, cleared);
                Assert.Empty(log.Entries);
            }
            finally
            {
                log.EntriesCleared -= handler;
            }
        }

        [Fact]
        public void ConcurrentWritersLoseNoEntry()
        {
            int count = 0;
            // The handler runs on many threads at once, so the count uses Interlocked.
            EventHandler<EntryAddedEventArgs> handler = (s, e) => System.Threading.Interlocked.Increment(ref count);
            log.EntryAdded += handler;
            Parallel.For(0, 2000, i => log.AddEntry(Entry("e" + i)));
            log.EntryAdded -= handler;

            // All 2000 parallel adds must be kept and reported.
            Assert.Equal(2000, log.Entries.Count());
            Assert.Equal(2000, count);
        }

        [Fact]
        public void TextPersisterWritesOneLinePerEntry()
        {
            var when = new DateTime(2024, 3, 5, 14, 7, 9);
            Factory.Instance.CreateTextLogEntriesPersister().SaveLogEntries(new[]
            {
                new LogEntry { DateTime = when, EntryType = LogEntryType.Stamp, Description = "saved" },
                new LogEntry { DateTime = when, EntryType = LogEntryType.Error, Description = "two\r\nlines" }
            }, file);

            // Each entry gives one line: time, tab, type, tab, text. A Stamp entry is written as
            // Information, and the line break in the text becomes a space.
            Assert.Equal(new[]
            {
                "2024-03-05 14:07:09\tInformation\tsaved",
                "2024-03-05 14:07:09\tError\ttwo lines"
            }, File.ReadAllLines(file));
        }

        [Fact]
        public void LinkCoversFirstOccurrenceOfItsText()
        {
            // "link" occurs at index 4 and index 9; the link covers the first one, so it starts at
            // 4 and is 4 characters long.
            var link = (LinkInfo)CallFactory("CreateLinkInfo", "abc link link", "link", null, null);
            Assert.Equal(4, link.Start);
            Assert.Equal(4, link.Length);

            var missing = (LinkInfo)CallFactory("BuildLinkInfo", "abc", "xyz", null, null);
            // Text that does not occur gives Start -1.
            Assert.Equal(-1, missing.Start);
        }

        [Fact]
        public void EntryWithoutLinksHasNullLinks()
        {
            var entry = (HyperlinkedLogEntry)CallFactory("TextWithLinks", "text", LogEntryType.Event, null);
            // Links stay null when none are given.
            Assert.Null(entry.Links);

            var linked = (HyperlinkedLogEntry)CallFactory("CreateEventLogEntry", "text", LogEntryType.Error, new[] { new LinkInfo() });
            Assert.Single(linked.Links);
            Assert.Equal(LogEntryType.Error, linked.EntryType);
        }

        [Fact]
        public void CameraEntriesCarryTheCameraId()
        {
            // Passing an int id gives a camera entry, which is also a PlainCameraLogs entry.
            var plain = CallFactory("CreateEntry", "removed", LogEntryType.EventLog, 7);
            Assert.IsType<CameraLogs.EventLogEntry>(plain);
            Assert.IsAssignableFrom<PlainCameraLogs.EventLogEntry>(plain);
            Assert.Equal(7, ((ICameraLogEntry)plain).CameraId);

            var linked = (HyperlinkedLogEntry)CallFactory("CreateEntryWithLinksAndData", "stopped", LogEntryType.Info, new LinkInfo[0], 3, "reason");
            Assert.Equal(3, ((ICameraLogEntry)linked).CameraId);
            Assert.Equal("reason", linked.Data);
        }

        [Theory]
        [InlineData("2024-03-05 09:00", "2024-03-05 08:00", 1)]
        [InlineData("2024-03-05 09:00", "2024-03-05 10:00", 23)]
        [InlineData("2024-03-05 09:00", "2024-03-05 09:00", 24)]
        public void DailySaveWaitsForTheNextTimeOfDay(string persist, string now, int hours)
        {
            double ms = EventLogSaveIntervalCalculator.GetSaveIntervalForEveryDay(Parse(persist), Parse(now));
            Assert.Equal(TimeSpan.FromHours(hours).TotalMilliseconds, ms);
        }

        [Theory]
        [InlineData(DayOfWeek.Tuesday, "2024-03-05 08:00", 1)] // a Tuesday, before the time
        [InlineData(DayOfWeek.Tuesday, "2024-03-05 10:00", 7 * 24 - 1)]
        [InlineData(DayOfWeek.Monday, "2024-03-05 09:00", 6 * 24)]
        [InlineData(DayOfWeek.Thursday, "2024-03-05 09:00", 2 * 24)]
        public void WeeklySaveWaitsForTheNextWeekday(DayOfWeek day, string now, int hours)
        {
            double ms = EventLogSaveIntervalCalculator.GetSaveIntervalForSpecificWeekDay(day, TimeSpan.FromHours(9), Parse(now));
            Assert.Equal(TimeSpan.FromHours(hours).TotalMilliseconds, ms);
        }
        private sealed class FakePlayer : IAsyncWrapper
        {
            public int Stops;

            public FakePlayer(AudioPlayerState state)
            {
                State = state;
            }

            public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred { add { } remove { } }
            public event EventHandler PlayingStarted { add { } remove { } }
            public event EventHandler PlayingStopped { add { } remove { } }
            public event EventHandler PlayingCompleted { add { } remove { } }

            public AudioPlayerState State { get; }

            public bool IsAudioFileValid(string path) => true;
            public void LoadAudioFile(string path) { }
            public void PlayAudio(int duration) { }
            public void StopAudio() => Stops++;
            public void UnloadAudioFile() { }
            public void Dispose() { }
        }

        [Theory]
        [InlineData(AudioPlayerState.Playing, 1)]
        [InlineData(AudioPlayerState.Paused, 1)]
        [InlineData(AudioPlayerState.Ready, 0)]
        public void TurnOffAlarmLinkStopsOnlyASoundingAlarm(AudioPlayerState state, int stops)
        {
            // The command type has a non-public constructor, so Activator is told to allow it.
            var command = (ICommand)Activator.CreateInstance(typeof(LogEntry).Assembly.GetType("LinkActions.AlarmSettingsLink", true), true);
            var player = new FakePlayer(state);
            var args = new AudioPlayerLink(player);

            Assert.True(command.CanExecute(args));
            command.Execute(args);
            Assert.Equal(stops, player.Stops);
        }
    }
}
