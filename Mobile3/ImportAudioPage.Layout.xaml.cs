/*
 * Builds the import-audio page in code: a title view, a hidden busy indicator, an import button,
 * and a hidden container with playback controls, a position slider, a photo timeline area, a
 * name/length/size grid and action buttons. Button Clicked events and the slider's DragCompleted
 * are wired to handlers of this partial class. Colors and the icon font come from application
 * resources through FromResources, so those resources must be loaded before InitializeComponent
 * runs.
 */
using Xamarin.Forms;

namespace Mobile3
{
    public partial class ImportAudioPage : ContentPage
    {
        /// <summary>
        /// Controls kept as fields stay reachable after InitializeComponent returns; the other
        /// controls exist only as locals and in the visual tree.
        /// </summary>
        ActivityIndicator activityIndicator;
        StackLayout audioContainer;
        Button rewindButton;
        Label elapsedTimeLabel;
        Label durationDividerLabel;
        Label durationTimeLabel;
        Button playOrPauseButton;
        Slider audioSlider;
        AbsoluteLayout photoTimelineLayout;
        Frame audioInfoContainer;
        Label nameLabel;
        Label lengthLabel;
        Label sizeLabel;
        StackLayout audioOptionsContainer;
        Button emailAudioButton;

        /// <summary>
        /// audioContainer starts with IsVisible false, so at first only the indicator and the
        /// import button show.
        /// </summary>
        void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            NavigationPage.SetTitleView(this, new Label
            {
                Text = "Import Audio",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = 20,
                VerticalTextAlignment = TextAlignment.Center
            });

            LayoutOptions centeredOnUwp = Device.RuntimePlatform == Device.UWP ? LayoutOptions.Center : default(LayoutOptions);

            activityIndicator = new ActivityIndicator
            {
                IsRunning = false,
                IsVisible = false,
                Color = FromResources<Color>("AccentColor")
            };

            Button importButton = CreateIconButton("Import", 20, "\uF56F");
            importButton.HorizontalOptions = LayoutOptions.Center;
            importButton.Clicked += OnImportAudioButtonClicked;

            // Playback controls
            rewindButton = CreateGlyphButton("\uF048");
            rewindButton.Clicked += OnRewindButtonClicked;

            elapsedTimeLabel = new Label
            {
                Text = "00:00:00",
                TextColor = Color.White,
                FontSize = 20,
                VerticalOptions = LayoutOptions.Center
            };

            durationDividerLabel = new Label
            {
                Text = "/",
                TextColor = Color.White,
                FontSize = 35
            };

            durationTimeLabel = new Label
            {
                Text = "00:00:00",
                TextColor = Color.White,
                FontSize = 20,
                VerticalOptions = LayoutOptions.Center
            };

            StackLayout timeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(15, 0, 15, 0),
                Children = { elapsedTimeLabel, durationDividerLabel, durationTimeLabel }
            };

            playOrPauseButton = CreateGlyphButton("\uF04B");
            playOrPauseButton.Clicked += OnPlayOrPauseClicked;

