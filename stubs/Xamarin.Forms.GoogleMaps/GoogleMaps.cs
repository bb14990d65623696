// Stand-in for the Xamarin.Forms.GoogleMaps map library (Map, Pin, Position, Distance, MapSpan,
// MapStyle, UiSettings, BitmapDescriptor(Factory), InfoWindowClickedEventArgs). Written from the app's
// callers, not from the library's source. The map keeps its pins, creates a pin per
// ItemsSource item from ItemTemplate, and raises InfoWindowClicked for a pin; drawing tiles is the phone's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position : IEquatable<Position>
    {
        /// <summary>Latitude is clamped to [-90, 90]; longitude is wrapped into [-180, 180].</summary>
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90d), 90d);
            Longitude = longitude < -180d || longitude > 180d ? ((longitude + 180d) % 360d + 360d) % 360d - 180d : longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;
        public override bool Equals(object obj) => obj is Position other && Equals(other);
        public override int GetHashCode() => Latitude.GetHashCode() * 397 ^ Longitude.GetHashCode();
        public static bool operator ==(Position a, Position b) => a.Equals(b);
        public static bool operator !=(Position a, Position b) => !a.Equals(b);
    }

    public struct Distance
    {
        public Distance(double meters) { Meters = meters; }

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000d);
    }

    /// <summary>A region around a center.</summary>
    public sealed class MapSpan
    {
        public MapSpan(Position center)
        {
            Center = center;
        }

        public Position Center { get; }

        /// <summary>
        /// The radius is ignored in this stub and the span keeps only its center, while the
        /// library's FromCenterAndRadius also works out the span's latitude and longitude extent
        /// from the radius.
        /// </summary>
        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            return new MapSpan(center);
        }
    }

    public sealed class MapStyle
    {
        MapStyle(string jsonStyle) { JsonStyle = jsonStyle; }

        public string JsonStyle { get; }

        public static MapStyle FromJson(string json) => new MapStyle(json);
    }

    public sealed class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
    }

    /// <summary>A pin image.</summary>
    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor() { }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromStream(Stream stream, string id = null)
        {
            // The stream is only checked for null, never read or kept, and id is ignored, so every
            // call gives the same empty descriptor; the library's descriptor keeps the stream so
            // it can draw the pin image.
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            return new BitmapDescriptor();
        }
    }

    public class Pin : BindableObject
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(Position), typeof(Pin), default(Position));
        public static readonly BindableProperty AddressProperty = BindableProperty.Create(nameof(Address), typeof(string), typeof(Pin), null);
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Pin), null);
        public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(BitmapDescriptor), typeof(Pin), null);

        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public BitmapDescriptor Icon { get => (BitmapDescriptor)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    }

    public sealed class InfoWindowClickedEventArgs : EventArgs
    {
        public InfoWindowClickedEventArgs(Pin pin) { Pin = pin; }

        public Pin Pin { get; }
    }

    public class Map : View
    {
        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);
        public static readonly BindableProperty MapStyleProperty = BindableProperty.Create(nameof(MapStyle), typeof(MapStyle), typeof(Map), null);
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), null,
            propertyChanged: (b, o, n) => ((Map)b).CreateItemPins());

        readonly List<Pin> _itemPins = new List<Pin>();

        public bool MyLocationEnabled { get => (bool)GetValue(MyLocationEnabledProperty); set => SetValue(MyLocationEnabledProperty, value); }
        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public MapStyle MapStyle { get => (MapStyle)GetValue(MapStyleProperty); set => SetValue(MapStyleProperty, value); }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }

        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public UiSettings UiSettings { get; } = new UiSettings();

        public event EventHandler<InfoWindowClickedEventArgs> InfoWindowClicked;

        public void MoveToRegion(MapSpan region, bool animate = true)
        {
            // After the null check this stub does nothing, so the map's region never changes; the
            // library's MoveToRegion moves the map's camera to the region, animated when asked.
            if (region == null) throw new ArgumentNullException(nameof(region));
        }

        /// <summary>A tap on a pin's info window; false when the pin is not on this map.</summary>
        public bool SendInfoWindowClicked(Pin pin)
        {
            if (!Pins.Contains(pin)) return false;
            InfoWindowClicked?.Invoke(this, new InfoWindowClickedEventArgs(pin));
            return true;
        }

        void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            CreateItemPins();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => CreateItemPins();

        /// <summary>Replaces the pins made from items: one pin per item, bound to it.</summary>
        void CreateItemPins()
        {
            foreach (var pin in _itemPins)
                Pins.Remove(pin);
            _itemPins.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                if (template.CreateContent() is Pin pin)
                {
                    pin.BindingContext = item;
                    _itemPins.Add(pin);
                    Pins.Add(pin);
                }
            }
        }
    }
}
