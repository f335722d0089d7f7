// Stands in for the Android device's screen and hardware keys: prints the current page and carries out the
// commands of DESIGN.md section 3 (show, tap, enter, pick, check, set, answer, file, back, wait, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
    public class Screen
    {
        class Waiting
        {
            public bool IsFilePicker;
            public Func<string, string> Answer; // returns an error text, or null when answered
        }

        readonly TextWriter output;
        readonly StringBuilder since = new StringBuilder();
        readonly List<Waiting> waiting = new List<Waiting>();
        static UiThread Ui => HeadlessScreen.UiThread;

        public bool Quit { get; private set; }
        Activity activity;

        public Screen(TextWriter output)
        {
            this.output = output;
            HeadlessScreen.Alert = (page, a) => Raise($"ALERT \"{a.Title}\" \"{a.Message}\" buttons:{Quote(a.Accept, a.Cancel)}", false, text =>
            {
                if (a.Accept != null && Same(text, a.Accept)) a.SetResult(true);
                else if (a.Cancel != null && Same(text, a.Cancel)) a.SetResult(false);
                else return "no button " + text;
                return null;
            });
            HeadlessScreen.ActionSheet = (page, a) => Raise($"ACTION SHEET \"{a.Title}\" buttons:{Quote(a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).ToArray())}", false, text =>
            {
                string button = a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).FirstOrDefault(b => b != null && Same(b, text));
                if (button == null) return "no button " + text;
                a.SetResult(button);
                return null;
            });
            // The answer command's text always becomes the prompt's result, even when it is the
            // cancel button's name. The page therefore never receives the null that a cancelled
            // Xamarin.Forms prompt returns on a device.
            HeadlessScreen.Prompt = (page, a) => Raise($"PROMPT \"{a.Title}\" \"{a.Message}\" buttons:{Quote(a.Accept, a.Cancel)}", false, text =>
            {
                a.SetResult(text);
                return null;
            });
            InstallFilePicker();
        }

        /// <summary>Starts the activity marked MainLauncher in the assembly, as Android does, and prints the first page.</summary>
        public static Screen Launch(Assembly app, TextWriter output)
        {
            Type launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException(app.GetName().Name + " has no activity with MainLauncher = true");
            Screen screen = new Screen(output);
            Ui.Invoke(() => (screen.activity = (Activity)Activator.CreateInstance(launcher)).PerformCreate(null));
            screen.Run("show");
            return screen;
        }

        /// <summary>Carries out one command line; returns everything printed since the previous call.</summary>
        public string Run(string line)
        {
            string[] words = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                switch (command)
                {
                    case "": case "show": break;
                    case "quit": Quit = true; return Flush();
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                        break;
                    case "answer": Answer(false, rest); break;
                    case "file": Answer(true, rest); break;
                    case "back": Ui.Invoke(Back); break;
                    case "tap": case "enter": case "pick": case "check": case "set":
                        Ui.Invoke(() => Act(command, rest));
                        break;
                    default: Print("unknown command " + command); break;
                }
            }
            catch (Exception e)
            {
                Print("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message);
            }
            if (!Quit)
            {
                Ui.WaitIdle();
                if (activity.IsFinishing) { Print("(the activity finishes)"); Quit = true; }
                else Ui.Invoke(PrintPage);
            }
            return Flush();
        }

        void Act(string command, string rest)
        {
            string target = rest, value = "";
            if (command != "tap")
            {
                int space = rest.IndexOf(' ');
                if (space < 0) throw new ArgumentException(command + " needs a value");
                target = rest.Substring(0, space);
                value = rest.Substring(space + 1).Trim();
            }
            Element element = Find(target);
            if (element == null) throw new ArgumentException("nothing named or showing " + target);
            if (element is VisualElement v && !v.IsEnabled) throw new InvalidOperationException(target + " is disabled");
            switch (command)
            {
                case "tap":
                    if (element is Button button) { button.SendClicked(); return; }
                    if (element is ImageButton imageButton) { imageButton.SendClicked(); return; }
                    for (Element e = element; e != null; e = e.Parent)
                        if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                        {
                            tap.SendTapped(view);
                            return;
                        }
                    throw new InvalidOperationException(target + " does not react to a tap");
                case "enter":
                    switch (element)
                    {
                        // The whole value is set in one assignment and Completed always follows.
                        // On a device the user types key by key, each key raising TextChanged, and
                        // Completed comes only from a separate action such as pressing the return
                        // key.
                        case Entry entry: entry.Text = value; entry.SendCompleted(); return;
                        case Editor editor: editor.Text = value; editor.SendCompleted(); return;
                        case SearchBar search: search.Text = value; ((ISearchBarController)search).OnSearchButtonPressed(); return;
                    }
                    break;
                case "pick":
                    if (element is Picker picker)
                    {
                        int index = int.TryParse(value, out int n) && n >= -1 && n < picker.Items.Count ? n : IndexOf(picker.Items, value);
                        if (index < 0 && value != "-1") throw new ArgumentException(target + " has no item " + value);
                        picker.SelectedIndex = index;
                        return;
                    }
                    break;
                case "check":
                    bool on = value.Equals("on", StringComparison.OrdinalIgnoreCase);
                    if (!on && !value.Equals("off", StringComparison.OrdinalIgnoreCase)) throw new ArgumentException("check takes on or off");
                    if (element is CheckBox box) { box.IsChecked = on; return; }
                    if (element is Switch toggle) { toggle.IsToggled = on; return; }
                    break;
                case "set":
                    double number = double.Parse(value, CultureInfo.InvariantCulture);
                    if (element is Stepper stepper) { stepper.Value = number; return; }
                    if (element is Slider slider) { slider.Value = number; return; }
                    break;
            }
            throw new InvalidOperationException(command + " does not apply to " + element.GetType().Name + " " + target);
        }

        static int IndexOf(IList<string> items, string text)
        {
            for (int i = 0; i < items.Count; i++)
                if (Same(items[i], text)) return i;
            return -1;
        }

        void Back()
        {
            Page page = CurrentPage();
            if (page == null || page.SendBackButtonPressed()) return;
            INavigation navigation = page.Navigation;
            if (navigation.ModalStack.Count > 0) navigation.PopModalAsync();
            else if (navigation.NavigationStack.Count > 1) navigation.PopAsync();
            else { Print("(the activity finishes)"); Quit = true; }
        }

        void Answer(bool file, string text)
        {
            Waiting w;
            lock (waiting) w = waiting.FirstOrDefault(x => x.IsFilePicker == file);
            if (w == null) { Print(file ? "no file picker is waiting" : "no alert, action sheet or prompt is waiting"); return; }
            string error = w.Answer(text);
            if (error != null) { Print(error); return; }
            lock (waiting) waiting.Remove(w);
        }

        void Raise(string text, bool filePicker, Func<string, string> answer)
        {
            lock (waiting) waiting.Add(new Waiting { IsFilePicker = filePicker, Answer = answer });
            Print(text);
        }

        void InstallFilePicker()
        {
            PropertyInfo handler = Type.GetType("Xamarin.Essentials.FilePicker, Xamarin.Essentials")?.GetProperty("Handler", BindingFlags.Public | BindingFlags.Static);
            if (handler == null) return;
            Type[] types = handler.PropertyType.GetGenericArguments();
            MethodInfo pick = GetType().GetMethod(nameof(PickFile), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(types[0], types[1].GetGenericArguments()[0]);
            handler.SetValue(null, Delegate.CreateDelegate(handler.PropertyType, this, pick));
        }

        Task<TResult> PickFile<TOptions, TResult>(TOptions options)
        {
            TaskCompletionSource<TResult> result = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            // Only PickerTitle is read from the options, and the file types that a real
            // Xamarin.Essentials picker filters by are ignored, so any existing file is accepted.
            // An empty path completes with null, as a cancelled pick does on a device.
            object title = options?.GetType().GetProperty("PickerTitle")?.GetValue(options);
            Raise($"FILE PICKER \"{title}\"", true, path =>
            {
                if (path.Length > 0 && !File.Exists(path)) return "no file " + path;
                result.SetResult(path.Length == 0 ? default : (TResult)Activator.CreateInstance(typeof(TResult), Path.GetFullPath(path)));
                return null;
            });
            return result.Task;
        }

        static Page CurrentPage()
        {
            Page page = Xamarin.Forms.Application.Current?.MainPage;
            if (page == null) return null;
            if (page.Navigation.ModalStack.Count > 0) page = page.Navigation.ModalStack.Last();
            while (true)
            {
                switch (page)
                {
                    case Shell shell:
                        if (shell.CurrentPage == null && shell.CurrentItem?.CurrentItem?.CurrentItem is IShellContentController content) content.GetOrCreateContent();
                        if (shell.CurrentPage == null) return shell;
                        page = shell.CurrentPage;
                        break;
                    case NavigationPage navigation when navigation.CurrentPage != null: page = navigation.CurrentPage; break;
                    case TabbedPage tabs when tabs.CurrentPage != null: page = tabs.CurrentPage; break;
                    case FlyoutPage flyout when flyout.Detail != null: page = flyout.Detail; break;
                    default: return page;
                }
            }
        }

        /// <summary>The visible elements of the page in screen order, each with its x:Name if it has one.</summary>
        static List<(Element element, string name)> Visible(Element page)
        {
            Dictionary<object, string> names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            List<(Element, string)> list = new List<(Element, string)>();
            HashSet<Element> seen = new HashSet<Element>(ReferenceEqualityComparer.Instance);
            void Walk(Element e)
            {
                if (e == null || !seen.Add(e) || e is VisualElement v && !v.IsVisible) return;
                if (!e.GetType().Assembly.FullName.StartsWith("Xamarin.Forms"))
                    for (Type t = e.GetType(); t != null && !t.Assembly.FullName.StartsWith("Xamarin.Forms"); t = t.BaseType)
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(e) is Element named && !names.ContainsKey(named) && !f.Name.Contains('<'))
                                names[named] = f.Name;
                if (e is VisualElement) list.Add((e, null));
                if (e is Page p) Walk(Shell.GetTitleView(p) ?? NavigationPage.GetTitleView(p));
                foreach (Element child in ((IElementController)e).LogicalChildren) Walk(child);
            }
            Walk(page);
            return list.Select(x => (x.Item1, names.TryGetValue(x.Item1, out string n) ? n : string.IsNullOrEmpty(x.Item1.StyleId) ? null : x.Item1.StyleId)).ToList();
        }

        Element Find(string target)
        {
            List<(Element element, string name)> visible = Visible(CurrentPage());
            return visible.FirstOrDefault(x => x.name == target).element
                ?? visible.FirstOrDefault(x => TextOf(x.element) == target).element
                ?? visible.FirstOrDefault(x => Same(TextOf(x.element), target)).element;
        }

        static string TextOf(Element e)
        {
            switch (e)
            {
                case Label label: return label.Text ?? label.FormattedText?.ToString();
                case Button button: return button.Text;
                case Entry entry: return entry.Text;
                case Editor editor: return editor.Text;
                case SearchBar search: return search.Text;
                case Picker picker: return picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                case CheckBox box: return box.IsChecked ? "on" : "off";
                case Switch toggle: return toggle.IsToggled ? "on" : "off";
                case Stepper stepper: return stepper.Value.ToString(CultureInfo.InvariantCulture);
                case Slider slider: return slider.Value.ToString(CultureInfo.InvariantCulture);
                case Image image: return SourceText(image.Source);
                case ImageButton imageButton: return SourceText(imageButton.Source);
                default: return null;
            }
        }

        static string SourceText(ImageSource source)
        {
            return source is FileImageSource file ? file.File : source is UriImageSource uri ? uri.Uri?.ToString() : source?.GetType().Name;
        }

        void PrintPage()
        {
            Page page = CurrentPage();
            if (page == null) { Print("(no page)"); return; }
            if (!page.Bounds.Size.Equals(HeadlessScreen.ScreenSize)) page.Layout(new Rectangle(Point.Zero, HeadlessScreen.ScreenSize));
            Print($"== {page.GetType().FullName} \"{page.Title}\"");
            foreach ((Element element, string name) in Visible(page))
            {
                string text = TextOf(element);
                if (element is Page || name == null && string.IsNullOrEmpty(text) && !IsChart(element)) continue;
                Print($"{name ?? "-"} {element.GetType().Name} \"{text}\"");
                if (IsChart(element)) PrintChart(element);
                if (element is ListView listView) PrintItems(listView);
            }
        }

        /// <summary>A list's rows, each as the texts its cell shows.</summary>
        void PrintItems(ListView listView)
        {
            int i = 0;
            foreach (Cell cell in ((ITemplatedItemsView<Cell>)listView).TemplatedItems)
            {
                IEnumerable<string> texts = cell is TextCell textCell ? new[] { textCell.Text, textCell.Detail }
                    : cell is ViewCell viewCell ? Visible(viewCell.View).Select(x => TextOf(x.element)) : new string[0];
                Print($"  item {i++}:{Quote(texts.Where(t => !string.IsNullOrEmpty(t)).ToArray())}");
            }
        }

        static bool IsChart(Element e) => e.GetType().GetProperty("Series")?.GetValue(e) is IEnumerable;

        void PrintChart(Element chart)
        {
            int i = 0;
            foreach (object series in (IEnumerable)chart.GetType().GetProperty("Series").GetValue(chart))
            {
                StringBuilder points = new StringBuilder();
                string xPath = series.GetType().GetProperty("XMemberPath")?.GetValue(series) as string ?? "X";
                string yPath = series.GetType().GetProperty("YMemberPath")?.GetValue(series) as string ?? "Y";
                if (series.GetType().GetProperty("ItemsSource")?.GetValue(series) is IEnumerable items)
                    foreach (object item in items)
                        points.Append(" (").Append(Value(item, xPath)).Append(", ").Append(Value(item, yPath)).Append(')');
                Print($"  series {i++} {series.GetType().Name}:{points}");
            }
        }

        static string Value(object item, string member) => Convert.ToString(item.GetType().GetProperty(member)?.GetValue(item), CultureInfo.InvariantCulture);

        static bool Same(string a, string b) => a != null && b != null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

        static string Quote(params string[] texts) => string.Concat(texts.Where(t => t != null).Select(t => $" \"{t}\""));

        void Print(string line)
        {
            lock (since)
            {
                since.AppendLine(line);
                output.WriteLine(line);
                output.Flush();
            }
        }

        string Flush()
        {
            lock (since)
            {
                string text = since.ToString();
                since.Clear();
                return text;
            }
        }
    }
}
