/*
 * Records timestamped messages while the application is in debug mode and turns them into a text
 * timing report. The constructor and Reset log a start event, and TakeSample appends later ones.
 * GetReport sorts the events by time and prints, for each one, its offset from the first event,
 * its gap from the previous event and that gap's share of the whole span. Outside debug mode
 * nothing is stored and GetReport returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Zendanix.Belmerel.Shared.Diagnostics
{
    public class Event
    {
        public string Message;
        public DateTime TimeStamp;

        public Event(string message, DateTime timestamp)
        {
            Message = message;
            TimeStamp = timestamp;
        }
    }

    public class Profiler : IDisposable
    {
        /// <summary>
        /// Changed only under debug mode, because TakeSample and Reset both check the flag before
        /// touching the list.
        /// </summary>
        List<Event> _events = new List<Event>();

        public Profiler()
        {
            // The start sample marks time zero for the report, but it is recorded only if debug
            // mode is already on when the profiler is built.
            TakeSample("Profiler started.");
        }

        public void Reset()
        {
            if (BelmerelApplicationBase.Current.IsDebugMode)
            {
                _events.Clear();
                TakeSample("Profiler started.");
            }
        }

        public void TakeSample(string message)
        {
            if (BelmerelApplicationBase.Current.IsDebugMode)
            {
                _events.Add(new Event(message, DateTime.Now));
            }
        }

        public string GetReport()
        {
            if (BelmerelApplicationBase.Current.IsDebugMode)
            {
                // A report needs both a start and an end event, so a lone start event yields this
                // text instead of a table.
                if (_events.Count < 2)
                {
                    return "Log is empty";
                }
                else
                {
                    var builder = new StringBuilder();

                    // Sorting makes the first element the earliest, so the offsets and gaps
                    // computed below are never negative.
                    var events = _events.OrderBy(x => x.TimeStamp);

                    // totalTime is the span from the earliest to the latest event and is the base
                    // for every percentage.
                    var totalTime = (events.Max(x => x.TimeStamp) - events.Min(x => x.TimeStamp)).TotalMilliseconds;

                    var previousTime = events.First().TimeStamp;
                    var firstTime = events.First().TimeStamp;

                    foreach (var item in events)
                    {
                        // With samples at 0, 40 and 100 ms, totalTime is 100 and the rows read
                        // 0/0/0%, 40/40/40% and 100/60/60%. The int casts drop fractions of a
                        // millisecond and of a percent.
                        builder.AppendLine($"Time: {(int)(item.TimeStamp - firstTime).TotalMilliseconds,15} ms\t\tDur: {(int)(item.TimeStamp - previousTime).TotalMilliseconds,15} ms, {(int)(100.0 * (item.TimeStamp - previousTime).TotalMilliseconds / totalTime),5}%;\t\t{item.Message}");
                        // Moving previousTime forward makes Dur the gap to the row just before,
                        // not to the start.
                        previousTime = item.TimeStamp;                                          
                    }

                    return builder.ToString();
                }
            }
            else
            {
                return null;
            }
        }

        public void PrintReport()
        {
            if (BelmerelApplicationBase.Current.IsDebugMode)
            {
                if (Debugger.IsAttached)
                {
                }
            }
        }

        public void Dispose()
        {
            if (BelmerelApplicationBase.Current.IsDebugMode)
            {
                PrintReport();
            }
        }
    }
}
