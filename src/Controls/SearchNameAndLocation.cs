/*
 * Builds a two-part search bar in one AbsoluteLayout: a name search strip and a location strip,
 * each 70% of the width, with the active one fully shown and the other showing only its remaining
 * 30%. The location strip stays at the left while the search strip, its white edge block and the
 * transparent tap overlays slide over it. Tapping an overlay sets ActiveTab, whose setter calls
 * UpdateActiveAspect to animate the change; a width change calls the same method with immediate
 * set so positions snap. Text, placeholders, fonts and commands come in through bindable
 * properties. A non-null LockedPlacemark swaps the location entry for a label and a close button.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    class SearchNameAndLocation : AbsoluteLayout
    {
        /// <summary>
        /// Search slides the search strip left so it fills the right 70%; Location slides it right
        /// so the location strip shows and only 30% of the search strip stays visible.
        /// </summary>
        enum Tabs
        {
            Search,
            Location,
        };

        /// <summary>
        /// Bound to the FontFamily of both entries and of the locked placemark label.
        /// </summary>
        public string NormalFontFamily
        {
            get => (string)GetValue(NormalFontFamilyProperty);
            set => SetValue(NormalFontFamilyProperty, value);
        }

        public string BoldFontFamily
        {
            get => (string)GetValue(BoldFontFamilyProperty);
            set => SetValue(BoldFontFamilyProperty, value);
        }

        /// <summary>
        /// Two-way by default, so typing in the search entry writes back to the bound source.
        /// </summary>
        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        public string SearchTextPlaceholder
        {
            get => (string)GetValue(SearchTextPlaceholderProperty);
            set => SetValue(SearchTextPlaceholderProperty, value);
        }

        /// <summary>
        /// Two-way by default, so text typed in the location entry flows back to the bound source;
        /// SearchPositionCommand receives null, not this text.
        /// </summary>
        public string LocationText
        {
            get => (string)GetValue(LocationTextProperty);
            set => SetValue(LocationTextProperty, value);
        }

        public string LocationTextPlaceholder
        {
            get => (string)GetValue(LocationTextPlaceholderProperty);
            set => SetValue(LocationTextPlaceholderProperty, value);
        }

        /// <summary>
        /// Run with a null parameter when the location entry's Completed event fires, that is when
        /// the user submits the entry.
        /// </summary>
        public ICommand SearchPositionCommand
        {
            get => (ICommand)GetValue(SearchPositionCommandProperty);
            set => SetValue(SearchPositionCommandProperty, value);
        }

        /// <summary>
        /// Tap command of the centering image beside the location entry.
        /// </summary>
        public ICommand UserPositionCommand
        {
            get => (ICommand)GetValue(UserPositionCommandProperty);
            set => SetValue(UserPositionCommandProperty, value);
        }

        /// <summary>
        /// Runs only when the value actually changes, so the starting null never reaches it; the
        /// IsVisible values set in the constructor supply the unlocked layout. Non-null shows the
        /// locality label and close button and hides the entry and centering image; null reverses
        /// that.
        /// </summary>
        private static void LockedPlacemarkChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as SearchNameAndLocation;

            if (self != null)
            {
                self.lockedPlacemarkLabel.IsVisible = self.LockedPlacemark != null;
                self.unlockPlacemarkImageButton.IsVisible = self.LockedPlacemark != null;
                self.locationEntry.IsVisible = self.LockedPlacemark == null;
                self.locationCenterImageButton.IsVisible = self.LockedPlacemark == null;
            }
        }

        /// <summary>
        /// The locked label shows this placemark's Locality through a binding path.
        /// </summary>
        public Placemark LockedPlacemark
        {
            get => (Placemark)GetValue(LockedPlacemarkProperty);
            set => SetValue(LockedPlacemarkProperty, value);
        }
        
        /// <summary>
        /// Tap command of the close image, which is shown only while a placemark is locked; the
        /// control never clears LockedPlacemark itself, so the command has to.
        /// </summary>
        public ICommand UnlockPlacemarkCommand
        {
            get => (ICommand)GetValue(UnlockPlacemarkCommandProperty);
            set => SetValue(UnlockPlacemarkCommandProperty, value);
        }

        /// <summary>
        /// Starts at Location, but UpdateActiveAspect first runs when Width changes, so until then
        /// both strips sit untranslated at the left with the search strip drawn on top.
        /// </summary>
        private Tabs _activeTab = Tabs.Location;
        private Tabs ActiveTab
        {
            set
            {
                // Ignores taps on the tab that is already active, so its 250 ms animations are not
                // restarted.
                if (_activeTab == value)
                {
                    return;
                }

                _activeTab = value;
                UpdateActiveAspect();
            }
            get => _activeTab;
        }

        private double _totalWidth;
        /// <summary>
        /// Every assignment snaps the layout to the current tab without animation, even when the
        /// width is unchanged; all translations are proportional to this value.
        /// </summary>
        private double TotalWidth
        {
            get => _totalWidth;
            set
            {
                _totalWidth = value;
                UpdateActiveAspect(immediate: true);
            }
        }

        /// <summary>
        /// Width share of each strip and selector. The layout rectangles read it once in the
        /// constructor while UpdateActiveAspect reads it on every call, so a later change moves the
        /// translations without resizing the strips.
        /// </summary>
        double activePercentage = 0.7;
        /// <summary>
        /// Width share of each fade image; also subtracted in UpdateActiveAspect so locationFade
        /// ends at the search strip's left edge.
        /// </summary>
        double fadePercentage = 0.15;
        /// <summary>
        /// Replaced in the constructor by the application's grayColor resource, so this value only
        /// lasts until then.
        /// </summary>
        Color inactiveColor = Color.FromRgb(214, 214, 214);

        public static readonly BindableProperty NormalFontFamilyProperty =
            BindableProperty.Create(
                nameof(NormalFontFamily), typeof(string), typeof(SearchNameAndLocation));
        public static readonly BindableProperty BoldFontFamilyProperty =
            BindableProperty.Create(
                nameof(BoldFontFamily), typeof(string), typeof(SearchNameAndLocation));

        public static readonly BindableProperty SearchTextProperty =
            BindableProperty.Create(
                nameof(SearchText), typeof(string), typeof(SearchNameAndLocation), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty SearchTextPlaceholderProperty =
            BindableProperty.Create(
                nameof(SearchTextPlaceholder), typeof(string), typeof(SearchNameAndLocation));

        public static readonly BindableProperty LocationTextProperty =
            BindableProperty.Create(
                nameof(LocationText), typeof(string), typeof(SearchNameAndLocation), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty LocationTextPlaceholderProperty =
            BindableProperty.Create(
                nameof(LocationTextPlaceholder), typeof(string), typeof(SearchNameAndLocation));


        public static readonly BindableProperty SearchPositionCommandProperty =
            BindableProperty.Create(
                nameof(SearchPositionCommand), typeof(ICommand), typeof(SearchNameAndLocation));
        public static readonly BindableProperty UserPositionCommandProperty =
            BindableProperty.Create(
                nameof(UserPositionCommand), typeof(ICommand), typeof(SearchNameAndLocation));
        public static readonly BindableProperty LockedPlacemarkProperty =
            BindableProperty.Create(
                nameof(LockedPlacemark), typeof(Placemark), typeof(SearchNameAndLocation), propertyChanged: LockedPlacemarkChanged);
        public static readonly BindableProperty UnlockPlacemarkCommandProperty =
            BindableProperty.Create(
                nameof(UnlockPlacemarkCommand), typeof(ICommand), typeof(SearchNameAndLocation));

        StackLayout searchStack;
        StackLayout locationStack;

        Entry searchEntry;
        Entry locationEntry;

        Label lockedPlacemarkLabel;
        FFImageLoading.Forms.CachedImage locationCenterImageButton;
        FFImageLoading.Forms.CachedImage unlockPlacemarkImageButton;

        /// <summary>
        /// White box kept just past the right edge and drawn above searchStack, so it covers
        /// whatever part of the search strip lies beyond the control when the strip is shifted
        /// right.
        /// </summary>
        BoxView viewBlock;
        
        /// <summary>
        /// Transparent tap targets laid over each strip; each takes taps only while its strip is
        /// inactive.
        /// </summary>
        BoxView searchSelector;
        BoxView locationSelector;

        /// <summary>
        /// Images laid where the inactive strip meets the active one; UpdateActiveAspect sets their
        /// opacity and, for locationFade, its position.
        /// </summary>
        FFImageLoading.Forms.CachedImage locationFade;
        FFImageLoading.Forms.CachedImage searchFade;
        public SearchNameAndLocation()
        {
            // Requires Application.Current with a Color resource named grayColor; the lookup or
            // cast fails otherwise. The color tints placeholders and the divider.
            inactiveColor = (Color)Application.Current.Resources["grayColor"];

            HorizontalOptions = LayoutOptions.FillAndExpand;

            searchEntry = new ReducedEntry
            {
                TextColor = Color.Black,
                PlaceholderColor = inactiveColor,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                BindingContext = this,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
            };

            searchEntry.SetBinding(Entry.FontFamilyProperty, nameof(NormalFontFamily));
            searchEntry.SetBinding(Entry.TextProperty, nameof(SearchText));
            searchEntry.SetBinding(Entry.PlaceholderProperty, nameof(SearchTextPlaceholder));
            AiForms.Effects.AlterColor.SetAccent(searchEntry, Color.White);
            AiForms.Effects.AlterColor.SetOn(searchEntry, true);

            // CascadeInputTransparent passes InputTransparent on to the children, so when
            // UpdateActiveAspect marks the strip transparent its entry stops taking taps too.
            searchStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                CascadeInputTransparent = true,
                BackgroundColor = Color.White,
                Padding = 0,
                Spacing = 4 * App.ScaleFactor,
                Children = {
                    new BoxView
                    {
                        // A one-unit divider in the gray tint at the strip's left edge, squeezed
                        // to 75% of the height around its middle; it marks the boundary while the
                        // search strip sits to the right.
                        WidthRequest = 1,
                        Color = inactiveColor,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(0, 0, 6, 0).Scale(),
                        ScaleY = .75,
                        AnchorY = .5,
                    },
                    new FFImageLoading.Forms.CachedImage
                    {
                        Source = "ic_search_black",
                        HeightRequest = 28 * App.ScaleFactor,
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.Fill,
                    },
                    searchEntry
                },
            };

            locationEntry = new ReducedEntry
            {
                TextColor = Color.Black,
                PlaceholderColor = inactiveColor,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Placeholder = "Cerca Località",
                BindingContext = this,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
            };

            locationEntry.SetBinding(Entry.FontFamilyProperty, nameof(NormalFontFamily));
            locationEntry.SetBinding(Entry.PlaceholderProperty, nameof(LocationTextPlaceholder));
            locationEntry.SetBinding(Entry.TextProperty, nameof(LocationText));
            AiForms.Effects.AlterColor.SetAccent(locationEntry, Color.White);
            AiForms.Effects.AlterColor.SetOn(locationEntry, true);
            locationEntry.Completed += LocationEntry_Completed;

            locationCenterImageButton = new FFImageLoading.Forms.CachedImage
            {
                Source = "ic_center",
                HeightRequest = 28 * App.ScaleFactor,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Fill,
                BindingContext = this,
                Margin = new Thickness(6, 0, 10, 0).Scale()
            };

            // The AddCommand effect makes the image tappable and runs UserPositionCommand, with
            // gray as the effect color.
            locationCenterImageButton.SetBinding(AiForms.Effects.AddCommand.CommandProperty, nameof(UserPositionCommand));
            AiForms.Effects.AddCommand.SetEffectColor(locationCenterImageButton, Color.Gray);

            // Hidden at start to match the null default of LockedPlacemark, since the change
            // handler never runs for that default.
            lockedPlacemarkLabel = new Label
            {
                IsVisible = false,
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                BindingContext = this,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Color.White,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextDecorations = TextDecorations.Underline
            };

            lockedPlacemarkLabel.SetBinding(Label.FontFamilyProperty, nameof(NormalFontFamily));
            // Binding path LockedPlacemark.Locality; while no placemark is locked the label is
            // hidden anyway.
            lockedPlacemarkLabel.SetBinding(Label.TextProperty, $"{nameof(LockedPlacemark)}.{nameof(LockedPlacemark.Locality)}");


            unlockPlacemarkImageButton = new FFImageLoading.Forms.CachedImage
            {
                IsVisible = false,
                Source = "ic_close",
                Margin = new Thickness(6, 0, 10, 0).Scale(),
                HeightRequest = 28 * App.ScaleFactor,
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.Fill,
                BindingContext = this,
            };

            unlockPlacemarkImageButton.SetBinding(AiForms.Effects.AddCommand.CommandProperty, nameof(UnlockPlacemarkCommand));
            AiForms.Effects.AddCommand.SetEffectColor(unlockPlacemarkImageButton, Color.Gray);


            // After the entry come the centering image, then the locked label and close image;
            // LockedPlacemarkChanged keeps only one of those two groups visible.
            locationStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                CascadeInputTransparent = true,
                Spacing = 4 * App.ScaleFactor,
                Padding = new Thickness(0, 0),
                Children = {
                    new FFImageLoading.Forms.CachedImage
                    {
                        Source = "ic_location",
                        HeightRequest = 28 * App.ScaleFactor,
                        Aspect = Aspect.AspectFit,
                        VerticalOptions = LayoutOptions.Fill,
                    },
                    locationEntry,
                    locationCenterImageButton,
                    lockedPlacemarkLabel,
                    unlockPlacemarkImageButton,
                }
            };

            // Rectangle x of 1 pins it to the right edge, so it is never translated;
            // InputTransparent lets taps reach the selector and strips beneath.
            searchFade = new FFImageLoading.Forms.CachedImage
            {
                Source = "fade",
                Aspect = Aspect.Fill,
                InputTransparent = true,
            };

            searchSelector = new BoxView
            {
                Color = Color.Transparent,
            };

            var recognizerSearch = new TapGestureRecognizer();
            recognizerSearch.Tapped += (a, b) =>
            {
                ActiveTab = Tabs.Search;
            };
            searchSelector.GestureRecognizers.Add(recognizerSearch);

            // Positioned only through TranslationX, which UpdateActiveAspect sets to the full
            // width.
            viewBlock = new BoxView
            {
                Color = Color.White,
                HeightRequest = 0
            };

            locationFade = new FFImageLoading.Forms.CachedImage
            {
                Source = "fade",
                Aspect = Aspect.Fill,
                InputTransparent = true,
            };

            locationSelector = new BoxView
            {
                Color = Color.Transparent,
            };

            var recognizerLocation = new TapGestureRecognizer();
            recognizerLocation.Tapped += (a, b) =>
            {
                ActiveTab = Tabs.Location;
            };
            locationSelector.GestureRecognizers.Add(recognizerLocation);

            // Insertion order sets drawing order: the location strip, its fade and selector at the
            // bottom, then the search strip, the white block, the search fade and the search
            // selector on top. Flags All make every rectangle proportional to the control's size.
            Children.Add(locationStack, new Xamarin.Forms.Rectangle(0, 0, activePercentage, 1), AbsoluteLayoutFlags.All);
            Children.Add(locationFade, new Xamarin.Forms.Rectangle(0, 0, fadePercentage, 1), AbsoluteLayoutFlags.All);
            Children.Add(locationSelector, new Xamarin.Forms.Rectangle(0, 0, activePercentage, 1), AbsoluteLayoutFlags.All);

            Children.Add(searchStack, new Xamarin.Forms.Rectangle(0, 0, activePercentage, 1), AbsoluteLayoutFlags.All);
            Children.Add(viewBlock, new Xamarin.Forms.Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            Children.Add(searchFade, new Xamarin.Forms.Rectangle(1, 0, fadePercentage, 1), AbsoluteLayoutFlags.All);
            Children.Add(searchSelector, new Xamarin.Forms.Rectangle(0, 0, activePercentage, 1), AbsoluteLayoutFlags.All);
        }

        /// <summary>
        /// Does nothing when no command is bound; CanExecute is not consulted.
        /// </summary>
        private void LocationEntry_Completed(object sender, EventArgs e)
        {
            SearchPositionCommand?.Execute(null);
        }

        bool touchCanceled = false;

        void Recognizer_TouchBegin(object sender, AiForms.Effects.TouchEventArgs e)
        {
            touchCanceled = false;
        }

        void Recognizer_TouchCancel(object sender, AiForms.Effects.TouchEventArgs e)
        {
            touchCanceled = true;
        }

        void Recognizer_TouchMove(object sender, AiForms.Effects.TouchEventArgs e)
        {
            if (touchCanceled)
            {
                return;
            }

            if (!this.Bounds.Contains(e.Location.Offset(X, Y)))
            {
                touchCanceled = true;
            }
        }

        void Recognizer_TouchEnd(object sender, AiForms.Effects.TouchEventArgs e)
        {
            if (touchCanceled)
            {
                return;
            }

            if (e.Location.X > locationStack.TranslationX)
            {
                ActiveTab = Tabs.Location;
            }
            else
            {
                ActiveTab = Tabs.Search;
            }
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // This is how the first real positions are applied, since the constructor never calls
            // UpdateActiveAspect.
            if (propertyName == nameof(Width))
            {
                TotalWidth = Width;
            }
            else if (propertyName == nameof(Height))
            {
                // Copies the measured height into HeightRequest so later measurements request the
                // same height; zero, before layout, is skipped.
                if (Height > 0)
                {
                    HeightRequest = Height;
                }
            }
        }

        /// <summary>
        /// Moves the search strip, locationFade and both selectors to match ActiveTab and sets
        /// which elements take input; immediate applies the end state at once, otherwise the same
        /// end state is reached over 250 ms.
        /// </summary>
        private void UpdateActiveAspect(bool immediate = false)
        {
            // Keeps the white block just past the right edge for the current width.
            viewBlock.TranslationX = TotalWidth;

            var searchTranslation = 0d;
            var locationTranslation = 0d;
            var fadeTranslation = 0d;

            Animation searchFadeAnimation = null;
            Animation locationFadeAnimation = null;

            // With a width of 400: Search moves the search strip to 120 and the location fade to
            // 60 (120 minus 60), so the fade ends at the search strip's left edge. Location moves
            // the search strip to 280 and the location fade to 220. locationTranslation stays 0, so
            // locationStack and locationSelector never move.
            switch (ActiveTab)
            {
                case Tabs.Search:
                    searchTranslation = TotalWidth * (1 - activePercentage);
                    fadeTranslation = (TotalWidth * (1 - activePercentage)) - (TotalWidth * fadePercentage);
                    searchFadeAnimation = new Animation((o) => searchFade.Opacity = o, 1, 0, Easing.SinInOut);
                    locationFadeAnimation = new Animation((o) => locationFade.Opacity = o, 0, 1, Easing.SinInOut);
                    break;
                case Tabs.Location:
                    searchTranslation = TotalWidth * activePercentage;
                    fadeTranslation = (TotalWidth * activePercentage) - (TotalWidth * fadePercentage);
                    searchFadeAnimation = new Animation((o) => searchFade.Opacity = o, 0, 1, Easing.SinInOut);
                    locationFadeAnimation = new Animation((o) => locationFade.Opacity = o, 1, 0, Easing.SinInOut);
                    break;
            }

            // Only the active strip takes input; the inactive one is covered by its selector,
            // which takes the tap that switches tabs, while the active selector lets taps through
            // to the entry beneath.
            searchStack.InputTransparent = ActiveTab != Tabs.Search;
            locationStack.InputTransparent = ActiveTab != Tabs.Location;

            searchSelector.InputTransparent = ActiveTab == Tabs.Search;
            locationSelector.InputTransparent = ActiveTab == Tabs.Location;

            if (immediate)
            {
                searchStack.TranslationX = searchTranslation;
                locationStack.TranslationX = locationTranslation;

                // Same end values as the animations: the fade over the inactive strip is 1, the
                // other 0. With Location active, searchFade becomes 1 and locationFade 0.
                searchFade.Opacity = ActiveTab == Tabs.Search ? 0 : 1;
                locationFade.Opacity = ActiveTab == Tabs.Location ? 0 : 1;

                // searchFade has no translation; its rectangle already holds it at the right edge.
                locationFade.TranslationX = fadeTranslation;

                searchSelector.TranslationX = searchTranslation;
                locationSelector.TranslationX = locationTranslation;
                return;
            }
            // TranslateTo is not awaited, so all moves and both fades run together over 250 ms
            // with the same easing.
            searchStack.TranslateTo(searchTranslation, 0, length: 250, easing: Easing.SinInOut);
            locationStack.TranslateTo(locationTranslation, 0, length: 250, easing: Easing.SinInOut);

            locationFade.TranslateTo(fadeTranslation, 0, length: 250, easing: Easing.SinInOut);

            // Each fade is committed on this control under its own handle name with a 16 ms step,
            // so the two run side by side.
            searchFadeAnimation.Commit(this, "searchFadeAnimation", 16, 250);
            locationFadeAnimation.Commit(this, "locationFadeAnimtaion", 16, 250);

            searchSelector.TranslateTo(searchTranslation, 0, length: 250, easing: Easing.SinInOut);
            locationSelector.TranslateTo(locationTranslation, 0, length: 250, easing: Easing.SinInOut);
        }
    }
}
