// Stands in for the Android device that runs the app (DORRIVIK.Droid): it does Android's part and no more. It points
// the Android stand-in (stubs/Mono.Android) at a data folder and the app's resources, chooses the screen (--phone or
// --tablet), launches the activity marked MainLauncher = true (which creates the application object), or with
// --link URL the activity whose IntentFilter takes the link's scheme and host (ActionView, the link as the intent's
// data), runs the main looper and reads the user's input as typed commands, one a line, from standard input:
//   show              the current activity and its fragments, each view (id name, type, text, checked, enabled,
//                     visible; list rows as [n]; a chart's series with their points, a PDF viewer's document), open
//                     dialogs, the app's open requests to other apps (file picker, camera, viewer), and the toasts
//                     and the files the app launched since the last show
//   tap ID            taps the view (id name, or the text the view shows); a view that takes touches and no
//                     clicks is touched at its centre
//   touch ID X Y      touches the view at the point (X, Y) in dp from its top left corner
//   type ID TEXT      types TEXT into the text field (replacing its text)
//   pick ID N         picks row N of a list/grid, or entry N of a spinner (0 = first)
//   file PATH         answers the oldest open file-picker or camera request with the file (the camera's photo)
//   back              the back key: cancels the scanner or the newest open request, else goes to the app
//   scan TEXT         the camera scanner, asked by the app, reads TEXT
//   quit              leaves the app (its current activity is paused and stopped) and ends the host
// An ID may end in #N: the N-th shown view with that id (0 = first), for views that share one id.
// Each command's answer ends with a line "ok" or "error: ...".
// Usage: DroidHost [--phone|--tablet] [--data FOLDER] [--link URL]   (default folder: DroidHost under the temp folder)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Com.Syncfusion.Charts;
using Syncfusion.SfDataGrid;
using Syncfusion.SfPdfViewer.Android;

namespace DroidHost
{
    public static class Program
    {
        static readonly Dictionary<int, string> _idNames = new Dictionary<int, string>();
        static TaskCompletionSource<string> _scan;
        static bool _quit;

        public static int Main(string[] args)
        {
            string form = "phone";
            string data = Path.Combine(Path.GetTempPath(), "DroidHost");
            Uri link = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--phone" || args[i] == "--tablet")
                    form = args[i].Substring(2);
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else if (args[i] == "--link" && i + 1 < args.Length && Uri.TryCreate(args[i + 1], UriKind.Absolute, out link))
                    i++;
                else
                {
                    Console.Error.WriteLine("Usage: DroidHost [--phone|--tablet] [--data FOLDER] [--link URL]");
                    return 2;
                }
            }

