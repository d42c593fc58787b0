/*
 * Shows a busy overlay over a ContentPage by moving the page's content into a one-cell Grid that
 * also holds a dimmed backdrop and an activity indicator; Hide moves the content back out. The
 * grid is built once in init and reused across calls. Show and Hide work as a pair: Show does
 * nothing while the grid is already the page content, and Hide does nothing otherwise. Errors in
 * Show are logged and swallowed.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Invite.Util
{
    public class TelvirexWaiting
    {
        private ContentPage page;
        private Grid WaitingGrid;
        private ActivityIndicator Indicator;
        private Frame FrameLayout;
        private StackLayout BackLayout;

        public TelvirexWaiting(ContentPage page)
        {
            this.page = page;
            init();
        }

        private void init()
        {
            // nuevos controles
            WaitingGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                Padding = 0
            };
            // One star-sized row and one star-sized column make every child share cell 0,0, so
            // later children draw on top of earlier ones.
            WaitingGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            WaitingGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Indicator = new ActivityIndicator
            {
                Color = Color.Black,
                Scale = 1.5,
                IsEnabled = true,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };

            var lbl1 = new Label()
            {
                TextColor = Color.Black,
                Text = "Espere...",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            StackLayout boxLayout = new StackLayout
            {
                Spacing = 15,
                Orientation = StackOrientation.Horizontal,
                Children = { 
                    Indicator
                }
            };

            FrameLayout = new Frame
            {
                BackgroundColor = Color.FromRgba(255.0, 255.0, 255.0, 1.0),
                BorderColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                HasShadow = false,
                Content = boxLayout

            };

            // A black backdrop at 20% opacity fills the cell and dims the page beneath it while
            // shown.
            BackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black.MultiplyAlpha(0.2),
                IsVisible = false
            };

            // Only the backdrop and the indicator row are in the grid until Show puts the page
            // content beneath them.
            WaitingGrid.Children.Add(BackLayout, 0, 0);
            WaitingGrid.Children.Add(boxLayout, 0, 0);
        }

        public void Show()
        {
            try
            {
                if (page.Content != WaitingGrid)
                {
                    View actualChild = page.Content;
                    // The snapshot is taken before Clear so the overlay children can be added back
                    // after the page content.
                    var children = WaitingGrid.Children.ToList();
                    WaitingGrid.Children.Clear();
                    // The page content must land at index 0: that keeps it under the overlay, and
                    // Hide relies on that index to find it.
                    WaitingGrid.Children.Add(actualChild, 0, 0);
                    foreach (View child in children)
                    {
                        WaitingGrid.Children.Add(child, 0, 0);
                    }

                    // Swapping page.Content is what displays the overlay; the original view now
                    // lives inside WaitingGrid.
                    page.Content = WaitingGrid;
                    Indicator.IsRunning = true;
                    FrameLayout.IsVisible = true;
                    BackLayout.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                ex.WriteLine();
            }
        }

        public void Hide()
        {
            if (page.Content == WaitingGrid)
            {
                View firstChild = WaitingGrid.Children.FirstOrDefault();
                // The view is removed from the grid before it is assigned back, so it has a single
                // parent. The overlay children stay in the grid for the next Show.
                WaitingGrid.Children.RemoveAt(0);
                page.Content = firstChild;
                Indicator.IsRunning = false;
                FrameLayout.IsVisible = false;
                BackLayout.IsVisible = false;
            }
        }
    }
}
