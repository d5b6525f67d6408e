// Stands in for the Android device that runs the app (DORRIVIK.Droid): it does Android's part and no more. It points
// the Android stand-in (stubs/Mono.Android) at a data folder and the app's resources, chooses the screen (--phone or
// --tablet), launches the activity marked MainLauncher = true (which creates the application object), runs the main
// looper and reads the user's input as typed commands, one a line, from standard input:
//   show              the current activity and its fragments, each view (id name, type, text, checked, enabled,
//                     visible; list rows as [n]), open dialogs and the toasts shown since the last show
//   tap ID            taps the view (id name, or the text the view shows)
//   type ID TEXT      types TEXT into the text field (replacing its text)
//   pick ID N         picks row N of a list/grid, or entry N of a spinner (0 = first)
//   back              the back key
//   scan TEXT         the camera scanner, asked by the app, reads TEXT
//   quit
// Each command's answer ends with a line "ok" or "error: ...".
// Usage: DroidHost [--phone|--tablet] [--data FOLDER]   (default folder: DroidHost under the temp folder)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Syncfusion.SfDataGrid;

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
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--phone" || args[i] == "--tablet")
                    form = args[i].Substring(2);
                else if (args[i] == "--data" && i + 1 < args.Length)
                    data = args[++i];
                else
                {
                    Console.Error.WriteLine("Usage: DroidHost [--phone|--tablet] [--data FOLDER]");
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
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            AndroidHost.Launch(launcher);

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
                        error = AndroidHost.Tap(Find(string.Join(" ", words.Skip(1)))) ? null : "no such view shown and enabled";
                        break;
                    case "type" when words.Length >= 2:
                        error = AndroidHost.Type(Find(words[1]) as TextView, words.Length > 2 ? words[2] : string.Empty) ? null : "no such text field shown and enabled";
                        break;
                    case "pick" when words.Length == 3 && int.TryParse(words[2], out int n):
                        error = Pick(Find(words[1]), n) ? null : "no such row or entry";
                        break;
                    case "back":
                        if (_scan != null && !_scan.Task.IsCompleted)
                            _scan.SetResult(null);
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
                        _quit = true;
                        break;
                    default:
                        error = "unknown command (show, tap ID, type ID TEXT, pick ID N, back, scan TEXT, quit)";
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
        /// one; a name that is no id finds a view showing that text.</summary>
        static View Find(string name)
        {
            var all = Views(AndroidHost.CurrentScreen).ToList();
            var found = all.Where(v => v.Id != View.NoId && _idNames.TryGetValue(v.Id, out var n) && n == name).ToList();
            if (found.Count == 0)
                found = all.Where(v => (v as TextView)?.Text == name).ToList();
            return found.FirstOrDefault(v => v.IsShown) ?? found.FirstOrDefault();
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
            lock (AndroidHost.Toasts)
            {
                foreach (var t in AndroidHost.Toasts)
                    Console.WriteLine("toast \"" + t + "\"");
                AndroidHost.Toasts.Clear();
            }
        }

        static string IdName(int id)
        {
            return id == View.NoId ? "-" : _idNames.TryGetValue(id, out var n) ? n : id.ToString();
        }

        /// <summary>One line a view: [row] id-name type "text" and its state; views with neither id nor text only
        /// pass their children on.</summary>
        static void Print(View view, int depth, int? row)
        {
            if (view == null)
                return;
            var text = (view as TextView)?.Text;
            bool line = view.Id != View.NoId || text != null || row != null || view is AdapterView || view is SfDataGrid;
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
                depth++;
            }
            if (view is ViewGroup group)
                for (int i = 0; i < group.ChildCount; i++)
                    Print(group.GetChildAt(i), depth, view is AdapterView ? i : (int?)null);
        }
    }
}
