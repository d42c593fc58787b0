/*
 * A header view with a label and an optional icon, driven by three bindable properties. Each
 * property's change callback passes the new value to its CLR setter. The setter stores the value
 * and copies it onto HeaderLabel or HeaderIcon. Bindings write through SetValue and skip the
 * setter, so the callback is what keeps the named elements in step.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Invite.Views.Social.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SocialHeaderStyleTemplate : ContentView
    {
        public SocialHeaderStyleTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The callback calls the setter, which calls SetValue again with an equal value; that
        /// raises no second change, so the round trip ends after one pass.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(SocialHeaderStyleTemplate), string.Empty, BindingMode.OneWay, null, null, (bindable, oldValue, newValue) => { ((SocialHeaderStyleTemplate)bindable).Text = (string)newValue; });
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                HeaderLabel.Text = value;
            }
        }

        public static BindableProperty IconTextProperty = BindableProperty.Create("IconText", typeof(string), typeof(SocialHeaderStyleTemplate), string.Empty, BindingMode.OneWay, null, null, (bindable, oldValue, newValue) => { ((SocialHeaderStyleTemplate)bindable).IconText = (string)newValue; });
        public string IconText
        {
            get { return (string)GetValue(IconTextProperty); }
            set
            {
                SetValue(IconTextProperty, value);
                HeaderIcon.Text = value;
            }
        }

        /// <summary>
        /// A default value never reaches the change callback, so HeaderIcon keeps its XAML
        /// visibility until a value actually changes.
        /// </summary>
        public static BindableProperty IconTextVisibleProperty = BindableProperty.Create("IconTextVisible", typeof(bool), typeof(SocialHeaderStyleTemplate), false, BindingMode.OneWay, null, null, (bindable, oldValue, newValue) => { ((SocialHeaderStyleTemplate)bindable).IconTextVisible = (bool)newValue; });
        public bool IconTextVisible
        {
            get { return (bool)GetValue(IconTextVisibleProperty); }
            set
            {
                SetValue(IconTextVisibleProperty, value);
                HeaderIcon.IsVisible = value;
            }
        }
    }
}
