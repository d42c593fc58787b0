/*
 * Replaces the AppCompat tabbed page renderer so that, on first attach, a SubMainPage gets
 * scrollable tabs and any other tabbed page gets fixed-width tabs.
 */
using Android.Content;
using Google.Android.Material.Tabs;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;
using Invite.Pages;

[assembly: ExportRenderer(typeof(TabbedPage), typeof(Invite.Droid.Renderers.CustomTabbedPageRenderer))]
namespace Invite.Droid.Renderers
{
    public class CustomTabbedPageRenderer : Xamarin.Forms.Platform.Android.AppCompat.TabbedPageRenderer
    {
        private TabLayout _layout;
        public CustomTabbedPageRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TabbedPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
                return;

            // This relies on the base renderer placing the tab bar as the second child of its view
            // group; the cast throws if that child is not a TabLayout.
            _layout = (TabLayout)this.ViewGroup.GetChildAt(1);
            if (e.NewElement.GetType() == typeof(SubMainPage))
                _layout.TabMode = TabLayout.ModeScrollable;
            else
                _layout.TabMode = TabLayout.ModeFixed;
        }
    }
}
