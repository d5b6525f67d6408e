// Stand-in for the Java bridge types of Mono.Android (Java.Lang, Java.Util, Java.Util.Regex, Java.IO, Java.Interop):
// plain managed objects; nothing crosses into a Java VM.
using System;

namespace Java.Lang
{
    /// <summary>Base of every Android object; disposing runs Dispose(true) once.</summary>
    public partial class Object : IDisposable, Android.Runtime.IJavaObject
    {
        bool _disposed;

        public Object()
        {
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public static partial class JavaSystem
    {
        /// <summary>Ends nothing: the exit code is recorded for the host (AndroidHost.ExitCode).</summary>
        public static void Exit(int status)
        {
            Android.App.AndroidHost.ExitCode = status;
        }
    }
}

namespace Java.Util
{
    /// <summary>java.util.Date built from its deprecated field constructor (year - 1900, month 0-11).</summary>
    public partial class Date : Java.Lang.Object
    {
        public Date(int year, int month, int date, int hrs, int min, int sec)
        {
            LocalDateTime = new DateTime(year + 1900, 1, 1, 0, 0, 0, DateTimeKind.Local)
                .AddMonths(month).AddDays(date - 1).AddHours(hrs).AddMinutes(min).AddSeconds(sec);
        }

        /// <summary>The moment in local time.</summary>
        public DateTime LocalDateTime { get; }
    }
}

namespace Java.Util.Regex
{
    public partial class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex _regex;

        Pattern(string regex)
        {
            _regex = new System.Text.RegularExpressions.Regex(regex);
        }

        public static Pattern Compile(string regex)
        {
            return new Pattern(regex);
        }

        public Matcher Matcher(string input)
        {
            return new Matcher(_regex, input);
        }
    }

    public partial class Matcher : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex _regex;
        readonly string _input;

        internal Matcher(System.Text.RegularExpressions.Regex regex, string input)
        {
            _regex = regex;
            _input = input ?? string.Empty;
        }

        /// <summary>True when the whole input matches, as java.util.regex.Matcher.matches().</summary>
        public bool Matches()
        {
            var m = _regex.Match(_input);
            return m.Success && m.Index == 0 && m.Length == _input.Length;
        }
    }
}

namespace Java.IO
{
    public partial class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath
        {
            get { return System.IO.Path.GetFullPath(Path); }
        }
    }
}

namespace Java.Interop
{
    /// <summary>Exports a method to Java; here only so that the namespace, which the app's usings name, exists.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed partial class ExportAttribute : Attribute
    {
    }
}
