// Stands in for the device's screen, touch and hardware back button: the commands of DESIGN.md section 3, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace MauiHost;

public sealed class Screen
{
    sealed class Dialog
    {
        public string Kind, Title, Message, Initial;
        public string[] Buttons;
        public Action<string> Answer;
    }

    sealed class Services : IServiceProvider, IKeyedServiceProvider
    {
        readonly IServiceProvider app;
        readonly Screen screen;
        public Services(IServiceProvider app, Screen screen) { this.app = app; this.screen = screen; }
        public object GetService(Type type) => app.GetService(type);
        public object GetRequiredKeyedService(Type type, object key) => GetKeyedService(type, key) ?? throw new InvalidOperationException($"no service {type} {key}");
        public object GetKeyedService(Type type, object key) => key switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => new Func<Page, AlertArguments, Task<bool>>(screen.Alert),
            "Microsoft.Maui.Controls.DisplayActionSheet" => new Func<Page, ActionSheetArguments, Task<string>>(screen.ActionSheet),
            "Microsoft.Maui.Controls.DisplayPrompt" => new Func<Page, PromptArguments, Task<string>>(screen.Prompt),
            _ => ((IKeyedServiceProvider)app).GetKeyedService(type, key)
        };
    }

    readonly List<Dialog> dialogs = new();
    readonly ConditionalWeakTable<object, View> itemViews = new();
    readonly StringBuilder output = new();
    MauiContext context;
    Window window;

    public bool Ended { get; private set; }

    // Starts the app as the platform does: MauiProgram's app creates its window, which gets a handler.
    public string Start()
    {
        Platform.Ui.Crashed += e => Say("crash: " + e.GetBaseException().Message);
        Platform.Ui.Invoke(() =>
        {
            var mauiApp = MyApp.MauiProgram.CreateMauiApp();
            context = new MauiContext(new Services(mauiApp.Services, this));
            var app = mauiApp.Services.GetRequiredService<IApplication>();
            window = (Window)app.CreateWindow(new ActivationState(context));
            window.DescendantAdded += (s, e) => Attach(e.Element);
            var handler = new HostWindowHandler();
            handler.SetMauiContext(context);
            window.Handler = handler;
            Attach(window.Page);
        });
        return Print();
    }

    public string Do(string line)
    {
        var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        var command = words[0];
        var rest = words.Length > 1 ? words[1] : "";
        try
        {
            switch (command)
            {
                case "show": break;
                case "quit": Ended = true; return "";
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    Platform.Ui.WaitIdle(TimeSpan.FromSeconds(10));
                    break;
                case "answer": Platform.Ui.Invoke(() => Answer(rest)); break;
                case "file": throw new InvalidOperationException("no file picker is waiting");
                case "back": Platform.Ui.Invoke(Back); break;
                case "tap" or "enter" or "pick" or "check" or "set": Platform.Ui.Invoke(() => Act(command, rest)); break;
                default: throw new ArgumentException("unknown command " + command);
            }
        }
        catch (Exception e)
        {
            Say("error: " + e.GetBaseException().Message);
        }
        return Ended ? Flush() : Print();
    }

    void Act(string command, string rest)
    {
        if (dialogs.Count > 0)
            throw new InvalidOperationException("a dialog is waiting for its answer");
        string target = rest, value = "";
        if (command is "enter" or "pick" or "check" or "set")
        {
            int space = rest.IndexOf(' ');
            if (space < 0 && command != "enter")
                throw new ArgumentException($"{command} needs a name and a value");
            target = space < 0 ? rest : rest[..space];
            value = space < 0 ? "" : rest[(space + 1)..];
        }
        var element = Find(target, command);
        switch (element)
        {
            // A tap raises Clicked only, through SendClicked; a real touch raises Pressed and
            // Released before it.
            case Button button when command == "tap": ((IButtonController)button).SendClicked(); break;
            case Entry entry when command == "tap": entry.Focus(); break;
            // The whole text is set at once, so TextChanged fires once and not once per keystroke;
            // Completed then follows as if the return key had been pressed.
            case Entry entry when command == "enter": entry.Text = value; ((IEntry)entry).Completed(); break;
            case Picker picker when command == "pick":
                picker.SelectedIndex = int.TryParse(value, out int index) && index >= -1 && index < picker.Items.Count ? index : picker.Items.IndexOf(value);
                if (picker.SelectedIndex < 0 && value != "-1")
                    throw new ArgumentException($"{target} has no item {value}");
                break;
            case CheckBox box when command == "check": box.IsChecked = On(value); break;
            case Switch toggle when command == "check": toggle.IsToggled = On(value); break;
            case Stepper stepper when command == "set": stepper.Value = double.Parse(value, CultureInfo.InvariantCulture); break;
            case Slider slider when command == "set": slider.Value = double.Parse(value, CultureInfo.InvariantCulture); break;
            default: throw new ArgumentException($"cannot {command} {target}");
        }
    }

    static bool On(string value) => value == "on" ? true : value == "off" ? false : throw new ArgumentException("on or off");

    void Back()
    {
        var page = CurrentPage;
        if (page.SendBackButtonPressed())
            return;
        if (window.Navigation.ModalStack.Count > 0)
            window.Navigation.PopModalAsync();
        else
            Ended = true;
    }

    void Answer(string text)
    {
        if (dialogs.Count == 0)
            throw new InvalidOperationException("no dialog is waiting");
        var dialog = dialogs[0];
        if (dialog.Kind != "prompt" && !dialog.Buttons.Contains(text))
            throw new ArgumentException($"the {dialog.Kind} has no button {text}");
        dialogs.RemoveAt(0);
        dialog.Answer(text);
    }

    Task<bool> Alert(Page page, AlertArguments args)
    {
        var done = new TaskCompletionSource<bool>();
        // Dialogs are never drawn: each waits in the list, and its Task completes only when an
        // "answer" command names one of its buttons.
        Raise(new Dialog { Kind = "alert", Title = args.Title, Message = args.Message, Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray(), Answer = a => done.SetResult(a == args.Accept) });
        return done.Task;
    }

    Task<string> ActionSheet(Page page, ActionSheetArguments args)
    {
        var done = new TaskCompletionSource<string>();
        Raise(new Dialog { Kind = "sheet", Title = args.Title, Buttons = args.Buttons.Append(args.Destruction).Append(args.Cancel).Where(b => b != null).ToArray(), Answer = done.SetResult });
        return done.Task;
    }

    Task<string> Prompt(Page page, PromptArguments args)
    {
        var done = new TaskCompletionSource<string>();
        Raise(new Dialog { Kind = "prompt", Title = args.Title, Message = args.Message, Initial = args.InitialValue ?? "", Buttons = new[] { args.Accept, args.Cancel }, Answer = a => done.SetResult(a == args.Cancel ? null : a) });
        return done.Task;
    }

    void Raise(Dialog dialog) => dialogs.Add(dialog);

    static string Describe(Dialog d) =>
        $"{d.Kind} \"{d.Title}\"" + (d.Message == null ? "" : $" \"{d.Message}\"") + (d.Initial == null ? "" : $" initial \"{d.Initial}\"") + " " + string.Join(" ", d.Buttons.Select(b => "[" + b + "]"));

    // Pages and entries get a handler: pages for their dialogs, entries for focus.
    void Attach(Element element)
    {
        if (element is VisualElement view && (view is Page || view is Entry) && view.Handler == null)
        {
            var handler = new HostViewHandler();
            handler.SetMauiContext(context);
            view.Handler = handler;
        }
        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren().OfType<Element>())
                Attach(child);
    }

    Page CurrentPage => window.Navigation.ModalStack.LastOrDefault() ?? window.Page;

    // Every visible element of the page with its name (x:Name, or a place: grid[row,col], list[item]) and type.
    List<(string name, Element element, bool item)> Elements()
    {
        var found = new List<(string, Element, bool)>();
        Walk(CurrentPage, null, null, false, found);
        return found;
    }

    void Walk(Element element, Element named, string place, bool item, List<(string, Element, bool)> found)
    {
        if (element is VisualElement v && !v.IsVisible)
            return;
        string name = string.IsNullOrEmpty(element.StyleId) ? place : element.StyleId;
        found.Add((name, element, item));
        if (!string.IsNullOrEmpty(element.StyleId))
            (named, place) = (element, element.StyleId);
        if (element is ItemsView list && list.ItemsSource != null && list.ItemTemplate != null)
        {
            int i = 0;
            foreach (var each in list.ItemsSource)
            {
                // A view is built from the template for every item in ItemsSource and kept per
                // item, whereas a CollectionView on a device creates views only for the rows in
                // sight and recycles them.
                var row = itemViews.GetValue(each, o => { var c = (View)list.ItemTemplate.CreateContent(); c.BindingContext = o; return c; });
                Walk(row, named, $"{place}[{i++}]", true, found);
            }
            return;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
        {
            string at = place;
            if (named is Grid && element == named && child is BindableObject b)
                at = $"{place}[{Grid.GetRow(b)},{Grid.GetColumn(b)}]";
            Walk(child, named, at, item, found);
        }
    }

    static string Text(Element e) => e switch
    {
        Label l => l.Text,
        Button b => b.Text,
        InputView i => i.Text ?? "",
        Picker p => p.SelectedIndex < 0 ? "" : p.Items[p.SelectedIndex],
        CheckBox c => c.IsChecked ? "on" : "off",
        Switch s => s.IsToggled ? "on" : "off",
        Stepper s => s.Value.ToString(CultureInfo.InvariantCulture),
        Slider s => s.Value.ToString(CultureInfo.InvariantCulture),
        Image i => i.Source?.ToString(),
        _ => null
    };

    Element Find(string target, string command)
    {
        var matches = Elements().Where(x => x.name == target || Text(x.element) == target).Select(x => x.element).ToList();
        var fit = matches.OrderBy(e => e is not Button).FirstOrDefault(e => command switch
        {
            "tap" => e is Button || e is Entry,
            "enter" => e is Entry,
            "pick" => e is Picker,
            "check" => e is CheckBox || e is Switch,
            _ => e is Stepper || e is Slider
        });
        return fit ?? throw new ArgumentException($"no element {target} to {command}");
    }

    string Print()
    {
        Platform.Ui.Invoke(() =>
        {
            var page = CurrentPage;
            if (page.Width <= 0)
            {
                ((IView)page).Measure(Platform.Width, Platform.Height);
                ((IView)page).Arrange(new Rect(0, 0, Platform.Width, Platform.Height));
            }
            Say($"page {page.GetType().Name} \"{page.Title}\"");
            foreach (var (name, element, item) in Elements().Skip(1))
            {
                string text = Text(element);
                bool focused = element is Entry { IsFocused: true };
                if (string.IsNullOrEmpty(element.StyleId) && string.IsNullOrEmpty(text) && !focused && !(item && text != null))
                    continue;
                Say($"{name ?? "-"} {element.GetType().Name}" + (text == null ? "" : $" \"{text}\"") + (focused ? " focused" : ""));
            }
            foreach (var dialog in dialogs)
                Say(Describe(dialog));
        });
        return Flush();
    }

    void Say(string line)
    {
        lock (output)
            output.AppendLine(line);
    }

    string Flush()
    {
        lock (output)
        {
            var text = output.ToString();
            output.Clear();
            return text;
        }
    }
}
