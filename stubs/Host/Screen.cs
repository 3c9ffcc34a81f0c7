// Stand-in for the phone's screen and touch: the visible page as text, with each control that
// takes a touch numbered, and the touches themselves (tap, type, pick, back, the menu), for a
// person at the console and for the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xamarin.Forms;

namespace PhoneHost
{
    public static partial class Phone
    {
        /// <summary>A control that takes a touch: its label, and the row for a list.</summary>
        public class Control
        {
            public string Label;
            public Element Element;
            public object Row;
        }

        /// <summary>The page on screen: the top modal page, else down through menu and navigation.</summary>
        public static Page VisiblePage
        {
            get
            {
                var page = app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;
                while (true)
                {
                    if (page is FlyoutPage flyout)
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                    else if (page is NavigationPage navigation)
                        page = navigation.CurrentPage;
                    else if (page is CarouselPage carousel)
                        page = carousel.CurrentPage;
                    else
                        return page;
                }
            }
        }

        static IEnumerable<Element> Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return element;
            if (element is ListView)
                yield break;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in Walk(child))
                    yield return descendant;
        }

        static string LabelText(Label label) => label.Text ?? label.FormattedText?.ToString();

        static string ImageName(ImageSource source) => (source as FileImageSource)?.File;

        static string RowText(ListView list, object row)
        {
            if (!(list.ItemTemplate?.CreateContent() is Cell cell))
                return row.ToString();
            cell.BindingContext = row;
            if (cell is TextCell textCell)
                return textCell.Text + " " + textCell.Detail;
            return string.Join(" ", Walk(((ViewCell)cell).View).OfType<Label>().Select(LabelText));
        }

        /// <summary>The visible page's lines of text and its controls, numbered from 1.</summary>
        public static List<Control> Controls(out List<string> lines)
        {
            var page = VisiblePage;
            var controls = new List<Control>();
            var text = new List<string> { "== " + page.GetType().Name + " \"" + page.Title + "\"" };
            void Add(string label, Element element, string line, object row = null)
            {
                controls.Add(new Control { Label = label, Element = element, Row = row });
                text.Add("[" + controls.Count + "] " + line);
            }
            foreach (var item in page.ToolbarItems)
                Add(item.Text ?? ImageName(item.IconImageSource), item, "toolbar " + (item.Text ?? ImageName(item.IconImageSource)));
            string lastLabel = null;
            foreach (var element in Walk(page))
            {
                switch (element)
                {
                    case Label label:
                        lastLabel = LabelText(label);
                        text.Add("    " + lastLabel);
                        break;
                    case Button button:
                        var buttonText = string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text;
                        Add(buttonText, button, "(" + buttonText + ")");
                        break;
                    case Entry entry:
                        Add(entry.Placeholder, entry, entry.Placeholder + ": " + (entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text));
                        break;
                    case SearchBar search:
                        Add("search", search, "search: " + search.Text);
                        break;
                    case Switch toggle:
                        Add(lastLabel, toggle, lastLabel + ": " + (toggle.IsToggled ? "on" : "off"));
                        break;
                    case Picker picker:
                        Add(picker.Title, picker, picker.Title + ": " + (picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "") + " of " + string.Join(", ", picker.Items));
                        break;
                    case ListView list:
                        // Every row is listed, not only the rows that would fit on a device's
                        // screen.
                        foreach (var row in (list.ItemsSource as IEnumerable ?? new object[0]).Cast<object>())
                            Add(RowText(list, row), list, "row " + RowText(list, row), row);
                        break;
                    case ActivityIndicator busy when busy.IsRunning:
                        text.Add("    (busy)");
                        break;
                }
            }
            lines = text;
            return controls;
        }

        static Control Find(string label)
        {
            var controls = Controls(out _);
            return controls.FirstOrDefault(c => c.Label == label)
                ?? controls.FirstOrDefault(c => c.Label != null && c.Label.Contains(label))
                ?? throw new ArgumentException("no control \"" + label + "\" on " + VisiblePage.GetType().Name);
        }

        /// <summary>Taps the control with this label (or one whose label holds it).</summary>
        public static void Tap(string label) => Tap(Find(label));

        static void Tap(Control control)
        {
            switch (control.Element)
            {
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case Button button: button.SendClicked(); break;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; break;
                case SearchBar search: ((ISearchBarController)search).OnSearchButtonPressed(); break;
                // Only sets SelectedItem. A tap on a device also raises ItemTapped, which never
                // happens here.
                case ListView list: list.SelectedItem = control.Row; break;
                default: throw new ArgumentException(control.Label + " takes no tap");
            }
        }

        /// <summary>Types text into the entry or search bar with this label.</summary>
        public static void Type(string label, string text) => Type(Find(label), text);

        static void Type(Control control, string text)
        {
            if (control.Element is InputView input)
                input.Text = text;
            else if (control.Element is SearchBar search)
                search.Text = text;
            else
                throw new ArgumentException(control.Label + " takes no text");
        }

        /// <summary>Picks the entry of this text in the picker with this label.</summary>
        public static void Pick(string label, string text) => Pick(Find(label), text);

        static void Pick(Control control, string text)
        {
            var picker = (Picker)control.Element;
            // Text that is not among the items gives index -1, which clears the choice. On a
            // device only a listed entry can be picked.
            picker.SelectedIndex = picker.Items.IndexOf(text);
        }

        /// <summary>The hardware back button: an open side menu closes first.</summary>
        public static void Back()
        {
            if (app.MainPage is FlyoutPage flyout && flyout.IsPresented)
                flyout.IsPresented = false;
            else
                app.MainPage.SendBackButtonPressed();
        }

        /// <summary>Opens the side menu of a menu page.</summary>
        public static void Menu() => ((FlyoutPage)app.MainPage).IsPresented = true;

        /// <summary>
        /// Prints the screen and takes commands: show, tap N, type N text, pick N text, back, menu,
        /// answer text (for the next alert), quit.
        /// </summary>
        public static void RunConsole(TextReader input, TextWriter output)
        {
            while (true)
            {
                var controls = Controls(out var lines);
                output.WriteLine(string.Join(Environment.NewLine, lines));
                output.Write("> ");
                var line = input.ReadLine();
                if (line == null || line.Trim() == "quit")
                    return;
                var words = line.Trim().Split(new[] { ' ' }, 3);
                try
                {
                    Control Numbered() => controls[int.Parse(words[1]) - 1];
                    switch (words[0])
                    {
                        case "tap": Tap(Numbered()); break;
                        case "type": Type(Numbered(), words.Length > 2 ? words[2] : ""); break;
                        case "pick": Pick(Numbered(), words[2]); break;
                        case "back": Back(); break;
                        case "menu": Menu(); break;
                        case "answer": Answer(line.Trim().Substring(7)); break;
                        case "show": break;
                        default: output.WriteLine("commands: show, tap N, type N text, pick N text, back, menu, answer text, quit"); break;
                    }
                }
                catch (Exception ex)
                {
                    output.WriteLine("! " + ex.Message);
                }
                Thread.Sleep(500);
            }
        }
    }
}
