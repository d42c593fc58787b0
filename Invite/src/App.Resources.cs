/*
 * Builds the app-wide resource dictionary of colours, sizes, images and styles in code.
 */
using Invite.Renderers;
using Xamarin.Forms;

namespace Invite
{
    public partial class App : Application
    {
        /// <summary>
        /// Styles read earlier entries by key, so those entries must be added first.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;

            resources.Add("AccentColor", new Color(0.6509804129600525, 0.8078431487083435, 0.2235294133424759, 1d));
            resources.Add("InverseTextColor", Color.White);
            resources.Add("AccentLighterColor", new Color(0.8196078538894653, 0.9019607901573181, 0.6000000238418579, 1d));
            resources.Add("BrandColor", new Color(0.6784313917160034, 0.0784313753247261, 0.34117648005485535, 1d));
            resources.Add("BrandColorLight", new Color(0.9254902005195618, 0.250980406999588, 0.47843137383461, 1d));
            resources.Add("BrandColorLighter", new Color(0.9411764740943909, 0.3843137323856354, 0.572549045085907, 1d));
            resources.Add("BrandColorDark", new Color(0.7607843279838562, 0.0941176488995552, 0.35686275362968445, 1d));
            resources.Add("BrandColorDarker", new Color(0.6784313917160034, 0.0784313753247261, 0.34117648005485535, 1d));
            resources.Add("ComplementColor", new Color(0.21960784494876862, 0.30980393290519714, 0.38823530077934265, 1d));
            resources.Add("ComplementColorDark", new Color(0.15294118225574493, 0.18431372940540314, 0.21176470816135406, 1d));
            resources.Add("ComplementColorDarker", new Color(0.12156862765550613, 0.14509804546833038, 0.16470588743686676, 1d));
            resources.Add("TranslucidBlack", new Color(0d, 0d, 0d, 0.2666666805744171));
            resources.Add("TranslucidWhite", new Color(1d, 1d, 1d, 0.13333334028720856));
            resources.Add("OkColor", new Color(0.13333334028720856, 0.7529411911964417, 0.3921568691730499, 1d));
            resources.Add("ErrorColor", Color.Red);
            resources.Add("WarningColor", new Color(1d, 0.7568627595901489, 0.027450980618596077, 1d));
            resources.Add("SecondaryColor", new Color(0.3294117748737335, 0.7254902124404907, 0.929411768913269, 1d));
            resources.Add("FacebookColor", new Color(0.24313725531101227, 0.3294117748737335, 0.6117647290229797, 1d));
            resources.Add("ComplentColor", new Color(0d, 0.6000000238418579, 0.4000000059604645, 1d));
            resources.Add("SaveButtonColor", new Color(0.13333334028720856, 0.7529411911964417, 0.3921568691730499, 1d));
            resources.Add("DeleteButtonColor", new Color(0.8352941274642944, 0d, 0d, 1d));
            resources.Add("LabelButtonColor", new Color(1d, 1d, 1d, 1d));
            resources.Add("PlaceholderColor", new Color(1d, 1d, 1d, 0.13333334028720856));
            resources.Add("PlaceholderColorEntry", new Color(1d, 1d, 1d, 0.46666666865348816));
            resources.Add("MainMenuBackgroundColor", new Color(0.1568627506494522, 0.20392157137393951, 0.2549019753932953, 1d));
            resources.Add("MainMenuSeparatorColor", new Color(0.14509804546833038, 0.21176470816135406, 0.25882354378700256, 1d));
            resources.Add("ListViewSeparatorColor", new Color(0.800000011920929, 0.800000011920929, 0.800000011920929, 0.46666666865348816));
            resources.Add("LightBorderColor", new Color(1d, 1d, 1d, 1d));
            resources.Add("WalkthroughStepBackgroundColor1", new Color(0.10980392247438431, 0.7372549176216125, 0.7058823704719543, 1d));
            resources.Add("WalkthroughStepIconColor1", new Color(1d, 1d, 1d, 1d));
            resources.Add("ArtinaEntryBorderBotomColor", new Color(0.1725490242242813, 0.18431372940540314, 0.2078431397676468, 1d));
            resources.Add("CategoryColor1", new Color(1d, 0d, 0d, 1d));
            resources.Add("ListViewItemTextColor", new Color(0.12941177189350128, 0.12941177189350128, 0.12941177189350128, 1d));
            resources.Add("BaseTextColor", new Color(0.21568627655506134, 0.27843138575553894, 0.30980393290519714, 1d));

