// Stand-in for GMap.NET.WindowsForms: the map control with its overlays, markers and polygons.
// It keeps them, projects lat/lon to pixels (Web Mercator, 256-pixel tiles at zoom 0) and draws
// them plainly over the control's background; no map tiles are loaded.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    public enum HelperLineOptions { DontShow }
    public enum ScaleModes { Integer }
    public enum MarkerTooltipMode { OnMouseOver, Never, Always }

    public abstract class GMapMarker
    {
        protected GMapMarker(PointLatLng pos) { Position = pos; }
        public PointLatLng Position { get; set; }
        public MarkerTooltipMode ToolTipMode { get; set; }
        public string ToolTipText { get; set; }
        public bool IsVisible { get; set; } = true;
        public abstract void OnRender(Graphics g, Point local);
    }

    public class GMapPolygon
    {
        /// <summary>
        /// The name is ignored and not kept; the library's polygon keeps it as its Name.
        /// </summary>
        public GMapPolygon(List<PointLatLng> points, string name) { Points = points; }
        public List<PointLatLng> Points { get; }
        public Pen Stroke { get; set; } = new Pen(Color.MidnightBlue, 5);
        public bool IsVisible { get; set; } = true;
    }

    public class GMapOverlay
    {
        /// <summary>
        /// The id is ignored and not kept; the library's overlay keeps it as its Id.
        /// </summary>
        public GMapOverlay(string id) { }
        public List<GMapMarker> Markers { get; } = new List<GMapMarker>();
        public List<GMapPolygon> Polygons { get; } = new List<GMapPolygon>();
    }

    public class GMapControl : UserControl
    {
        private double zoom;
        private PointLatLng position;
        private Point dragFrom, mouseAt = new Point(-100, -100);

        public GMapControl()
        {
            DoubleBuffered = true;
            Overlays.CollectionChanged += (s, e) => Invalidate();
        }

        /// <summary>
        /// Bearing is only kept and never used when drawing, so the map is not rotated, whereas the
        /// library rotates the map by it.
        /// </summary>
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; }
        public MouseButtons DragButton { get; set; } = MouseButtons.Right;
        public Color EmptyTileColor { get; set; }
        public bool GrayScaleMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public bool MarkersEnabled { get; set; } = true;
        public bool PolygonsEnabled { get; set; } = true;
        public bool RoutesEnabled { get; set; } = true;
        public int MaxZoom { get; set; } = 17;
        public int MinZoom { get; set; } = 2;
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public bool NegativeMode { get; set; }
        public int RetryLoadTile { get; set; }
        public ScaleModes ScaleMode { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }
        public GMapProvider MapProvider { get; set; }
        public ObservableCollection<GMapOverlay> Overlays { get; } = new ObservableCollection<GMapOverlay>();

        /// <summary>Zoom level, held between MinZoom and MaxZoom.</summary>
        public double Zoom
        {
            get { return zoom; }
            set { zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value)); Invalidate(); }
        }

        /// <summary>The point shown at the centre of the control.</summary>
        public PointLatLng Position
        {
            get { return position; }
            set { position = value; Invalidate(); }
        }

        /// <summary>Finding a place by name needs a geocoding service, which is not here: the
        /// position stays and false is returned.</summary>
        public bool SetPositionByKeywords(string keys) { return false; }

        private double WorldSize { get { return 256.0 * Math.Pow(2, zoom); } }

        private PointF ToWorld(PointLatLng p)
        {
            double s = Math.Sin(Math.Max(-85.05112878, Math.Min(85.05112878, p.Lat)) * Math.PI / 180);
            double x = (p.Lng + 180) / 360;
            double y = 0.5 - Math.Log((1 + s) / (1 - s)) / (4 * Math.PI);
            return new PointF((float)(x * WorldSize), (float)(y * WorldSize));
        }

        /// <summary>Pixel position of a point inside the control, for the current centre and zoom.</summary>
        public Point FromLatLngToLocal(PointLatLng p)
        {
            PointF w = ToWorld(p), c = ToWorld(position);
            return new Point((int)Math.Round(w.X - c.X + Width / 2.0), (int)Math.Round(w.Y - c.Y + Height / 2.0));
        }

        /// <summary>Inverse of FromLatLngToLocal.</summary>
        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            PointF c = ToWorld(position);
            double wx = (c.X + x - Width / 2.0) / WorldSize, wy = (c.Y + y - Height / 2.0) / WorldSize;
            double lat = 90 - 360 * Math.Atan(Math.Exp((wy - 0.5) * 2 * Math.PI)) / Math.PI;
            return new PointLatLng(lat, wx * 360 - 180);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (GMapOverlay o in Overlays)
            {
                if (PolygonsEnabled)
                    foreach (GMapPolygon p in o.Polygons)
                        if (p.IsVisible && p.Points.Count > 1)
                            e.Graphics.DrawPolygon(p.Stroke, p.Points.ConvertAll(FromLatLngToLocal).ToArray());
                if (MarkersEnabled)
                    foreach (GMapMarker m in o.Markers)
                    {
                        if (!m.IsVisible) continue;
                        Point l = FromLatLngToLocal(m.Position);
                        m.OnRender(e.Graphics, l);
                        bool over = Math.Abs(mouseAt.X - l.X) <= 6 && Math.Abs(mouseAt.Y - l.Y) <= 6;
                        if (!string.IsNullOrEmpty(m.ToolTipText) && (m.ToolTipMode == MarkerTooltipMode.Always || (over && m.ToolTipMode == MarkerTooltipMode.OnMouseOver)))
                            e.Graphics.DrawString(m.ToolTipText, Font, Brushes.Black, l.X + 8, l.Y - 8);
                    }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragFrom = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (CanDragMap && e.Button == DragButton)
            {
                position = FromLocalToLatLng(Width / 2 - e.X + dragFrom.X, Height / 2 - e.Y + dragFrom.Y);
                dragFrom = e.Location;
            }
            mouseAt = e.Location;
            Invalidate();
            base.OnMouseMove(e);
        }

        /// <summary>
        /// MouseWheelZoomType is ignored here: each wheel event changes the zoom by one level
        /// around the unchanged centre, whereas the library with MousePositionAndCenter also moves
        /// the centre to the mouse position.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Zoom += Math.Sign(e.Delta);
        }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType { blue_small, red_small, green_small }

    /// <summary>A small round marker in the colour its type names.</summary>
    public class GMarkerGoogle : GMapMarker
    {
        public GMarkerGoogle(PointLatLng p, GMarkerGoogleType type) : base(p) { Type = type; }
        public GMarkerGoogleType Type { get; }

        /// <summary>
        /// Draws a filled circle of 10 pixels with a black rim, centred on the point; the library's
        /// marker draws a bitmap image of a pin instead.
        /// </summary>
        public override void OnRender(Graphics g, Point l)
        {
            Color c = Type == GMarkerGoogleType.red_small ? Color.Red : Type == GMarkerGoogleType.green_small ? Color.Green : Color.Blue;
            using (Brush b = new SolidBrush(c))
                g.FillEllipse(b, l.X - 5, l.Y - 5, 10, 10);
            g.DrawEllipse(Pens.Black, l.X - 5, l.Y - 5, 10, 10);
        }
    }
}

namespace GMap.NET.WindowsForms.ToolTips
{
    /// <summary>Tooltips are drawn by GMapControl as plain text beside the marker.</summary>
    internal static class PlainToolTip { }
}