            var app = typeof(DORRIVIK.Droid.EDKMApplication).Assembly;
            AndroidHost.DataFolder = Path.GetFullPath(data);
            AndroidHost.ResourceFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            AndroidHost.ResourceType = typeof(DORRIVIK.Droid.Resource);
            AndroidHost.SetScreen(form);
            foreach (var type in new[] { typeof(DORRIVIK.Droid.Resource.Id), typeof(Android.Resource.Id) })
                foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => x.FieldType == typeof(int)))
                    _idNames.TryAdd((int)f.GetValue(null), f.Name);
            ZXing.Mobile.MobileBarcodeScanner.HostScanner = () =>
            {
                _scan = new TaskCompletionSource<string>();
                return _scan.Task;
            };

            AndroidHost.Attach();
            if (link == null)
                AndroidHost.Launch(app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
            else
            {
                var target = app.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Intent.ActionView)
                    && f.DataSchemes != null && f.DataSchemes.Contains(link.Scheme) && f.DataHost == link.Host));
                if (target == null)
                {
                    Console.Error.WriteLine("No activity of the app takes the link " + link.OriginalString);
                    return 2;
                }
                AndroidHost.Launch(target, Android.Net.Uri.Parse(link.OriginalString));
            }

            // A command is taken only when the looper has run all that is queued, so it sees what the one before did.
            var commands = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var input = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Enqueue(line);
                    AndroidHost.Post(() => { });
                }
                commands.Enqueue("quit");
                AndroidHost.Post(() => { });
            }) { IsBackground = true };
            input.Start();

            while (!_quit && AndroidHost.ExitCode == null)
            {
                if (AndroidHost.RunUntil(() => !commands.IsEmpty || AndroidHost.ExitCode != null, 1000) && commands.TryDequeue(out var command))
                {
                    var answer = Execute(command);
                    AndroidHost.RunPending();
                    if (answer != null)
                        Console.WriteLine(answer);
                }
            }
            if (AndroidHost.ExitCode != null)
                Console.WriteLine("the app ended its process (exit code " + AndroidHost.ExitCode + "; its log is in " + AndroidHost.DataFolder + ")");
            Console.Out.Flush();
            Environment.Exit(AndroidHost.ExitCode ?? 0);
            return 0;
        }

        /// <summary>Runs the command; its answer ("ok" or "error: ..."), null for an empty line.</summary>
        static string Execute(string line)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            string error = null;
            try
            {
                switch (words[0])
                {
                    case "show":
                        Show();
                        break;
                    case "tap" when words.Length >= 2:
                        error = AndroidHost.Tap(Find(string.Join(" ", words.Skip(1)))) ? null : "no such view shown and enabled, or nothing took the tap";
                        break;
                    case "touch" when words.Length == 3 && words[2].Split(' ') is var xy && xy.Length == 2
                        && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y):
                        error = AndroidHost.Touch(Find(words[1]), x, y) ? null : "no such view shown and enabled, or nothing took the touch";
                        break;
                    case "type" when words.Length >= 2:
                        error = AndroidHost.Type(Find(words[1]) as TextView, words.Length > 2 ? words[2] : string.Empty) ? null : "no such text field shown and enabled";
                        break;
                    case "pick" when words.Length == 3 && int.TryParse(words[2], out int n):
                        error = Pick(Find(words[1]), n) ? null : "no such row or entry";
                        break;
                    case "file" when words.Length >= 2:
                        error = AnswerFile(Path.GetFullPath(string.Join(" ", words.Skip(1))));
                        break;
                    case "back":
                        if (_scan != null && !_scan.Task.IsCompleted)
                            _scan.SetResult(null);
                        else if (AndroidHost.ExternalRequests.Count > 0)
                            AndroidHost.Answer(AndroidHost.ExternalRequests.Last(), Result.Canceled, null);
                        else
                            AndroidHost.Back();
                        break;
                    case "scan" when words.Length >= 2:
                        if (_scan == null || _scan.Task.IsCompleted)
                            error = "the app is not scanning";
                        else
                            _scan.SetResult(string.Join(" ", words.Skip(1)));
                        break;
                    case "quit":
                        AndroidHost.Leave();
                        _quit = true;
                        break;
                    default:
                        error = "unknown command (show, tap ID, touch ID X Y, type ID TEXT, pick ID N, file PATH, back, scan TEXT, quit)";
                        break;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return error == null ? "ok" : "error: " + error;
        }

        /// <summary>The shown view of that id name on the current screen (top dialog, else activity), else the first
        /// one; a name that is no id finds a view showing that text. NAME#N is the N-th shown view of that id.</summary>
        static View Find(string name)
        {
            var all = Views(AndroidHost.CurrentScreen).ToList();
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int index))
                return all.Where(v => v.IsShown && _idNames.TryGetValue(v.Id, out var n) && n == name.Substring(0, hash)).ElementAtOrDefault(index);
            var found = all.Where(v => v.Id != View.NoId && _idNames.TryGetValue(v.Id, out var n) && n == name).ToList();
            if (found.Count == 0)
                found = all.Where(v => (v as TextView)?.Text == name).ToList();
            return found.FirstOrDefault(v => v.IsShown) ?? found.FirstOrDefault();
        }

        /// <summary>Answers the oldest open file-picker request with the file's URI, or camera request with the file
        /// copied to the output the app named; an error text when there is none.</summary>
        static string AnswerFile(string path)
        {
            if (!File.Exists(path))
                return "no such file";
            var request = AndroidHost.ExternalRequests.FirstOrDefault(r => r.Intent.Action == Intent.ActionGetContent || r.Intent.Action == Android.Provider.MediaStore.ActionImageCapture);
            if (request == null)
                return "the app asks for no file";
            if (request.Intent.Action == Intent.ActionGetContent)
                AndroidHost.Answer(request, Result.Ok, new Intent { Data = Android.Net.Uri.FromFile(new Java.IO.File(path)) });
            else
            {
                File.Copy(path, ((Android.Net.Uri)request.Intent.Extras[Android.Provider.MediaStore.ExtraOutput]).Path, true);
                AndroidHost.Answer(request, Result.Ok, null);
            }
            return null;
        }

        static IEnumerable<View> Views(View view)
        {
            if (view == null)
                yield break;
            yield return view;
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    foreach (var v in Views(group.GetChildAt(i)))
                        yield return v;
        }

        static bool Pick(View view, int n)
        {
            if (view is AdapterView adapterView)
                return AndroidHost.TapItem(adapterView, n);
            var grid = Views(view).OfType<SfDataGrid>().FirstOrDefault();
            if (grid == null || !grid.IsShown || n < 0 || n >= GridRows(grid).Count)
                return false;
            grid.SelectedIndex = n;
            return true;
        }

        /// <summary>The grid's item rows (its first row is the header).</summary>
        static List<View> GridRows(SfDataGrid grid)
        {
            var table = grid.GetChildAt(0) as ViewGroup;
            return table == null ? new List<View>() : Enumerable.Range(1, table.ChildCount - 1).Select(table.GetChildAt).ToList();
        }

        static void Show()
        {
            var stack = AndroidHost.Activities;
            var activity = AndroidHost.CurrentActivity;
            Console.WriteLine("activity " + (activity == null ? "-" : activity.GetType().Name) + "   (stack: " + string.Join(" > ", stack.Select(a => a.GetType().Name)) + ")");
            if (activity is FragmentActivity fa)
                foreach (var id in Views(activity.Window.DecorView).Where(v => v.Id != View.NoId).Select(v => v.Id).Distinct())
                    if (fa.SupportFragmentManager.FindFragmentById(id) is AndroidX.Fragment.App.Fragment f)
                        Console.WriteLine("fragment " + f.GetType().Name + " in " + IdName(id));
            if (activity != null)
                Print(activity.Window.DecorView, 1, null);
            foreach (var dialog in AndroidHost.Dialogs)
            {
                Console.WriteLine("dialog " + dialog.GetType().Name);
                Print(dialog.Window.DecorView, 1, null);
            }
            if (_scan != null && !_scan.Task.IsCompleted)
                Console.WriteLine("scanner open");
            foreach (var r in AndroidHost.ExternalRequests)
                Console.WriteLine(("request " + r.Intent.Action + " " + r.Intent.Type + " " + r.Intent.Data).TrimEnd());
            lock (AndroidHost.Toasts)
            {
                foreach (var t in AndroidHost.Toasts)
                    Console.WriteLine("toast \"" + t + "\"");
                AndroidHost.Toasts.Clear();
            }
            lock (AndroidHost.LaunchedFiles)
            {
                foreach (var f in AndroidHost.LaunchedFiles)
                    Console.WriteLine("launched file \"" + Path.GetFileName(f.Path) + "\" type " + f.Type + ", " + f.Size + " bytes");
                AndroidHost.LaunchedFiles.Clear();
            }
        }

        static string IdName(int id)
        {
            return id == View.NoId ? "-" : _idNames.TryGetValue(id, out var n) ? n : id.ToString();
        }

        /// <summary>A chart value: dates as yyyy-MM-dd HH:mm, numbers invariant, a range's values joined by "/".</summary>
        static string Value(object value)
        {
            switch (value)
            {
                case Java.Util.Date date:
                    return date.LocalDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                case System.Runtime.CompilerServices.ITuple tuple:
                    return string.Join("/", Enumerable.Range(0, tuple.Length).Select(i => Value(tuple[i])));
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return value?.ToString() ?? "-";
            }
        }

        /// <summary>One line a view: [row] id-name type "text" and its state; views with neither id nor text only
        /// pass their children on.</summary>
        static void Print(View view, int depth, int? row)
        {
            if (view == null)
                return;
            var text = (view as TextView)?.Text;
            bool line = view.Id != View.NoId || text != null || row != null || view is AdapterView || view is SfDataGrid || view is SfChart;
            if (line)
            {
                var sb = new StringBuilder(new string(' ', 2 * depth));
                if (row != null)
                    sb.Append('[').Append(row).Append("] ");
                sb.Append(IdName(view.Id)).Append(' ').Append(view.GetType().Name);
                if (text != null)
                    sb.Append(" \"").Append(text.Replace("\r", "").Replace("\n", "\\n")).Append('"');
                if (view is CompoundButton cb)
                    sb.Append(cb.Checked ? " checked" : " unchecked");
                if (view is Spinner spinner)
                    sb.Append(" selected=").Append(spinner.SelectedItemPosition);
                else if (view is AdapterView av)
                    sb.Append(" rows=").Append(av.Count);
                if (view is SfChart chart)
                    sb.Append(" \"").Append(chart.Title.Text).Append("\" x \"").Append(chart.PrimaryAxis?.Title.Text).Append("\" y \"").Append(chart.SecondaryAxis?.Title.Text).Append('"');
                if (view is SfPdfViewer pdf)
                    sb.Append(pdf.Document == null ? " no document" : " document " + pdf.Document.Length + " bytes");
                if (!view.Enabled)
                    sb.Append(" disabled");
                if (!view.IsShown)
                    sb.Append(" hidden");
                if (view is SfDataGrid grid)
                {
                    var rows = GridRows(grid);
                    sb.Append(" rows=").Append(rows.Count).Append(" selected=").Append(grid.SelectedIndex);
                    Console.WriteLine(sb);
                    for (int i = 0; i < rows.Count; i++)
                        Console.WriteLine(new string(' ', 2 * depth + 2) + "[" + i + "] " + string.Join(" | ", Views(rows[i]).OfType<TextView>().Select(x => x.Text)));
                    return;
                }
                Console.WriteLine(sb);
                foreach (var series in (view as SfChart)?.Series ?? Enumerable.Empty<ChartSeries>())
                    Console.WriteLine(new string(' ', 2 * depth + 2) + series.GetType().Name + ": " + string.Join("; ", series.Points.Select(p => Value(p.X) + " = " + Value(p.Y))));
                depth++;
            }
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    Print(group.GetChildAt(i), depth, view is AdapterView ? i : (int?)null);
        }
    }
}
