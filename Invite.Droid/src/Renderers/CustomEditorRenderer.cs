/*
 * Replaces the Android renderer for every Editor: a plain Editor gets a flat rectangle filled with
 * its BackgroundColor instead of the platform background, and loses its inner padding.
 */
using Invite.Renderers;
using System.ComponentModel;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using Android.Graphics;

[assembly: ExportRenderer(typeof(Editor), typeof(Invite.Droid.Renderers.CustomEditorRenderer))]
namespace Invite.Droid.Renderers
{
    public class CustomEditorRenderer : EditorRenderer
    {
        public CustomEditorRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Exact type match, so subclasses of Editor keep the platform background; a detach (no
            // new element) changes nothing.
            if (e.NewElement?.GetType() == typeof(Xamarin.Forms.Editor))
            {
                //Dar propiedades para cambiar el color
                Control.Background = CreateBackgroundShape(e.NewElement.BackgroundColor.ToAndroid());
                // Zero padding on every side puts the text right against the edges of the flat
                // background.
                Control.SetPadding(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Builds a rectangle that fills all of its bounds with one solid colour; the view sets
        /// those bounds, so the rectangle covers the whole editor.
        /// </summary>
        private static ShapeDrawable CreateBackgroundShape(Android.Graphics.Color color)
        {
            ShapeDrawable shape = new ShapeDrawable(new Android.Graphics.Drawables.Shapes.RectShape())
            {
                Paint = { Color = color }
            };
            shape.Paint.SetStyle(Paint.Style.Fill);
            return shape;
        }
    }
}
