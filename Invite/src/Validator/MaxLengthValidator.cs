/*
 * Behavior that cuts Entry or Editor text down to MaxLength as the user types. Attaching
 * subscribes to the control's TextChanged event, and detaching removes the same handler. The
 * handler writes a shortened Text back whenever the new value is too long.
 */
using Xamarin.Forms;

namespace Invite.Validator
{
    public class MaxLengthValidator : Behavior<InputView>
    {
        /// <summary>
        /// Bindable and two-way, with a default of 0; with that default, any typed text is cut to
        /// empty.
        /// </summary>
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create("MaxLength", typeof(int), typeof(MaxLengthValidator), 0, BindingMode.TwoWay);

        public int MaxLength
        {
            set { SetValue(MaxLengthProperty, value); }
            get { return (int)GetValue(MaxLengthProperty); }
        }

        protected override void OnAttachedTo(InputView bindable)
        {
            // Compares exact runtime types, so a subclass of Entry or Editor gets no handler and
            // is not limited.
            if (bindable.GetType() == typeof(Entry))
            {
                ((Entry)bindable).TextChanged += bindable_TextChanged;
            }
            else
            if (bindable.GetType() == typeof(Editor))
            {
                ((Editor)bindable).TextChanged += bindable_TextChanged;
            }
        }

        void bindable_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue != null)
            {
                if (e.NewTextValue.Length > 0)
                {
                    // Writing Text back raises TextChanged again, but the shortened value no
                    // longer exceeds MaxLength, so the handler runs only one more time. For
                    // example, with MaxLength 5, "abcdefg" becomes "abcde".
                    if (e.NewTextValue.Length > MaxLength)
                    {
                        if(sender.GetType() == typeof(Entry))
                        {
                            ((Entry)sender).Text = e.NewTextValue.Substring(0, MaxLength);
                        }
                        else
                        if (sender.GetType() == typeof(Editor))
                        {
                            ((Editor)sender).Text = e.NewTextValue.Substring(0, MaxLength);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same exact type checks as attaching, so the handler added there is the one
        /// removed.
        /// </summary>
        protected override void OnDetachingFrom(InputView bindable)
        {
            if (bindable.GetType() == typeof(Entry))
            {
                ((Entry)bindable).TextChanged -= bindable_TextChanged;
            }
            else
            if (bindable.GetType() == typeof(Editor))
            {
                ((Editor)bindable).TextChanged -= bindable_TextChanged;
            }
        }
    }
}
