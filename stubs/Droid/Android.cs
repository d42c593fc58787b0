// Stand-in for the few Android members that the Droid services call (Mono.Android is not served here).
// A Dialog only records whether it is showing: the host shows an open one as the busy overlay.
using System.Collections.Generic;

namespace Android.Content
{
    /// <summary>The activity: on this machine, the folder that holds the app's files.</summary>
    public class Context
    {
        public Context(string filesDir) { FilesDir = filesDir; }
        public string FilesDir { get; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static readonly Color Transparent = new Color();
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Android.Graphics.Color color) { }
    }
}

namespace Android.Views
{
    public enum WindowFeatures { NoTitle = 1 }

    public class Window
    {
        public void SetLayout(int width, int height) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
    }

    public class View
    {
        public View(Android.Content.Context context) { }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Android.Content.Context context) : base(context) { }

        public List<View> Children { get; } = new List<View>();

        public void AddView(View child) { Children.Add(child); }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { }
        }
    }
}

namespace Android.Widget
{
    using Android.Content;
    using Android.Views;

    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public void SetPadding(int left, int top, int right, int bottom) { }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Views;

    public class Dialog
    {
        /// <summary>Dialogs now on screen, oldest first.</summary>
        public static readonly List<Dialog> Showing = new List<Dialog>();

        public Dialog(Context context) { }

        public Window Window { get; } = new Window();
        public bool IsShowing => Showing.Contains(this);

        public bool RequestWindowFeature(int featureId) => true;
        public void SetCancelable(bool flag) { }
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void AddContentView(View view, ViewGroup.LayoutParams layoutParams) { }
        public void Show() { Showing.Add(this); }
        public void Dismiss() { Showing.Remove(this); }
    }
}

namespace Xamarin.Forms
{
    /// <summary>The platform's Forms.Context: the running activity, set by the host.</summary>
    public static class Forms
    {
        public static Android.Content.Context Context { get; set; }
    }
}
