/*
 * LogFileMonitor polls a file's last-write time on a timer and records each new value, under one
 * lock it shares with its readers; StartMonitoring sets the baseline and StopMonitoring takes a
 * final sample. LogFile reads a whole text file and returns its last lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace WexInstaller.Core
{
  /// <summary>
  /// Watches a file (which need not exist yet) and records the times it was written while monitoring runs.
  /// </summary>
  public class LogFileMonitor : IDisposable
  {
    /// <summary>
    /// Milliseconds between samples; several writes within one interval are recorded as a single
    /// change.
    /// </summary>
    private const int POLL_INTERVAL = 500;
    private readonly string filePath;
    private System.Threading.Timer pollTimer;
    private DateTime lastWriteTime;

    public LogFileMonitor(string filePath)
    {
      this.filePath = filePath;
      ChangeTimestampsList = new List<DateTime>();
    }

    public string Name
    {
      // Backslashes become slashes first, so the file name is found on either platform:
      // C:\data\host.err gives host.err.
      get { return Path.GetFileName(filePath.Replace('\\', '/')); }
    }

    public bool ChangesMonitorRunning { get; private set; }
    /// <summary>
    /// The list also serves as the lock object for the timer callback and for every reader.
    /// </summary>
    public List<DateTime> ChangeTimestampsList { get; private set; }

    public int TotalChanges
    {
      get { lock (ChangeTimestampsList) { return ChangeTimestampsList.Count; } }
    }

    public void StartMonitoring()
    {
      lock (ChangeTimestampsList)
      {
        ChangeTimestampsList.Clear();
        // The current write time becomes the baseline, so a file written before monitoring starts
        // is not counted.
        lastWriteTime = WriteTime();
        ChangesMonitorRunning = true;
        pollTimer = new System.Threading.Timer(Poll, null, POLL_INTERVAL, POLL_INTERVAL);
      }
    }

    public void StopMonitoring()
    {
      lock (ChangeTimestampsList)
      {
        if (pollTimer != null)
        {
          pollTimer.Dispose();
          pollTimer = null;
        }
        ChangesMonitorRunning = false;
      }
      // A final sample, taken after the timer is gone, catches a write made since its last tick.
      Poll(null);
    }

    /// <summary>
    /// True if a change was recorded within lastMilliseconds before reference.
    /// </summary>
    public bool HasChangesInTimeInterval(double lastMilliseconds, DateTime reference)
    {
      lock (ChangeTimestampsList)
      {
        // Example: with reference 10:00:05 and 2000 ms, a change at 10:00:04 counts, while changes
        // at 10:00:02 or 10:00:06 do not.
        return ChangeTimestampsList.Any(t => t <= reference && (reference - t).TotalMilliseconds <= lastMilliseconds);
      }
    }

    public void Dispose()
    {
      StopMonitoring();
    }

    private DateTime WriteTime()
    {
      return File.Exists(filePath) ? File.GetLastWriteTime(filePath) : DateTime.MinValue;
    }

    private void Poll(object state)
    {
      lock (ChangeTimestampsList)
      {
        DateTime current = WriteTime();
        // A missing file reads as MinValue and is not recorded, but it still becomes the baseline,
        // so recreating the file counts as a change.
        if (current != lastWriteTime && current != DateTime.MinValue)
        {
          ChangeTimestampsList.Add(current);
        }
        lastWriteTime = current;
      }
    }
  }

  /// <summary>
  /// A text log file read from its end.
  /// </summary>
  public class LogFile
  {
    private readonly string path;
    private readonly Encoding encoding;
    private readonly string lineSeparator;

    public LogFile(string path, Encoding encoding, string lineSeparator)
    {
      this.path = path;
      this.encoding = encoding;
      this.lineSeparator = lineSeparator;
    }

    public string Description { get; set; }

    public bool Exists
    {
      get { return File.Exists(path); }
    }

    /// <summary>
    /// The last n lines of the file (fewer if it is shorter), joined by its line separator.
    /// </summary>
    public string GetLastNLines(long n)
    {
      string text;
      using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (StreamReader reader = new StreamReader(stream, encoding))
      {
        text = reader.ReadToEnd();
      }
      // Dropping one trailing separator keeps the empty text after it from counting as a line:
      // 'a\nb\n' with n = 1 gives 'b'.
      if (text.EndsWith(lineSeparator))
      {
        text = text.Substring(0, text.Length - lineSeparator.Length);
      }
      string[] lines = text.Split(new string[] { lineSeparator }, StringSplitOptions.None);
      // With 3 lines and n = 5, Math.Max keeps the skip at 0 and all lines are returned.
      return String.Join(lineSeparator, lines.Skip((int)Math.Max(0, lines.Length - n)));
    }
  }
}
