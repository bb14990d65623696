// Stand-in for the Xamarin.Forms.GoogleMaps.Bindings behaviour that turns a map's InfoWindowClicked into
// a bound command. Written from the app's callers, not from the library's source: the behaviour takes
// the map's binding context and runs Command with the event's InfoWindowClickedEventArgs.
using System;
using System.Windows.Input;

namespace Xamarin.Forms.GoogleMaps.Bindings
{
    public class InfoWindowClickedToCommandBehavior : Behavior<Map>
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(InfoWindowClickedToCommandBehavior), null);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(Map map)
        {
            base.OnAttachedTo(map);
            BindingContext = map.BindingContext;
            map.BindingContextChanged += OnMapBindingContextChanged;
            map.InfoWindowClicked += OnInfoWindowClicked;
        }

        protected override void OnDetachingFrom(Map map)
        {
            map.BindingContextChanged -= OnMapBindingContextChanged;
            map.InfoWindowClicked -= OnInfoWindowClicked;
            BindingContext = null;
            base.OnDetachingFrom(map);
        }

        void OnMapBindingContextChanged(object sender, EventArgs e) => BindingContext = ((Map)sender).BindingContext;

        void OnInfoWindowClicked(object sender, InfoWindowClickedEventArgs e)
        {
            if (Command != null && Command.CanExecute(e))
                Command.Execute(e);
        }
    }
}