            var baseFontSize = new OnPlatform<double>();
            baseFontSize.iOS = 12d;
            baseFontSize.Android = 12d;
            resources.Add("BaseFontSize", baseFontSize);
            resources.Add("BaseButtonHeight", 36d);

            var brandImage = new FileImageSource();
            brandImage.SetValue(FileImageSource.FileProperty, "logo.png");
            resources.Add("BrandImage", brandImage);
            var signUpBackgroundImage = new FileImageSource();
            signUpBackgroundImage.SetValue(FileImageSource.FileProperty, "signup_bg.jpg");
            resources.Add("SignUpBackgroundImage", signUpBackgroundImage);

            var entryStyle = new Style(typeof(Entry));
            entryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = resources["BaseTextColor"] });
            entryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = resources["BaseFontSize"] });
            entryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = resources["BaseTextColor"] });
            resources.Add(entryStyle);

            var activityIndicatorStyle = new Style(typeof(ActivityIndicator));
            activityIndicatorStyle.Setters.Add(new Setter { Property = ActivityIndicator.ColorProperty, Value = resources["AccentColor"] });
            resources.Add(activityIndicatorStyle);

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = resources["BaseFontSize"] });
            labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = resources["BaseTextColor"] });
            resources.Add(labelStyle);

            var listViewStyle = new Style(typeof(ListView));
            listViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorColorProperty, Value = resources["ListViewSeparatorColor"] });
            listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.Default });
            resources.Add(listViewStyle);

            var searchBarStyle = new Style(typeof(SearchBar));
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.TextColorProperty, Value = resources["BaseTextColor"] });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.PlaceholderColorProperty, Value = resources["BaseTextColor"] });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.FontSizeProperty, Value = resources["BaseFontSize"] });
            searchBarStyle.Setters.Add(new Setter { Property = SearchBar.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
            searchBarStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 45d });
            resources.Add(searchBarStyle);

            var editorStyle = new Style(typeof(Editor));
            editorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = resources["BaseTextColor"] });
            editorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = resources["BaseFontSize"] });
            resources.Add(editorStyle);

            var buttonStyle = new Style(typeof(Button));
            buttonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = resources["BaseFontSize"] });
            buttonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] });
            resources.Add(buttonStyle);

            var datePickerStyle = new Style(typeof(DatePicker));
            datePickerStyle.Setters.Add(new Setter { Property = DatePicker.FormatProperty, Value = "dd/MM/yyyy" });
            resources.Add(datePickerStyle);

            var pickerStyle = new Style(typeof(Picker));
            pickerStyle.Setters.Add(new Setter { Property = Picker.FontSizeProperty, Value = resources["BaseFontSize"] });
            pickerStyle.Setters.Add(new Setter { Property = Picker.TextColorProperty, Value = resources["BaseTextColor"] });
            resources.Add(pickerStyle);

            var boxViewStyle = new Style(typeof(BoxView));
            boxViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["AccentColor"] });
            boxViewStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
            resources.Add(boxViewStyle);

            var textCellStyle = new Style(typeof(TextCell));
            textCellStyle.Setters.Add(new Setter { Property = TextCell.TextColorProperty, Value = resources["AccentColor"] });
            resources.Add(textCellStyle);

            var fontIcon = new Style(typeof(Label));
            fontIcon.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "FontAwesome" });
            resources.Add("FontIcon", fontIcon);

            var roundedButtonStyle = new Style(typeof(Button));
            roundedButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = resources["BaseFontSize"] });
            var borderRadius = new OnPlatform<int>();
            borderRadius.Android = 22;
            borderRadius.iOS = 18;
            roundedButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = borderRadius });
            roundedButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] });
            resources.Add("RoundedButtonStyle", roundedButtonStyle);

            var iconCloseLabelStyle = new Style(typeof(Label));
            iconCloseLabelStyle.BasedOn = (Style)resources["FontIcon"];
            iconCloseLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 20d });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = "\uF00D" });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            iconCloseLabelStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 30d });
            resources.Add("IconCloseLabelStyle", iconCloseLabelStyle);

            var primaryActionButtonStyle = new Style(typeof(Button));
            primaryActionButtonStyle.BasedOn = (Style)resources["RoundedButtonStyle"];
            primaryActionButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["AccentColor"] });
            primaryActionButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = resources["LabelButtonColor"] });
            primaryActionButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] });
            resources.Add("PrimaryActionButtonStyle", primaryActionButtonStyle);

            var secondaryActionButtonStyle = new Style(typeof(Button));
            secondaryActionButtonStyle.BasedOn = (Style)resources["RoundedButtonStyle"];
            secondaryActionButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["ComplementColor"] });
            secondaryActionButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = resources["LabelButtonColor"] });
            secondaryActionButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] });
            resources.Add("SecondaryActionButtonStyle", secondaryActionButtonStyle);

            var transparentButtonStyle = new Style(typeof(Button));
            transparentButtonStyle.BasedOn = (Style)resources["RoundedButtonStyle"];
            transparentButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            transparentButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = resources["LabelButtonColor"] });
            transparentButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] });
            resources.Add("TransparentButtonStyle", transparentButtonStyle);

            var artinaEntryStyle = new Style(typeof(Entry));
            artinaEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.White });
            artinaEntryStyle.Setters.Add(new Setter { Property = EntryProperties.BorderStyleProperty, Value = BorderStyle.BottomLine });
            artinaEntryStyle.Setters.Add(new Setter { Property = EntryProperties.BorderWidthProperty, Value = 1f });
            resources.Add("ArtinaEntryStyle", artinaEntryStyle);

            var artinaEntryFormStyle = new Style(typeof(Entry));
            artinaEntryFormStyle.BasedOn = (Style)resources["ArtinaEntryStyle"];
            artinaEntryFormStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            artinaEntryFormStyle.Setters.Add(new Setter { Property = EntryProperties.BorderColorProperty, Value = resources["AccentColor"] });
            resources.Add("ArtinaEntryFormStyle", artinaEntryFormStyle);

            var artinaEditorFormStyle = new Style(typeof(Editor));
            artinaEditorFormStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = Color.Black });
            artinaEditorFormStyle.Setters.Add(new Setter { Property = EntryProperties.BorderStyleProperty, Value = BorderStyle.BottomLine });
            artinaEditorFormStyle.Setters.Add(new Setter { Property = EntryProperties.BorderWidthProperty, Value = 1f });
            artinaEditorFormStyle.Setters.Add(new Setter { Property = EntryProperties.BorderColorProperty, Value = resources["AccentColor"] });
            resources.Add("ArtinaEditorFormStyle", artinaEditorFormStyle);

            var loginEntryStyle = new Style(typeof(Entry));
            loginEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.White });
            loginEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            resources.Add("LoginEntryStyle", loginEntryStyle);

            var artinaLoginEntryStyle = new Style(typeof(Entry));
            artinaLoginEntryStyle.BasedOn = (Style)resources["LoginEntryStyle"];
            artinaLoginEntryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = resources["PlaceholderColorEntry"] });
            artinaLoginEntryStyle.Setters.Add(new Setter { Property = EntryProperties.BorderStyleProperty, Value = BorderStyle.BottomLine });
            artinaLoginEntryStyle.Setters.Add(new Setter { Property = EntryProperties.BorderColorProperty, Value = resources["TranslucidWhite"] });
            resources.Add("ArtinaLoginEntryStyle", artinaLoginEntryStyle);

            var validationEntryErrorStyle = new Style(typeof(Label));
            validationEntryErrorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["ErrorColor"] });
            validationEntryErrorStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.White });
            validationEntryErrorStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
            resources.Add("ValidationEntryErrorStyle", validationEntryErrorStyle);

            var saveButtonStyle = new Style(typeof(Button));
            saveButtonStyle.BasedOn = (Style)resources["RoundedButtonStyle"];
            saveButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = resources["SaveButtonColor"] });
            saveButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = new Color(1d, 1d, 1d, 1d) });
            saveButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = resources["BaseButtonHeight"] });
            resources.Add("SaveButtonStyle", saveButtonStyle);

            var socialHeaderStyle = new Style(typeof(Label));
            socialHeaderStyle.Setters.Add(new Setter { Property = VisualElement.TranslationXProperty, Value = 20d });
            socialHeaderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            socialHeaderStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
            socialHeaderStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 46d });
            socialHeaderStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            socialHeaderStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            socialHeaderStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Color(0.10980392247438431, 0.10980392247438431, 0.10980392247438431, 1d) });
            resources.Add("SocialHeaderStyle", socialHeaderStyle);

            var brandContainerStyle = new Style(typeof(StackLayout));
            brandContainerStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            brandContainerStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Start });
            resources.Add("BrandContainerStyle", brandContainerStyle);
        }
    }
}
