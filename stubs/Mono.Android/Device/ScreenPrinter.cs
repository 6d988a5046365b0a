// Part of the Android stand-in's device: prints the current screen. The activity and its fragments,
// the options menu, each shown view with its id name, type and text or state (views without an id
// only when they show text), list rows numbered, then an open dialog, an open spinner list, a camera
// or gallery request, the loading dialog and new toasts.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace DroidDevice
{
    /// <summary>
    /// Print builds the screen in one pass. A crash is reported before a closed app. Dialogs other
    /// than ProgressDialog print before the open spinner and any pending system request, with
    /// ProgressDialog messages and toasts last. PrintView and ShownViews call Layout on lists and
    /// spinners before reading their rows, so printing also lays them out.
    /// </summary>
    internal static class ScreenPrinter
    {
        internal static string Print(Activity activity, List<Dialog> dialogs, List<string> newToasts)
        {
            var text = new StringBuilder();
            if (Device.Crash != null)
            {
                text.AppendLine("(the app has stopped: " + Device.Crash.GetType().Name + ": " + Device.Crash.Message + ")");
            }
            else if (activity == null)
            {
                text.AppendLine("(the app is closed)");
            }
            else
            {
                string fragments = activity is FragmentActivity fragmentActivity ? string.Join(", ", fragmentActivity.SupportFragmentManager.Shown.Select(fragment => fragment.GetType().Name)) : "";
                text.AppendLine("== " + activity.GetType().Name + (fragments.Length > 0 ? " [" + fragments + "]" : "") + " ==");
                if (activity.OptionsMenu is Menu menu && menu.Items.Any(item => item.IsVisible))
                {
                    text.AppendLine("menu: " + string.Join(", ", menu.Items.Where(item => item.IsVisible).Select(item => AppResources.NameOf("id", item.ItemId) + " \"" + item.TitleFormatted + "\"" + (item.ActionView != null ? " " + item.ActionView.GetType().Name + " " + item.ActionView.Describe() : ""))));
                }
                PrintView(activity.ContentView, 1, text);
            }
            foreach (var dialog in dialogs.Where(dialog => !(dialog is ProgressDialog)))
            {
                text.AppendLine("-- dialog" + (dialog.TitleText != null ? " \"" + dialog.TitleText + "\"" : "") + (dialog.MessageText != null ? ": " + dialog.MessageText : "") + " --");
                PrintView(dialog.ContentView, 1, text);
                if (dialog.Buttons.Count > 0)
                {
                    text.AppendLine("  buttons: " + string.Join(" ", dialog.Buttons.Select(button => "[" + (string.IsNullOrEmpty(button.Text) ? ButtonName(button.Which) : button.Text) + "]")));
                }
            }
            if (Device.OpenSpinner != null)
            {
                var rows = Device.OpenSpinner.DropDownRows();
                text.AppendLine("-- list of " + AppResources.NameOf("id", Device.OpenSpinner.Id) + " (pick <n>) --");
                for (int index = 0; index < rows.Count; index++)
                {
                    text.AppendLine("  [" + index + "] " + RowText(rows[index]));
                }
            }
            if (ActivityStack.SystemRequest is var (intent, _, _))
            {
                text.AppendLine("-- system request " + intent.Action + " (answer: file <path>, or back) --");
            }
            foreach (var busy in dialogs.OfType<ProgressDialog>())
            {
                text.AppendLine("busy: " + busy.MessageText);
            }
            foreach (string toast in newToasts)
            {
                text.AppendLine("toast: " + toast);
            }
            return text.ToString();
        }

        static string ButtonName(int which) => which == -1 ? "positive" : which == -2 ? "negative" : "neutral";

        /// <summary>The texts a row shows, joined, for a spinner's value and its open list.</summary>
        internal static string RowText(View row) => string.Join(" | ", ShownViews(row).OfType<TextView>().Select(view => view.Text).Where(value => value.Length > 0));

        static void PrintView(View view, int depth, StringBuilder text)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            string id = AppResources.NameOf("id", view.Id);
            string state = view is Spinner spinner ? SpinnerState(spinner) : view.Describe();
            bool shown = id != null || (state != null && !(view is ViewGroup) && !(view is TextView textView && textView.Text.Length == 0 && !(view is EditText)));
            if (shown)
            {
                text.Append(new string(' ', depth * 2)).Append(id ?? "-").Append(' ').Append(view.GetType().Name);
                if (state != null)
                {
                    text.Append(' ').Append(state);
                }
                if (!view.Enabled)
                {
                    text.Append(" (disabled)");
                }
                text.AppendLine();
            }
            int childDepth = shown ? depth + 1 : depth;
            switch (view)
            {
                case Spinner _:
                case AndroidX.AppCompat.Widget.SearchView _:
                    return;
                case AbsListView list:
                    list.Layout();
                    if (list.ChildCount == 0)
                    {
                        text.Append(new string(' ', childDepth * 2)).AppendLine("(no rows)");
                    }
                    for (int row = 0; row < list.ChildCount; row++)
                    {
                        string position = list is ExpandableListView expandable && expandable.RowPositions[row].Child >= 0 ? "  child" : "";
                        text.Append(new string(' ', childDepth * 2)).AppendLine("[" + row + "]" + position);
                        PrintView(list.GetChildAt(row), childDepth + 1, text);
                    }
                    return;
                case ViewGroup group:
                    foreach (var child in group.Children.ToList())
                    {
                        PrintView(child, childDepth, text);
                    }
                    return;
            }
        }

        static string SpinnerState(Spinner spinner)
        {
            spinner.Layout();
            string selected = spinner.SelectedView == null ? "(nothing)" : "\"" + RowText(spinner.SelectedView) + "\"";
            return selected + " (" + spinner.Count + " items)";
        }

        /// <summary>The shown views under a root, depth first, list rows laid out.</summary>
        internal static IEnumerable<View> ShownViews(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible)
            {
                yield break;
            }
            yield return root;
            IEnumerable<View> children;
            switch (root)
            {
                case AdapterView adapterView:
                    adapterView.Layout();
                    children = ((ViewGroup)adapterView).Children.ToList();
                    break;
                case ViewGroup group:
                    children = group.Children.ToList();
                    break;
                default:
                    children = Enumerable.Empty<View>();
                    break;
            }
            foreach (var child in children)
            {
                foreach (var view in ShownViews(child))
                {
                    yield return view;
                }
            }
        }
    }
}
