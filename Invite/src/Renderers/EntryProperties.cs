/*
 * Declares four attached bindable properties for an entry's border (style, width, corner radius
 * and color) that can be set on any BindableObject, including from XAML. Each property has a
 * static getter and setter that read and write through GetValue and SetValue. Each property
 * registers a change callback and uses one-way binding. The values are only stored here, so
 * whatever draws the border has to read them back through the getters.
 */
using Xamarin.Forms;

namespace Invite.Renderers
{
    public class EntryProperties
    {
        public static void OnPlaceholderColorChanged(BindableObject bo, object oldValue, object newValue) { }

        /// <summary>
        /// This is an attached property rather than a regular one, so it can be set on controls
        /// that do not declare it; a control with no value set reports BorderStyle.Default.
        /// </summary>
        public static readonly BindableProperty BorderStyleProperty =
            BindableProperty.CreateAttached("BorderStyle", typeof(BorderStyle), typeof(EntryProperties), BorderStyle.Default
            , BindingMode.OneWay, propertyChanged: OnBorderStyleChanged);

        public static BorderStyle GetBorderStyle(BindableObject bo)
        {
            return (BorderStyle)bo.GetValue(BorderStyleProperty);
        }
        public static void SetBorderStyle(BindableObject bo, BorderStyle value)
        {
            bo.SetValue(BorderStyleProperty, value);
        }

        public static void OnBorderStyleChanged(BindableObject bo, object oldValue, object newValue) { }

        /// <summary>
        /// The width is stored as a float with a default of 1, so a control with no value set
        /// reports a width of 1.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.CreateAttached("BorderWidth", typeof(float), typeof(EntryProperties), 1f
            , BindingMode.OneWay, propertyChanged: OnBorderWidthChanged);

        public static float GetBorderWidth(BindableObject bo)
        {
            return (float)bo.GetValue(BorderWidthProperty);
        }
        public static void SetBorderWidth(BindableObject bo, float value)
        {
            bo.SetValue(BorderWidthProperty, value);
        }

        public static void OnBorderWidthChanged(BindableObject bo, object oldValue, object newValue) { }

        /// <summary>
        /// The radius defaults to 10, so a control never given a radius reports 10, not 0.
        /// </summary>
        public static readonly BindableProperty BorderCornerRadiusProperty =
            BindableProperty.CreateAttached("BorderCornerRadius", typeof(float), typeof(EntryProperties), 10f
            , BindingMode.OneWay, propertyChanged: OnBorderCornerRadiusChanged);

        public static float GetBorderCornerRadius(BindableObject bo)
        {
            return (float)bo.GetValue(BorderCornerRadiusProperty);
        }
        public static void SetBorderCornerRadius(BindableObject bo, float value)
        {
            bo.SetValue(BorderCornerRadiusProperty, value);
        }

        public static void OnBorderCornerRadiusChanged(BindableObject bo, object oldValue, object newValue) { }

        /// <summary>
        /// Color.Default acts as the unset value, so a reader can tell "no color chosen" apart from
        /// an explicit color.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.CreateAttached("BorderColor", typeof(Color), typeof(EntryProperties), Color.Default
            , BindingMode.OneWay, propertyChanged: OnBorderColorChanged);

        public static Color GetBorderColor(BindableObject bo)
        {
            return (Color)bo.GetValue(BorderColorProperty);
        }
        public static void SetBorderColor(BindableObject bo, Color value)
        {
            bo.SetValue(BorderColorProperty, value);
        }

        public static void OnBorderColorChanged(BindableObject bo, object oldValue, object newValue) { }
    }

}
