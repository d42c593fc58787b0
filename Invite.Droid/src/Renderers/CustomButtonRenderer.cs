/*
 * Replaces the renderer of every Xamarin.Forms Button on Android, so that a button whose
 * FontFamily is exactly "FontAwesome" draws its text with the FontAwesome.ttf typeface from the
 * app assets, while any other button keeps the platform font.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using AButton = Android.Widget.Button;

[assembly: ExportRenderer(typeof(Button), typeof(Invite.Droid.Renderers.CustomButtonRenderer))]
namespace Invite.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        public CustomButtonRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            // This runs only on first attach, so a renderer reused for a new element skips the
            // font swap.
            if (e.OldElement == null)
            {
                // Custom font for Xamarin.Forms and Xamarin.Android
                if (e.NewElement.FontFamily == "FontAwesome")
                {
                    Control.Typeface = Typeface.CreateFromAsset(Context.Assets, "FontAwesome.ttf");
                }
            }
        }
    }
}
