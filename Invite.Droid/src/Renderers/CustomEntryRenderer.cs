/*
 * Draws custom borders for every Entry on Android, driven by attached EntryProperties values. When
 * an Entry is attached with the BottomLine style and a non-default border colour, OnElementChanged
 * layers a solid background fill under a stroked underline and keeps a weak reference to the
 * underline. OnSizeChanged then gives that underline a path fitted to the new size, and
 * OnElementPropertyChanged recolours it or changes its width when BorderColor or BorderWidth
 * change. Rect, RoundRect and OvalCorner only act on drawables that already exist.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Text;
using Android.Views;
using Invite;
using Invite.Droid;
using Invite.Droid.Renderers;
using Invite.Renderers;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(CustomEntryRenderer))]
namespace Invite.Droid.Renderers
{
    /// <summary>
    /// Draws the underline border from EntryProperties. Only BottomLine builds its own
    /// drawable; the other styles only recolour or resize a drawable that already exists.
    /// </summary>
    public class CustomEntryRenderer : EntryRenderer
    {
        /// <summary>
        /// Only OnElementChanged sets this, for BottomLine; the size and property handlers skip
        /// their work while it is null or its target is gone.
        /// </summary>
        private WeakReference<ShapeDrawable> _bottomLineShape;
        /// <summary>
        /// Read for RoundRect and OvalCorner; for those styles the handlers do nothing while it is
        /// null.
        /// </summary>
        private WeakReference<ShapeDrawable> _otherShape;

        public CustomEntryRenderer(Context context) : base(context)
        {
            
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            ShapeDrawable drawable;
            // Only a BottomLine entry holds this reference, so entries with other styles keep
            // their drawables unchanged on resize.
            if (_bottomLineShape != null && _bottomLineShape.TryGetTarget(out drawable))
            {
                Path path = new Path();
                // The line runs 5 pixels above the bottom edge, from x=5 to w-10. For w=300 and
                // h=60 it goes from (5,55) to (290,55), and the path shape's standard size equals
                // the view size, so the path is not scaled.
                int movH = h - 5;
                path.MoveTo(5, movH);
                path.LineTo(w - 10, movH);
                drawable.Shape = new PathShape(path, w, h);
                // Redraws the layered background so that the new path shows.
                Control.InvalidateDrawable(Control.Background);
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // On detach, or when there is no native control, there is nothing to style.
            if (e.NewElement == null || Control == null)
            {
                return;
            }

            if (EntryProperties.GetBorderStyle(e.NewElement) == BorderStyle.BottomLine)
            {
                Xamarin.Forms.Color color = GetBorderColor(e.NewElement);
                // On Lollipop and later an unset border colour stays Default, so no custom
                // background is built and the platform one remains. Below Lollipop, GetBorderColor
                // has already swapped in the accent colour.
                if (color != Xamarin.Forms.Color.Default)
                {
                var backgroundDrawable = CreateBackgroundShape(e.NewElement.BackgroundColor.ToAndroid());
                ShapeDrawable underlineDrawable = new ShapeDrawable();
                underlineDrawable.Paint.SetStyle(Paint.Style.Stroke);
                underlineDrawable.Paint.Color = color.ToAndroid();
                // The cast drops any fractional part of the width.
                underlineDrawable.Paint.StrokeWidth = (int)EntryProperties.GetBorderWidth(e.NewElement);

                // Layer order matters: the background fill is drawn first and the underline on top
                // of it.
                Control.Background = new Android.Graphics.Drawables.LayerDrawable(new ShapeDrawable[] { backgroundDrawable, underlineDrawable });

                _bottomLineShape = new WeakReference<ShapeDrawable>(underlineDrawable);
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (string.Equals(e.PropertyName, EntryProperties.BorderColorProperty.PropertyName))
            {
                BorderStyle borderStyle = EntryProperties.GetBorderStyle(Element);
                Xamarin.Forms.Color color = GetBorderColor(Element);

                ShapeDrawable otherDrawable = null;


                if (borderStyle == BorderStyle.Rect)
                {
                    // Rect tints the existing background only while focused. SrcAtop keeps the
                    // background's own transparency.
                    if (Control.HasFocus && Control.Background != null)
                    {
                        Control.Background.SetColorFilter(color.ToAndroid(), PorterDuff.Mode.SrcAtop);
                    }

                }
                else if (borderStyle == BorderStyle.BottomLine)
                {
                    ShapeDrawable drawable;
                    if (_bottomLineShape != null && _bottomLineShape.TryGetTarget(out drawable))
                    {
                        // Only the paint colour changes; the path set in OnSizeChanged stays as it
                        // is.
                        drawable.Paint.Color = color.ToAndroid();
                    }

                }
                else if (borderStyle == BorderStyle.RoundRect || borderStyle == BorderStyle.OvalCorner)
                {
                    if (_otherShape != null
                    && _otherShape.TryGetTarget(out otherDrawable))
                        otherDrawable.Paint.Color = color.ToAndroid();
                }
            }
            else if (string.Equals(e.PropertyName, EntryProperties.BorderWidthProperty.PropertyName))
            {
                BorderStyle borderStyle = EntryProperties.GetBorderStyle(Element);
                ShapeDrawable otherDrawable = null;

                if (borderStyle == BorderStyle.BottomLine)
                {
                    ShapeDrawable drawable;
                    if (_bottomLineShape != null
                    && _bottomLineShape.TryGetTarget(out drawable))
                        drawable.Paint.StrokeWidth = EntryProperties.GetBorderWidth(Element);
                }
                else if (borderStyle == BorderStyle.RoundRect || borderStyle == BorderStyle.OvalCorner)
                {
                    if (_otherShape != null
                    && _otherShape.TryGetTarget(out otherDrawable))
                        otherDrawable.Paint.StrokeWidth = EntryProperties.GetBorderWidth(Element);
                }
            }
        }

        /// <summary>
        /// Returns the attached BorderColor, except that below Lollipop an unset (Default) colour
        /// becomes the app accent colour. For example, with no colour set, API 19 yields the accent
        /// colour and API 21 yields Default.
        /// </summary>
        private Xamarin.Forms.Color GetBorderColor(Entry control)
        {
            Xamarin.Forms.Color borderColor = EntryProperties.GetBorderColor(Element);
            if ((Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
            && borderColor == Xamarin.Forms.Color.Default)
                borderColor = ExportedColors.AccentColor;
            return borderColor;
        }

        /// <summary>
        /// Gives the solid fill under the underline layer, in the entry's own BackgroundColor.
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