            StackLayout mediaControlsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Children = { rewindButton, timeLayout, playOrPauseButton }
            };

            audioSlider = new Slider
            {
                Margin = new Thickness(0, 20, 0, 20),
                MaximumTrackColor = FromResources<Color>("FrameButtonColor"),
                MinimumTrackColor = FromResources<Color>("FrameButtonBorderColor"),
                ThumbColor = Color.White
            };
            audioSlider.DragCompleted += OnAudioSliderDragCompleted;

            photoTimelineLayout = new AbsoluteLayout();

            // Audio info
            Grid audioInfoGrid = new Grid();
            audioInfoGrid.RowDefinitions.Add(new RowDefinition());
            audioInfoGrid.RowDefinitions.Add(new RowDefinition());
            audioInfoGrid.RowDefinitions.Add(new RowDefinition());
            audioInfoGrid.ColumnDefinitions.Add(new ColumnDefinition());
            audioInfoGrid.ColumnDefinitions.Add(new ColumnDefinition());

            nameLabel = CreateInfoLabel("");
            lengthLabel = CreateInfoLabel("");
            sizeLabel = CreateInfoLabel("");

            audioInfoGrid.Children.Add(CreateInfoLabel("Name:"), 0, 0);
            audioInfoGrid.Children.Add(nameLabel, 1, 0);
            audioInfoGrid.Children.Add(CreateInfoLabel("Length:"), 0, 1);
            audioInfoGrid.Children.Add(lengthLabel, 1, 1);
            audioInfoGrid.Children.Add(CreateInfoLabel("Size:"), 0, 2);
            audioInfoGrid.Children.Add(sizeLabel, 1, 2);

            audioInfoContainer = new Frame
            {
                Padding = new Thickness(5),
                BackgroundColor = FromResources<Color>("ButtonBackgroundColor"),
                BorderColor = FromResources<Color>("ButtonBorderColor"),
                HorizontalOptions = centeredOnUwp,
                Content = audioInfoGrid
            };

            Button renameButton = CreateIconButton("Rename", 20, "\uF044");
            renameButton.Margin = new Thickness(0, 10, 0, 0);
            renameButton.HorizontalOptions = LayoutOptions.Center;
            renameButton.Clicked += OnRenameFileButtonClicked;

            // Audio options
            Grid audioOptionsGrid = new Grid { RowSpacing = 20 };
            audioOptionsGrid.RowDefinitions.Add(new RowDefinition());
            audioOptionsGrid.RowDefinitions.Add(new RowDefinition());
            audioOptionsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            audioOptionsGrid.ColumnDefinitions.Add(new ColumnDefinition());

            Button saveButton = CreateIconButton("Save", 20, "\uF0C7");
            saveButton.Clicked += OnSaveAudioButtonClicked;

            Button submitButton = CreateIconButton("Submit", 20, "\uF093");
            submitButton.Clicked += OnSubmitButtonClicked;

            emailAudioButton = CreateIconButton("Email Audio", 15, "\uF0E0");
            emailAudioButton.Clicked += OnEmailAudioButtonClicked;

            Button insertPhotosButton = CreateIconButton("Insert Photos", 15, "\uF030");
            insertPhotosButton.Clicked += OnInsertPhotoButtonClicked;

            audioOptionsGrid.Children.Add(saveButton, 0, 0);
            audioOptionsGrid.Children.Add(submitButton, 1, 0);
            audioOptionsGrid.Children.Add(emailAudioButton, 0, 1);
            audioOptionsGrid.Children.Add(insertPhotosButton, 1, 1);

            audioOptionsContainer = new StackLayout
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = centeredOnUwp,
                Children = { audioOptionsGrid }
            };

            audioContainer = new StackLayout
            {
                IsVisible = false,
                Margin = new Thickness(0, 10, 0, 0),
                Children =
                {
                    mediaControlsLayout,
                    audioSlider,
                    photoTimelineLayout,
                    audioInfoContainer,
                    renameButton,
                    audioOptionsContainer
                }
            };

            Content = new StackLayout
            {
                BackgroundColor = FromResources<Color>("LayoutBackgroundColor"),
                Padding = new Thickness(10, 10, 10, 0),
                Children = { activityIndicator, importButton, audioContainer }
            };
        }

        static T FromResources<T>(string key)
        {
            // Throws if the key is missing from the application resources or holds a different
            // type, so every key used here must exist in App resources before the page is built.
            // An OnPlatform resource gives its value for the platform the app runs on.
            var value = Application.Current.Resources[key];
            if (value is OnPlatform<T> onPlatform)
            {
                return onPlatform;
            }
            return (T)value;
        }

        /// <summary>
        /// Icon size is fixed at 30 whatever the button's text size.
        /// </summary>
        static FontImageSource CreateIcon(string glyph)
        {
            return new FontImageSource
            {
                FontFamily = FromResources<string>("FontAwesomeSolid"),
                Glyph = glyph,
                Size = 30,
                Color = FromResources<Color>("AccentColor")
            };
        }

        static Button CreateIconButton(string text, double fontSize, string glyph)
        {
            return new Button
            {
                Text = text,
                TextColor = Color.White,
                FontSize = fontSize,
                BackgroundColor = FromResources<Color>("FrameButtonColor"),
                CornerRadius = 10,
                BorderColor = FromResources<Color>("FrameButtonBorderColor"),
                BorderWidth = 2,
                ImageSource = CreateIcon(glyph)
            };
        }

        /// <summary>
        /// The glyph is drawn as button text in the icon font, so TextColor sets its color.
        /// </summary>
        static Button CreateGlyphButton(string glyph)
        {
            return new Button
            {
                Text = glyph,
                FontFamily = FromResources<string>("FontAwesomeSolid"),
                FontSize = 30,
                CornerRadius = 10,
                BorderWidth = 2,
                Padding = new Thickness(20, 0, 20, 0),
                BackgroundColor = FromResources<Color>("FrameButtonColor"),
                BorderColor = FromResources<Color>("FrameButtonBorderColor"),
                TextColor = FromResources<Color>("AccentColor")
            };
        }

        /// <summary>
        /// Used both for captions and for the value labels, which start empty.
        /// </summary>
        static Label CreateInfoLabel(string text)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.White,
                FontSize = 20
            };
        }
    }
}
