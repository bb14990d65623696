// Stand-in for the AiForms.Effects library (AddCommand, AlterColor, Border, Floating, FloatingLayout,
// FloatingView, TouchEventArgs). Written from the app's callers, not from the library's source.
// AddCommand really makes a view tappable: a tap runs Command with CommandParameter. Floating views join
// the page they float over (parent and binding context). Colours and borders are kept for the phone to draw.
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Effects
{
    public static class AddCommand
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(AddCommand), null, propertyChanged: OnCommandChanged);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(AddCommand), null);

        /// <summary>
        /// In this stub EffectColor is stored but never read, so a tap shows no colour; the library
        /// uses it as the colour of the touch feedback.
        /// </summary>
        public static readonly BindableProperty EffectColorProperty =
            BindableProperty.CreateAttached("EffectColor", typeof(Color), typeof(AddCommand), Color.Default);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
        public static void SetCommand(BindableObject view, ICommand value) => view.SetValue(CommandProperty, value);
        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
        public static void SetCommandParameter(BindableObject view, object value) => view.SetValue(CommandParameterProperty, value);
        public static Color GetEffectColor(BindableObject view) => (Color)view.GetValue(EffectColorProperty);
        public static void SetEffectColor(BindableObject view, Color value) => view.SetValue(EffectColorProperty, value);

        /// <summary>The tap recognizer this effect adds, once per view.</summary>
        static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(TapGestureRecognizer), typeof(AddCommand), null);

        static void OnCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view) || view.GetValue(TapProperty) != null)
                return;
            var tap = new TapGestureRecognizer
            {
                Command = new Command(() =>
                {
                    var command = GetCommand(view);
                    var parameter = GetCommandParameter(view);
                    if (command != null && command.CanExecute(parameter))
                        command.Execute(parameter);
                })
            };
            view.SetValue(TapProperty, tap);
            view.GestureRecognizers.Add(tap);
        }
    }

    public static class AlterColor
    {
        public static readonly BindableProperty OnProperty =
            BindableProperty.CreateAttached("On", typeof(bool), typeof(AlterColor), false);

        public static readonly BindableProperty AccentProperty =
            BindableProperty.CreateAttached("Accent", typeof(Color), typeof(AlterColor), Color.Default);

        public static bool GetOn(BindableObject view) => (bool)view.GetValue(OnProperty);
        public static void SetOn(BindableObject view, bool value) => view.SetValue(OnProperty, value);
        public static Color GetAccent(BindableObject view) => (Color)view.GetValue(AccentProperty);
        public static void SetAccent(BindableObject view, Color value) => view.SetValue(AccentProperty, value);
    }

    public static class Border
    {
        public static readonly BindableProperty OnProperty =
            BindableProperty.CreateAttached("On", typeof(bool), typeof(Border), false);

        public static readonly BindableProperty ColorProperty =
            BindableProperty.CreateAttached("Color", typeof(Color), typeof(Border), Color.Default);

        public static readonly BindableProperty WidthProperty =
            BindableProperty.CreateAttached("Width", typeof(double), typeof(Border), 0d);

        public static readonly BindableProperty RadiusProperty =
            BindableProperty.CreateAttached("Radius", typeof(double), typeof(Border), 0d);

        public static bool GetOn(BindableObject view) => (bool)view.GetValue(OnProperty);
        public static void SetOn(BindableObject view, bool value) => view.SetValue(OnProperty, value);
        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);
        public static void SetColor(BindableObject view, Color value) => view.SetValue(ColorProperty, value);
        public static double GetWidth(BindableObject view) => (double)view.GetValue(WidthProperty);
        public static void SetWidth(BindableObject view, double value) => view.SetValue(WidthProperty, value);
        public static double GetRadius(BindableObject view) => (double)view.GetValue(RadiusProperty);
        public static void SetRadius(BindableObject view, double value) => view.SetValue(RadiusProperty, value);
    }

    /// <summary>Views that float over a page, attached with Floating.Content.</summary>
    public static class Floating
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.CreateAttached("Content", typeof(FloatingLayout), typeof(Floating), null,
                propertyChanged: (bindable, oldValue, newValue) => (newValue as FloatingLayout)?.Attach(bindable as Element));

        public static FloatingLayout GetContent(BindableObject page) => (FloatingLayout)page.GetValue(ContentProperty);
        public static void SetContent(BindableObject page, FloatingLayout value) => page.SetValue(ContentProperty, value);
    }

    public class FloatingLayout : ObservableCollection<FloatingView>
    {
        Element _host;

        internal void Attach(Element host)
        {
            _host = host;
            if (host == null) return;
            host.BindingContextChanged += (s, e) =>
            {
                foreach (var view in this)
                    BindableObject.SetInheritedBindingContext(view, host.BindingContext);
            };
            foreach (var view in this)
                view.Parent = host;
        }

        protected override void InsertItem(int index, FloatingView item)
        {
            base.InsertItem(index, item);
            if (_host != null)
                item.Parent = _host;
        }
    }

    public class FloatingView : ContentView
    {
        /// <summary>
        /// In this stub the alignment and offsets are only stored and nothing places the view by
        /// them, whereas the library positions each floating view over the page with them.
        /// </summary>
        public static readonly BindableProperty VerticalLayoutAlignmentProperty =
            BindableProperty.Create(nameof(VerticalLayoutAlignment), typeof(LayoutAlignment), typeof(FloatingView), LayoutAlignment.Center);

        public static readonly BindableProperty HorizontalLayoutAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalLayoutAlignment), typeof(LayoutAlignment), typeof(FloatingView), LayoutAlignment.Center);

        public static readonly BindableProperty OffsetXProperty =
            BindableProperty.Create(nameof(OffsetX), typeof(double), typeof(FloatingView), 0d);

        public static readonly BindableProperty OffsetYProperty =
            BindableProperty.Create(nameof(OffsetY), typeof(double), typeof(FloatingView), 0d);

        public LayoutAlignment VerticalLayoutAlignment
        {
            get => (LayoutAlignment)GetValue(VerticalLayoutAlignmentProperty);
            set => SetValue(VerticalLayoutAlignmentProperty, value);
        }

        public LayoutAlignment HorizontalLayoutAlignment
        {
            get => (LayoutAlignment)GetValue(HorizontalLayoutAlignmentProperty);
            set => SetValue(HorizontalLayoutAlignmentProperty, value);
        }

        public double OffsetX
        {
            get => (double)GetValue(OffsetXProperty);
            set => SetValue(OffsetXProperty, value);
        }

        public double OffsetY
        {
            get => (double)GetValue(OffsetYProperty);
            set => SetValue(OffsetYProperty, value);
        }
    }

    /// <summary>A touch of the touch effect, at a point in the view's own coordinates.</summary>
    public class TouchEventArgs : EventArgs
    {
        /// <summary>
        /// Nothing sets Location in this stub, so it is always (0, 0); the library fills it with
        /// the position of the touch.
        /// </summary>
        public Point Location { get; }
    }
}
