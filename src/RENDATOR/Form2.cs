/*
 * Shows a stretched bitmap loaded from the application data folder as a chart, with a Google map
 * of the same segments underneath, and lets the user highlight segments from a checked list.
 * Form2_Load reads the rows of the DataClass given to the constructor and builds several lists. It
 * makes one blue marker per distinct segment end, one line-shaped polygon per row, green markers
 * at up to three mile values parsed from the x-axis labels, and one outline rectangle per row over
 * the chart. Those lists share indexes: dc.rows, segments, gps and rects line up one-to-one, and
 * milepoints lines up with labelpoints. Ticking or selecting a list item calls clear(), recolours
 * the checked rows red, rebuilds the overlays and redraws the outlines. The combo box and check
 * boxes set the tooltip mode and visibility flags that every later rebuild reads.
 */
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace RENDATOR
{
    public class Form2 : Form
    {
        /// <summary>
        /// Picks the bitmap file temp\map{count}.bmp under the application data folder; copied from
        /// dc.count in the constructor.
        /// </summary>
        private int count;
        /// <summary>
        /// Source of the axis label texts and of the rows; each row gives start and end
        /// coordinates, a length and a clength, which the code treats as the row's end mile.
        /// </summary>
        private DataClass dc;
        /// <summary>
        /// Markers for distinct segment ends, rebuilt by clear() and partly replaced by red markers
        /// on selection; the combo box and the marker check box act on this list.
        /// </summary>
        private List<GMarkerGoogle> gms;
        /// <summary>
        /// Positions already given a marker in gms, in the same order; checkMarkerInList scans it
        /// so an end shared by two rows gets only one marker.
        /// </summary>
        private List<PointLatLng> points;
        /// <summary>
        /// One entry per row in row order, so segments[i], dc.rows[i], gps[i] and rects[i] all
        /// describe the same row; the selected flag chooses black or white outlines.
        /// </summary>
        private List<seg> segments = new List<seg>();
        /// <summary>
        /// Map coordinates of the mile values read from the x labels, filled in row order at load
        /// and then never changed.
        /// </summary>
        private List<PointLatLng> milepoints = new List<PointLatLng>();
        /// <summary>
        /// Form coordinates of the x labels whose text was parsed; entry i is joined to
        /// milepoints[i] by a green line.
        /// </summary>
        private List<Point> labelpoints = new List<Point>();
        /// <summary>
        /// Green markers, one per mile point; re-added unchanged on every rebuild, and the marker
        /// check box does not touch them.
        /// </summary>
        private List<GMarkerGoogle> gmm = new List<GMarkerGoogle>();
        /// <summary>
        /// Chart outlines in form coordinates, one per segment, computed once at load.
        /// </summary>
        private List<Rectangle> rects = new List<Rectangle>();
        /// <summary>
        /// One polygon per row, same index as dc.rows; the objects are kept across rebuilds and
        /// only their stroke and IsVisible change.
        /// </summary>
        private GMapPolygon[] gps;
        /// <summary>
        /// Drawing surface of the form itself, used for the chart outlines.
        /// </summary>
        private Graphics g;
        /// <summary>
        /// Drawing surface of the map control, used for the green lines from labels to mile points.
        /// </summary>
        private Graphics g2;
        /// <summary>
        /// Read once when the form object is built; field initializers run before the constructor,
        /// so Init can already use them. All layout derives from them, for example a chart width of
        /// swidth * 3 / 4 - 90.
        /// </summary>
        private int sheight = Screen.PrimaryScreen.WorkingArea.Height;
        private int swidth = Screen.PrimaryScreen.WorkingArea.Width;
        /// <summary>
        /// Tooltip mode chosen in the combo box: 0 mouse over, 1 never, 2 always. The default 0
        /// matches the combo's initial item.
        /// </summary>
        private int milemarker;
        /// <summary>
        /// Visibility flags flipped by the two check boxes; clear() and the selection rebuild apply
        /// them to newly made markers and to the polygons.
        /// </summary>
        private bool linkdisplay = true;
        private bool markerdisplay = true;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button backbutton;
        private System.Windows.Forms.ComboBox milemarkercombo;
        private System.Windows.Forms.Button zoominbutton;
        private System.Windows.Forms.Button zoomoutbutton;
        private System.Windows.Forms.CheckBox linkcheck;
        private System.Windows.Forms.CheckBox markercheck;
        private System.Windows.Forms.Label xlabel1;
        private System.Windows.Forms.Label xlabel2;
        private System.Windows.Forms.Label xlabel3;
        private System.Windows.Forms.Label xlabel4;
        private System.Windows.Forms.Label xlabel5;
        private System.Windows.Forms.Label ylabel1;
        private System.Windows.Forms.Label ylabel2;
        private System.Windows.Forms.Label ylabel3;
        private System.Windows.Forms.Label ylabel4;
        private System.Windows.Forms.Label ylabel5;
        private GMap.NET.WindowsForms.GMapControl gMapControl1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckedListBox clbox1;

        /// <summary>
        /// InitializeComponent must run first because Init sets properties on the controls it
        /// creates. Init does not use dc or count; Form2_Load does, and it runs only after the
        /// constructor has stored them.
        /// </summary>
        public Form2(DataClass dc)
        {
            InitializeComponent();
            Init();
            count = dc.count;
            this.dc = dc;
        }

        /// <summary>
        /// Lays out the controls in proportion to the screen working area: the left three quarters
        /// hold the chart (top three fifths) and the map below it, and the right column holds the
        /// list and the option controls.
        /// </summary>
        private void Init()
        {
            this.backbutton.Location = new System.Drawing.Point(10, 10);
            this.backbutton.Name = "backbutton";
            this.backbutton.Size = new System.Drawing.Size(120, 25);
            this.backbutton.TabIndex = 1;
            this.backbutton.Text = "Back To Original";
            this.backbutton.UseVisualStyleBackColor = true;
            this.backbutton.Click += new System.EventHandler(this.backbutton_Click);

            // The options sit on fifths of the lower two fifths of the screen. With sheight 1000
            // the lower area starts at 600 with a step of 80, so the combo is at 680, the link box
            // at 760, the marker box at 840 and the zoom buttons at 920.
            this.milemarkercombo.Location = new System.Drawing.Point(swidth * 3 / 4 + 20, sheight * 3 / 5 + sheight * 2 / 5 / 5);
            this.milemarkercombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.milemarkercombo.FormattingEnabled = true;
            this.milemarkercombo.Size = new System.Drawing.Size(210, 25);
            this.milemarkercombo.Items.AddRange(new object[] {
            "Mile Marker: Mouse Over",
            "Mile Marker: Never",
            "Mile Marker: Always"});
            // The initial item is chosen before the handler is attached, so the handler does not
            // run here while gms is still null.
            this.milemarkercombo.SelectedItem = "Mile Marker: Mouse Over";
            this.milemarkercombo.SelectedIndexChanged += new System.EventHandler(this.milemarkercombo_SelectedChanged);

            this.zoominbutton.Location = new System.Drawing.Point(swidth * 3 / 4 + 20, sheight * 3 / 5 + sheight * 2 / 5 * 4 / 5);
            this.zoominbutton.Text = "Zoom In";
            this.zoominbutton.Size = new System.Drawing.Size(100, 25);
            this.zoominbutton.Click += new System.EventHandler(this.zoomin_Click);

            // Same row as Zoom In; 130 minus 20 leaves Zoom In's 100 px width plus a 10 px gap.
            this.zoomoutbutton.Location = new System.Drawing.Point(swidth * 3 / 4 + 130, sheight * 3 / 5 + sheight * 2 / 5 * 4 / 5);
            this.zoomoutbutton.Text = "Zoom Out";
            this.zoomoutbutton.Size = new System.Drawing.Size(100, 25);
            this.zoomoutbutton.Click += new System.EventHandler(this.zoomout_Click);

            this.linkcheck.Location = new System.Drawing.Point(swidth * 3 / 4 + 20, sheight * 3 / 5 + sheight * 2 / 5 * 2 / 5);
            this.linkcheck.Text = "Link Display (On)";
            this.linkcheck.Size = new System.Drawing.Size(210, 25);
            this.linkcheck.Checked = true;
            this.linkcheck.CheckState = CheckState.Checked;
            this.linkcheck.UseVisualStyleBackColor = true;
            this.linkcheck.CheckedChanged += new System.EventHandler(this.linkdisplaycheck);

            this.markercheck.Location = new System.Drawing.Point(swidth * 3 / 4 + 20, sheight * 3 / 5 + sheight * 2 / 5 * 3 / 5);
            this.markercheck.Text = "Marker Display (On)";
            this.markercheck.Checked = true;
            this.markercheck.CheckState = CheckState.Checked;
            this.markercheck.Size = new System.Drawing.Size(210, 25);
            // This box reacts to Click rather than CheckedChanged; the handler sets CheckState
            // itself from the markerdisplay field.
            this.markercheck.Click += new System.EventHandler(this.markerdisplaycheck);

            this.ylabel1.AutoSize = true;
            // The y labels run from the chart bottom (ylabel1) to its top (ylabel5); integer
            // arithmetic goes left to right. With sheight 1000 they sit at 645, 495, 345, 195 and
            // 45, next to a chart spanning 50 to 650.
            this.ylabel1.Location = new System.Drawing.Point(50, sheight * 3 / 5 + 45);
            this.ylabel1.Name = "ylabel1";
            this.ylabel1.Size = new System.Drawing.Size(25, 20);
            this.ylabel1.TabIndex = 2;
            this.ylabel1.Text = "y1";
            this.ylabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ylabel1.Visible = false;

            this.ylabel2.AutoSize = true;
            this.ylabel2.Location = new System.Drawing.Point(50, sheight * 3 / 5 * 3 / 4 + 45);
            this.ylabel2.Name = "ylabel2";
            this.ylabel2.Size = new System.Drawing.Size(25, 20);
            this.ylabel2.TabIndex = 3;
            this.ylabel2.Text = "y2";
            this.ylabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ylabel2.Visible = false;

            this.ylabel3.AutoSize = true;
            this.ylabel3.Location = new System.Drawing.Point(50, sheight * 3 / 5 / 2 + 45);
            this.ylabel3.Name = "ylabel3";
            this.ylabel3.Size = new System.Drawing.Size(25, 20);
            this.ylabel3.TabIndex = 4;
            this.ylabel3.Text = "y3";
            this.ylabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ylabel3.Visible = false;

            this.ylabel4.AutoSize = true;
            this.ylabel4.Location = new System.Drawing.Point(50, sheight * 3 / 5 / 4 + 45);
            this.ylabel4.Name = "ylabel4";
            this.ylabel4.Size = new System.Drawing.Size(25, 20);
            this.ylabel4.TabIndex = 5;
            this.ylabel4.Text = "y4";
            this.ylabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ylabel4.Visible = false;

            this.ylabel5.AutoSize = true;
            this.ylabel5.Location = new System.Drawing.Point(50, 45);
            this.ylabel5.Name = "ylabel5";
            this.ylabel5.Size = new System.Drawing.Size(25, 20);
            this.ylabel5.TabIndex = 6;
            this.ylabel5.Text = "y5";
            this.ylabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.ylabel5.Visible = false;

            this.xlabel1.AutoSize = true;
            // The x labels sit just under the chart at quarters of its width. With swidth 1600 the
            // chart is 1110 px wide, and the labels get x 80, 357, 635, 912 and 1190.
            this.xlabel1.Location = new System.Drawing.Point(80, sheight * 3 / 5 + 50);
            this.xlabel1.Name = "xlabel1";
            this.xlabel1.Size = new System.Drawing.Size(25, 20);
            this.xlabel1.TabIndex = 7;
            this.xlabel1.Text = "x1";
            this.xlabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.xlabel1.Visible = false;

            this.xlabel2.AutoSize = true;
            this.xlabel2.Location = new System.Drawing.Point(80 + (swidth * 3 / 4 - 90) / 4, sheight * 3 / 5 + 50);
            this.xlabel2.Name = "xlabel2";
            this.xlabel2.Size = new System.Drawing.Size(25, 20);
            this.xlabel2.TabIndex = 8;
            this.xlabel2.Text = "x2";
            this.xlabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.xlabel2.Visible = false;

            this.xlabel3.AutoSize = true;
            this.xlabel3.Location = new System.Drawing.Point(80 + (swidth * 3 / 4 - 90) / 2, sheight * 3 / 5 + 50);
            this.xlabel3.Name = "xlabel3";
            this.xlabel3.Size = new System.Drawing.Size(25, 20);
            this.xlabel3.TabIndex = 9;
            this.xlabel3.Text = "x3";
            this.xlabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.xlabel3.Visible = false;

            this.xlabel4.AutoSize = true;
            this.xlabel4.Location = new System.Drawing.Point(80 + (swidth * 3 / 4 - 90) * 3 / 4, sheight * 3 / 5 + 50);
            this.xlabel4.Name = "xlabel4";
            this.xlabel4.Size = new System.Drawing.Size(25, 20);
            this.xlabel4.TabIndex = 10;
            this.xlabel4.Text = "x4";
            this.xlabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.xlabel4.Visible = false;

            this.xlabel5.AutoSize = true;
            this.xlabel5.Location = new System.Drawing.Point(80 + (swidth * 3 / 4 - 90), sheight * 3 / 5 + 50);
            this.xlabel5.Name = "xlabel5";
            this.xlabel5.Size = new System.Drawing.Size(25, 20);
            this.xlabel5.TabIndex = 11;
            this.xlabel5.Text = "x5";
            this.xlabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.xlabel5.Visible = false;

            // These settings replace the designer values; in particular the zoom range becomes 6
            // to 16 and the map opens at zoom 12.
            this.gMapControl1.AllowDrop = true;
            this.gMapControl1.Bearing = 0F;
            this.gMapControl1.CanDragMap = true;
            this.gMapControl1.EmptyTileColor = System.Drawing.Color.Navy;
            this.gMapControl1.GrayScaleMode = false;
            this.gMapControl1.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
            this.gMapControl1.ImeMode = System.Windows.Forms.ImeMode.On;
            this.gMapControl1.LevelsKeepInMemmory = 5;
            // The map sits 20 px below the chart bottom; its width of swidth * 3 / 4 - 50 from x
            // 50 makes its right edge line up with the chart's (90 + swidth * 3 / 4 - 90).
            this.gMapControl1.Location = new System.Drawing.Point(50, sheight * 3 / 5 + 70);
            this.gMapControl1.MarkersEnabled = true;
            this.gMapControl1.MaxZoom = 16;
            this.gMapControl1.MinZoom = 6;
            this.gMapControl1.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.gMapControl1.Name = "gMapControl1";
            this.gMapControl1.NegativeMode = false;
            this.gMapControl1.PolygonsEnabled = true;
            this.gMapControl1.RetryLoadTile = 0;
            this.gMapControl1.RoutesEnabled = true;
            this.gMapControl1.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.gMapControl1.SelectedAreaFillColor = System.Drawing.Color.Red;
            this.gMapControl1.ShowTileGridLines = false;
            this.gMapControl1.Size = new System.Drawing.Size(swidth * 3 / 4 - 50, sheight * 2 / 5 - 90);
            this.gMapControl1.TabIndex = 12;
            this.gMapControl1.Zoom = 12D;
            this.gMapControl1.DragButton = System.Windows.Forms.MouseButtons.Left;
            this.gMapControl1.BackColor = System.Drawing.Color.Transparent;
            // Every mouse move over the map redraws the green lines, so they follow the map as it
            // is dragged.
            this.gMapControl1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gMapControl1_drawlinks);

            this.pictureBox1.Location = new System.Drawing.Point(90, 50);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(swidth * 3 / 4 - 90, sheight * 3 / 5);
            // StretchImage fits any bitmap size to this box, and the outline rectangles assume the
            // chart spans exactly this box.
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;

            this.clbox1.FormattingEnabled = true;
            this.clbox1.Location = new System.Drawing.Point(swidth * 3/4 + 20, 50);
            this.clbox1.Name = "TMC list";
            this.clbox1.Size = new System.Drawing.Size(swidth / 5 - 20, sheight * 3/5);
            this.clbox1.TabIndex = 40;
            this.clbox1.ScrollAlwaysVisible = true;
            this.clbox1.SelectedIndexChanged += new System.EventHandler(this.clbox1_SelectedChanged);
            // ItemCheck comes before the box keeps the new state, so the rebuild runs after it.
            this.clbox1.ItemCheck += (s, e) => this.BeginInvoke(new System.EventHandler(this.clbox1_SelectedChanged), s, e);

        }

        private void Form2_Load(object sender, EventArgs e)
        {
            // Loads the bitmap, fills the labels, and builds markers, polygons, mile points and
            // outlines from dc.rows before anything is drawn. If the file cannot be read, the
            // Bitmap constructor throws an exception.
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            pictureBox1.Image = new Bitmap(appPath + "\\temp\\map" + count + ".bmp");
            // Both surfaces are kept in fields for later redraws and are disposed in Dispose.
            g = this.CreateGraphics();
            g2 = gMapControl1.CreateGraphics();

            ylabel1.Text = dc.Y1;
            ylabel2.Text = dc.Y2;
            ylabel3.Text = dc.Y3;
            ylabel4.Text = dc.Y4;
            ylabel5.Text = dc.Y5;

            xlabel1.Text = dc.X1;
            xlabel2.Text = dc.X2;
            xlabel3.Text = dc.X3;
            xlabel4.Text = dc.X4;
            xlabel5.Text = dc.X5;

            // ylabel2 and ylabel4 stay hidden, so only the bottom, middle and top y labels show.
            xlabel1.Visible = true;
            xlabel2.Visible = true;
            xlabel3.Visible = true;
            xlabel4.Visible = true;
            xlabel5.Visible = true;

            ylabel1.Visible = true;
            ylabel3.Visible = true;
            ylabel5.Visible = true;

            gms = new List<GMarkerGoogle>();
            points = new List<PointLatLng>();
            gps = new GMapPolygon[dc.rows.Count];

            // -1 marks a mile with no label; the row test needs a mile above the row's start, so
            // -1 matches no row whose start mile is 0 or more.
            double mile1 = -1, mile2 = -1, mile3 = -1;
            // When the middle label reads "All days" no mile is parsed, so milepoints and
            // labelpoints stay empty and no green markers or lines appear.
            if (xlabel3.Text != "All days")
            {
                Point label;
                if (xlabel2.Text != "")
                {
                    mile1 = Convert.ToDouble(xlabel2.Text);
                    label = new Point(80 + (swidth * 3 / 4 - 90) / 4, sheight * 3 / 5 + 50);
                    labelpoints.Add(label);
                }
                if (xlabel3.Text != "")
                {
                    mile2 = Convert.ToDouble(xlabel3.Text);
                    label = new Point(80 + (swidth * 3 / 4 - 90) / 2, sheight * 3 / 5 + 50);
                    labelpoints.Add(label);
                }
                if (xlabel4.Text != "")
                {
                    mile3 = Convert.ToDouble(xlabel4.Text);
                    label = new Point(80 + (swidth * 3 / 4 - 90) * 3 / 4, sheight * 3 / 5 + 50);
                    labelpoints.Add(label);
                }
            }

            for (int i = 0; i < dc.rows.Count; i++)
            {
                // A mile lies in a row when it is after the row's start mile (clength minus
                // length) and not after its end mile (clength), so a mile on a boundary between
                // rows lies in the earlier one only. With clength 5.0 and
                // length 2.0 the row covers miles 3.0 to 5.0. Mile 4.0 gives percent 0.5, the
                // point halfway between the start and end coordinates.
                if (mile1 > (dc.rows[i].clength - dc.rows[i].length) && mile1 <= dc.rows[i].clength)
                {
                    double percent1 = (mile1 - (dc.rows[i].clength - dc.rows[i].length)) / dc.rows[i].length;
                    double tempLat1 = dc.rows[i].slat + (percent1 * (dc.rows[i].elat - dc.rows[i].slat));
                    double tempLon1 = dc.rows[i].slon + (percent1 * (dc.rows[i].elon - dc.rows[i].slon));
                    PointLatLng marker1 = new PointLatLng(tempLat1, tempLon1);
                    milepoints.Add(marker1);
                }
                if (mile2 > (dc.rows[i].clength - dc.rows[i].length) && mile2 <= dc.rows[i].clength)
                {
                    double percent2 = (mile2 - (dc.rows[i].clength - dc.rows[i].length)) / dc.rows[i].length;
                    double tempLat2 = dc.rows[i].slat + (percent2 * (dc.rows[i].elat - dc.rows[i].slat));
                    double tempLon2 = dc.rows[i].slon + (percent2 * (dc.rows[i].elon - dc.rows[i].slon));
                    PointLatLng marker2 = new PointLatLng(tempLat2, tempLon2);
                    milepoints.Add(marker2);
                }
                if (mile3 > (dc.rows[i].clength - dc.rows[i].length) && mile3 <= dc.rows[i].clength)
                {
                    double percent3 = (mile3 - (dc.rows[i].clength - dc.rows[i].length)) / dc.rows[i].length;
                    double tempLat3 = dc.rows[i].slat + (percent3 * (dc.rows[i].elat - dc.rows[i].slat));
                    double tempLon3 = dc.rows[i].slon + (percent3 * (dc.rows[i].elon - dc.rows[i].slon));
                    PointLatLng marker3 = new PointLatLng(tempLat3, tempLon3);
                    milepoints.Add(marker3);
                }
            }

            for (int i = 0; i < dc.rows.Count; i++)
            {
                // The start and end of each row get a blue marker unless a marker already exists
                // at exactly that position, so adjacent rows share a marker.
                PointLatLng marker = new PointLatLng(dc.rows[i].slat, dc.rows[i].slon);
                if (!checkMarkerInList(marker))
                {
                    GMarkerGoogle gm = new GMarkerGoogle(marker, GMarkerGoogleType.blue_small);
                    gm.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    // The start tooltip is the start mile rounded to one place; with clength 5.27
                    // and length 2 it reads "3.3 miles".
                    gm.ToolTipText = Math.Round(dc.rows[i].clength - dc.rows[i].length, 1).ToString() + " miles";
                    points.Add(marker);
                    gms.Add(gm);
                }
                PointLatLng marker2 = new PointLatLng(dc.rows[i].elat, dc.rows[i].elon);
                if (!checkMarkerInList(marker2))
                {
                    GMarkerGoogle gm2 = new GMarkerGoogle(marker2, GMarkerGoogleType.blue_small);
                    gm2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    gm2.ToolTipText = Math.Round(dc.rows[i].clength, 1).ToString() + " miles";
                    points.Add(marker2);
                    gms.Add(gm2);
                }
                // The list shows s, whose length is rounded to 2 places. segments gets a separate
                // copy, s2, with the full length, which the chart outlines use; s2 takes its name
                // from s's ToString.
                seg s = new seg();
                s.id = dc.rows[i].id;
                s.length = Math.Round(dc.rows[i].length, 2);
                s.clength = dc.rows[i].clength;
                s.desc = dc.rows[i].desc;
                clbox1.Items.Add(s);
                s.name = s.ToString();
                seg s2 = new seg();
                s2.id = dc.rows[i].id;
                s2.length = dc.rows[i].length;
                s2.clength = dc.rows[i].clength;
                s2.desc = dc.rows[i].desc;
                s2.name = s.ToString();
                segments.Add(s2);
            }
            for (int i = 0; i < dc.rows.Count; i++)
            {
                // The start point is added twice and the end point twice, so all four points lie
                // on one line and the stroke shows as a line from start to end.
                GMapPolygon gp = new GMapPolygon(new List<PointLatLng>(), "link");
                gp.Points.Add(new PointLatLng(dc.rows[i].slat, dc.rows[i].slon));
                gp.Points.Add(new PointLatLng(dc.rows[i].slat, dc.rows[i].slon));
                gp.Points.Add(new PointLatLng(dc.rows[i].elat, dc.rows[i].elon));
                gp.Points.Add(new PointLatLng(dc.rows[i].elat, dc.rows[i].elon));
                Pen pen = new Pen(Color.Blue, 3);
                gp.Stroke = pen;
                gps[i] = gp;
            }
            for (int i = 0; i < milepoints.Count; i++)
            {
                GMarkerGoogle gm3 = new GMarkerGoogle(milepoints[i], GMarkerGoogleType.green_small);
                gmm.Add(gm3);
            }
            // With 7 rows the map starts centred on the start of the row at index 3. dc.rows must
            // not be empty here or at totallength.
            int middle = dc.rows.Count / 2;
            // Tiles come from the Google map provider, served from the server and kept in the
            // cache.
            gMapControl1.MapProvider = GMapProviders.GoogleMap;
            GMaps.Instance.Mode = GMap.NET.AccessMode.ServerAndCache;
            gMapControl1.SetPositionByKeywords("United States");
            gMapControl1.Position = new PointLatLng(dc.rows[middle].slat, dc.rows[middle].slon);
            // Each kind of item gets its own overlay: markers, links and mile markers.
            GMapOverlay markeroverlay = new GMapOverlay("markers");
            GMapOverlay linksoverlay = new GMapOverlay("links");
            GMapOverlay milemarkeroverlay = new GMapOverlay("milemarkers");
            for (int i = 0; i < gms.Count; i++)
                markeroverlay.Markers.Add(gms[i]);
            for (int i = 0; i < gps.Length; i++)
                linksoverlay.Polygons.Add(gps[i]);
            for (int i = 0; i < gmm.Count; i++)
                milemarkeroverlay.Markers.Add(gmm[i]);
            gMapControl1.Overlays.Add(markeroverlay);
            gMapControl1.Overlays.Add(linksoverlay);
            gMapControl1.Overlays.Add(milemarkeroverlay);

            double totallength = dc.rows[dc.rows.Count - 1].clength;
            Pen whitePen = new Pen(Color.White, 3);
            Pen greenPen = new Pen(Color.Green, 2);

            for (int i = 0; i < segments.Count; i++)
            {
                // Miles map linearly onto the chart width, and totallength, the last row's end mile,
                // is the full length. With 20 miles and a chart 1110 px wide, a segment from mile
                // 4 to mile 6 gets x 222 and width 111. Convert.ToInt16 rounds to the nearest
                // pixel.
                int x = Convert.ToInt16((segments[i].clength - segments[i].length) / totallength * (swidth * 3 / 4 - 90));
                int width = Convert.ToInt16((segments[i].length) / totallength * (swidth * 3 / 4 - 90));
                // The rectangle starts 7 px above the picture box (43 vs 50) and is 14 px taller
                // than it, so the outline sits just outside the chart. The extra 90 on x is the
                // picture box's left edge.
                int height = sheight * 3 / 5 + 14;
                Rectangle rect = new Rectangle(x + 90, 43, width, height);
                rects.Add(rect);
            }

            for (int i = 0; i < rects.Count; i++)
            {
                // Drawing through CreateGraphics is not kept by the form, so a repaint of that
                // area removes these outlines until the next draw.
                g.DrawRectangle(whitePen, rects[i]);
            }
            for (int i = 0; i < milepoints.Count; i++)
            {
                int newX = (int)getGMapX(milepoints[i]);
                int newY = (int)getGMapY(milepoints[i]);
                // Subtracting 50, the map's left edge, turns the label's form x into a map x; y 0
                // is the top edge of the map, just below the labels. labelpoints needs an entry at
                // each index used here.
                Point p1 = new Point(labelpoints[i].X - 50, 0);
                Point p2 = new Point(newX,newY);
                g2.DrawLine(greenPen, p1, p2);
            }
            // Changing Zoom makes the map redraw with the new overlays, and stepping up and back
            // leaves it at 12.
            gMapControl1.Zoom++;
            gMapControl1.Zoom--;
        }

        private void backbutton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// A selection or tick rebuilds the map from the checked items. clear() first restores
        /// blue markers and blue links, then checked rows turn red. Rows are matched to items by
        /// id, so every row with a checked id is highlighted.
        /// </summary>
        private void clbox1_SelectedChanged(object sender, EventArgs e)
        {
            // A zoom step stops at MaxZoom, so the zoom is set back at the end.
            double zoom = gMapControl1.Zoom;
            clear();
            // A row is added once for each checked item with its id, so a duplicated id in the
            // list adds the same row more than once.
            List<CSVrow> selected_rows = new List<CSVrow>();
            for (int i = 0; i < dc.rows.Count; i++)
            {
                for (int j = 0; j < clbox1.Items.Count; j++)
                {
                    if (clbox1.GetItemChecked(j))
                    {
                        seg s = (seg)clbox1.Items[j];
                        if (dc.rows[i].id == s.id)
                        {
                            selected_rows.Add(dc.rows[i]);
                        }
                    }
                }
            }
            // All flags are reset before marking, so an item that was just unticked goes back to a
            // white outline.
            for (int i = 0; i < segments.Count; i++)
            {
                segments[i].selected = false;
            }
            for (int i = 0; i < segments.Count; i++)
            {
                for (int j = 0; j < clbox1.Items.Count; j++)
                {
                    if (clbox1.GetItemChecked(j))
                    {
                        seg s = (seg)clbox1.Items[j];
                        if (segments[i].id == s.id)
                        {
                            segments[i].selected = true;
                        }
                    }
                }
            }
            // For each selected row, every row with the same id is recoloured. Its new red start
            // and end markers replace whichever gms entries sit at exactly those positions.
            // Because gms holds one marker per position, a shared end of two adjacent rows turns
            // red when either row is checked.
            for (int i = 0; i < selected_rows.Count; i++)
            {
                for (int j = 0; j < dc.rows.Count; j++)
                {
                    if (selected_rows[i].id == dc.rows[j].id)
                    {
                        for (int k = 0; k < gms.Count; k++)
                        {
                            GMarkerGoogle marker1 = new GMarkerGoogle(new PointLatLng(dc.rows[j].slat, dc.rows[j].slon), GMarkerGoogleType.red_small);
                            // The tooltip mode follows the combo's setting; for a milemarker
                            // outside 0 to 2 the marker keeps its default mode.
                            if (milemarker == 0)
                            {
                                marker1.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                            }
                            else if (milemarker == 1)
                            {
                                marker1.ToolTipMode = MarkerTooltipMode.Never;
                            }
                            else if (milemarker == 2)
                            {
                                marker1.ToolTipMode = MarkerTooltipMode.Always;
                            }
                            marker1.ToolTipText = Math.Round(dc.rows[j].clength - dc.rows[j].length, 1).ToString() + " miles";
                            GMarkerGoogle marker2 = new GMarkerGoogle(new PointLatLng(dc.rows[j].elat, dc.rows[j].elon), GMarkerGoogleType.red_small);
                            if (milemarker == 0)
                            {
                                marker2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                            }
                            else if (milemarker == 1)
                            {
                                marker2.ToolTipMode = MarkerTooltipMode.Never;
                            }
                            else if (milemarker == 2)
                            {
                                marker2.ToolTipMode = MarkerTooltipMode.Always;
                            }
                            marker2.ToolTipText = Math.Round(dc.rows[j].clength, 1).ToString() + " miles";
                            if (gms[k].Position.Lat == marker1.Position.Lat && gms[k].Position.Lng == marker1.Position.Lng)
                            {
                                gms[k] = marker1;
                                // Once the start has matched, continue skips the end test for this
                                // marker.
                                continue;
                            }
                            if (gms[k].Position.Lat == marker2.Position.Lat && gms[k].Position.Lng == marker2.Position.Lng)
                            {
                                gms[k] = marker2;
                            }
                        }
                        Pen redPen = new Pen(Color.Red, 3);
                        // gps[j] is the same polygon object the overlays hold, so the new stroke
                        // shows after the rebuild below.
                        gps[j].Stroke = redPen;
                    }
                }
            }

            GMapOverlay markersOverlay = new GMapOverlay("markers");
            GMapOverlay polygonOverlay = new GMapOverlay("Polygon");
            // The display flags are applied again here because the red markers are new objects
            // with default visibility.
            for (int i = 0; i < gms.Count; i++)
            {
                if (markerdisplay)
                {
                    gms[i].IsVisible = true;
                }
                else
                {
                    gms[i].IsVisible = false;
                }
                markersOverlay.Markers.Add(gms[i]);
            }
            for (int i = 0; i < gps.Length; i++)
            {
                if (linkdisplay)
                {
                    gps[i].IsVisible = true;
                }
                else
                {
                    gps[i].IsVisible = false;
                }
                polygonOverlay.Polygons.Add(gps[i]);
            }
            // The overlays that clear() added still hold the replaced blue markers.
            gMapControl1.Overlays.Clear();
            gMapControl1.Overlays.Add(markersOverlay);
            gMapControl1.Overlays.Add(polygonOverlay);
            // clear() did not add the mile-marker overlay, so it is added back here with the same
            // gmm markers.
            GMapOverlay milemarkersOverlay = new GMapOverlay("milemarkers");
            for (int i = 0; i < gmm.Count; i++)
            {
                milemarkersOverlay.Markers.Add(gmm[i]);
            }
            gMapControl1.Overlays.Add(milemarkersOverlay);
            Pen blackPen = new Pen(Color.Black, 3);
            Pen whitePen = new Pen(Color.White, 3);
            // Unselected outlines are drawn first and selected ones last. Adjacent rectangles
            // share an edge, so a black outline is never partly covered by a neighbour's white
            // one.
            for (int i = 0; i < segments.Count; i++)
            {
                if (!segments[i].selected)
                {
                    g.DrawRectangle(whitePen, rects[i]);
                }
            }
            for (int i = 0; i < segments.Count; i++)
            {
                if (segments[i].selected)
                {
                    g.DrawRectangle(blackPen, rects[i]);
                }
            }
            gMapControl1.Zoom++;
            gMapControl1.Zoom--;
            gMapControl1.Zoom = zoom;
        }

        private void milemarkercombo_SelectedChanged(object sender, EventArgs e)
        {
            // The chosen mode is applied to the markers already in gms and also stored in
            // milemarker, so clear() and the selection rebuild give later markers the same mode.
            if (milemarkercombo.SelectedItem.ToString() == "Mile Marker: Never")
            {
                if (gms.Count > 0)
                {
                    for (int i = 0; i < gms.Count; i++)
                    {
                        gms[i].ToolTipMode = MarkerTooltipMode.Never;
                    }
                }
                milemarker = 1;
            }
            else if (milemarkercombo.SelectedItem.ToString() == "Mile Marker: Always")
            {
                if (gms.Count > 0)
                {
                    for (int i = 0; i < gms.Count; i++)
                    {
                        gms[i].ToolTipMode = MarkerTooltipMode.Always;
                    }
                }
                milemarker = 2;
            }
            else if (milemarkercombo.SelectedItem.ToString() == "Mile Marker: Mouse Over")
            {
                if (gms.Count > 0)
                {
                    for (int i = 0; i < gms.Count; i++)
                    {
                        gms[i].ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    }
                }
                milemarker = 0;
            }
        }

        private void zoomin_Click(object sender, EventArgs e)
        {
            // Each click changes the zoom by one level; the control keeps it within the 6 to 16
            // range set in Init.
            gMapControl1.Zoom++;
        }

        private void zoomout_Click(object sender, EventArgs e)
        {
            gMapControl1.Zoom--;
        }

        private void linkdisplaycheck(object sender, EventArgs e)
        {
            // The direction follows the linkdisplay field rather than the box's state. Setting
            // CheckState to the matching value keeps the box and the field in step, and the flag
            // also decides polygon visibility on the next rebuild.
            if (linkdisplay)
            {
                if (gps.Length > 0)
                {
                    for (int i = 0; i < gps.Length; i++)
                    {
                        gps[i].IsVisible = false;
                    }
                }
                linkdisplay = false;
                linkcheck.Text = "Link Display (Off)";
                linkcheck.CheckState = CheckState.Unchecked;
            }
            else
            {
                if (gps.Length > 0)
                {
                    for (int i = 0; i < gps.Length; i++)
                    {
                        gps[i].IsVisible = true;
                    }
                }
                linkdisplay = true;
                linkcheck.Text = "Link Display (On)";
                linkcheck.CheckState = CheckState.Checked;
            }
        }

        private void markerdisplaycheck(object sender, EventArgs e)
        {
            // Works like the link toggle but hides or shows the gms markers only; the green mile
            // markers in gmm are left as they are.
            if (markerdisplay)
            {
                if (gms.Count > 0)
                {
                    for (int i = 0; i < gms.Count; i++)
                    {
                        gms[i].IsVisible = false;
                    }
                }
                markerdisplay = false;
                markercheck.Text = "Marker Display (Off)";
                markercheck.CheckState = CheckState.Unchecked;
            }
            else
            {
                if (gms.Count > 0)
                {
                    for (int i = 0; i < gms.Count; i++)
                    {
                        gms[i].IsVisible = true;
                    }
                }
                markerdisplay = true;
                markercheck.Text = "Marker Display (On)";
                markercheck.CheckState = CheckState.Checked;
            }
        }

        private void gMapControl1_drawlinks(object sender, EventArgs e)
        {
            // GDI+ scales dash lengths by the pen width, so with width 2 the pattern is 10 on, 4
            // off, 30 on, 8 off pixels. The lines drawn at load are solid; these are dashed.
            Pen greenPen = new Pen(Color.Green, 2);
            greenPen.DashPattern = new float[] { 5.0f, 2.0f, 15.0f, 4.0f };
            for (int i = 0; i < milepoints.Count; i++)
            {
                int newX = (int)getGMapX(milepoints[i]);
                int newY = (int)getGMapY(milepoints[i]);
                // The label x is turned into a map-local x as at load.
                Point p1 = new Point(labelpoints[i].X - 50, 0);
                Point p2 = new Point(newX, newY);
                g2.DrawLine(greenPen, p1, p2);
            }
            greenPen.Dispose();
        }

        private bool checkMarkerInList(PointLatLng p)
        {
            // Positions match only when both Lat and Lng are exactly equal as doubles. The scan is
            // linear, so building markers for n rows costs about n squared comparisons; a null
            // list gives false.
            if (points != null)
            {
                for (int i = 0; i < points.Count; i++)
                {
                    if (p.Lat == points[i].Lat)
                    {
                        if (p.Lng == points[i].Lng)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void clear()
        {
            // Empties the overlays, gms and points, then rebuilds one blue marker per distinct end
            // as Form2_Load does, but with the current tooltip mode and visibility. Any milemarker
            // other than 0 or 1 gives Always. The gps polygons are kept and only get a blue stroke
            // again.
            gMapControl1.Overlays.Clear();
            gms.Clear();
            points.Clear();
            for (int i = 0; i < dc.rows.Count; i++)
            {
                PointLatLng marker = new PointLatLng(dc.rows[i].slat, dc.rows[i].slon);
                if (!checkMarkerInList(marker))
                {
                    GMarkerGoogle gm = new GMarkerGoogle(marker, GMarkerGoogleType.blue_small);
                    if (milemarker == 0)
                    {
                        gm.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    }
                    else if (milemarker == 1)
                    {
                        gm.ToolTipMode = MarkerTooltipMode.Never;
                    }
                    else
                    {
                        gm.ToolTipMode = MarkerTooltipMode.Always;
                    }
                    gm.ToolTipText = Math.Round(dc.rows[i].clength - dc.rows[i].length, 1).ToString() + " miles";
                    if (!markerdisplay)
                    {
                        gm.IsVisible = false;
                    }
                    else
                    {
                        gm.IsVisible = true;
                    }
                    points.Add(marker);
                    gms.Add(gm);
                }
                PointLatLng marker2 = new PointLatLng(dc.rows[i].elat, dc.rows[i].elon);
                if (!checkMarkerInList(marker2))
                {
                    GMarkerGoogle gm2 = new GMarkerGoogle(marker2, GMarkerGoogleType.blue_small);
                    if (milemarker == 0)
                    {
                        gm2.ToolTipMode = MarkerTooltipMode.OnMouseOver;
                    }
                    else if (milemarker == 1)
                    {
                        gm2.ToolTipMode = MarkerTooltipMode.Never;
                    }
                    else
                    {
                        gm2.ToolTipMode = MarkerTooltipMode.Always;
                    }
                    gm2.ToolTipText = Math.Round(dc.rows[i].clength, 1).ToString() + " miles";
                    if (!markerdisplay)
                    {
                        gm2.IsVisible = false;
                    }
                    else
                    {
                        gm2.IsVisible = true;
                    }
                    points.Add(marker2);
                    gms.Add(gm2);
                }
                Pen pen = new Pen(Color.Blue, 3);
                gps[i].Stroke = pen;
            }
            GMapOverlay markersOverlay = new GMapOverlay("markers");
            GMapOverlay polygonOverlay = new GMapOverlay("Polygon");
            for (int i = 0; i < gms.Count; i++)
            {
                markersOverlay.Markers.Add(gms[i]);
            }
            for (int i = 0; i < gps.Length; i++)
            {
                polygonOverlay.Polygons.Add(gps[i]);
            }
            // These overlays are temporary: the only caller clears them and adds its own.
            gMapControl1.Overlays.Add(markersOverlay);
            gMapControl1.Overlays.Add(polygonOverlay);
            gMapControl1.Zoom++;
            gMapControl1.Zoom--;
        }

        private double getGMapX(PointLatLng point)
        {
            // FromLatLngToLocal gives pixel coordinates relative to the map control's top-left
            // corner, for the current position and zoom, so the result changes as the map moves.
            return (gMapControl1.FromLatLngToLocal(point).X);
        }

        private double getGMapY(PointLatLng point)
        {
            return (gMapControl1.FromLatLngToLocal(point).Y);
        }

        private void Form2_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so Escape reaches the form even while a
            // child control has focus.
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // g is set only in Form2_Load, so the second check skips the extra release when the
            // form is disposed before it has loaded.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The chart bitmap and the two Graphics made at load are released with the form.
            if (disposing && (g != null))
            {
                pictureBox1.Image.Dispose();
                g.Dispose();
                g2.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control with placeholder bounds and adds them to the form. It also sets
        /// KeyPreview and wires Load and KeyDown. Init later moves and sizes the controls from the
        /// screen working area and replaces the map's zoom range of 2 to 2.
        /// </summary>
        private void InitializeComponent()
        {
            this.backbutton = new System.Windows.Forms.Button();
            this.milemarkercombo = new System.Windows.Forms.ComboBox();
            this.zoominbutton = new System.Windows.Forms.Button();
            this.zoomoutbutton = new System.Windows.Forms.Button();
            this.linkcheck = new System.Windows.Forms.CheckBox();
            this.markercheck = new System.Windows.Forms.CheckBox();
            this.ylabel1 = new System.Windows.Forms.Label();
            this.ylabel2 = new System.Windows.Forms.Label();
            this.ylabel3 = new System.Windows.Forms.Label();
            this.ylabel4 = new System.Windows.Forms.Label();
            this.ylabel5 = new System.Windows.Forms.Label();
            this.xlabel1 = new System.Windows.Forms.Label();
            this.xlabel2 = new System.Windows.Forms.Label();
            this.xlabel3 = new System.Windows.Forms.Label();
            this.xlabel4 = new System.Windows.Forms.Label();
            this.xlabel5 = new System.Windows.Forms.Label();
            this.gMapControl1 = new GMap.NET.WindowsForms.GMapControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.clbox1 = new System.Windows.Forms.CheckedListBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();

            this.backbutton.Location = new System.Drawing.Point(0, 0);
            this.backbutton.Name = "backbutton";
            this.backbutton.Size = new System.Drawing.Size(75, 23);
            this.backbutton.TabIndex = 11;

            this.milemarkercombo.Location = new System.Drawing.Point(0, 0);
            this.milemarkercombo.Name = "milemarkercombo";
            this.milemarkercombo.Size = new System.Drawing.Size(121, 21);
            this.milemarkercombo.TabIndex = 12;

            this.zoominbutton.Location = new System.Drawing.Point(0, 0);
            this.zoominbutton.Name = "zoominbutton";
            this.zoominbutton.Size = new System.Drawing.Size(75, 23);
            this.zoominbutton.TabIndex = 13;

            this.zoomoutbutton.Location = new System.Drawing.Point(0, 0);
            this.zoomoutbutton.Name = "zoomoutbutton";
            this.zoomoutbutton.Size = new System.Drawing.Size(75, 23);
            this.zoomoutbutton.TabIndex = 14;

            this.linkcheck.Location = new System.Drawing.Point(0, 0);
            this.linkcheck.Name = "linkcheck";
            this.linkcheck.Size = new System.Drawing.Size(104, 24);
            this.linkcheck.TabIndex = 15;

            this.markercheck.Location = new System.Drawing.Point(0, 0);
            this.markercheck.Name = "markercheck";
            this.markercheck.Size = new System.Drawing.Size(104, 24);
            this.markercheck.TabIndex = 18;

            this.ylabel1.Location = new System.Drawing.Point(0, 0);
            this.ylabel1.Name = "ylabel1";
            this.ylabel1.Size = new System.Drawing.Size(100, 23);
            this.ylabel1.TabIndex = 10;

            this.ylabel2.Location = new System.Drawing.Point(0, 0);
            this.ylabel2.Name = "ylabel2";
            this.ylabel2.Size = new System.Drawing.Size(100, 23);
            this.ylabel2.TabIndex = 9;

            this.ylabel3.Location = new System.Drawing.Point(0, 0);
            this.ylabel3.Name = "ylabel3";
            this.ylabel3.Size = new System.Drawing.Size(100, 23);
            this.ylabel3.TabIndex = 8;

            this.ylabel4.Location = new System.Drawing.Point(0, 0);
            this.ylabel4.Name = "ylabel4";
            this.ylabel4.Size = new System.Drawing.Size(100, 23);
            this.ylabel4.TabIndex = 7;

            this.ylabel5.Location = new System.Drawing.Point(0, 0);
            this.ylabel5.Name = "ylabel5";
            this.ylabel5.Size = new System.Drawing.Size(100, 23);
            this.ylabel5.TabIndex = 6;

            this.xlabel1.Location = new System.Drawing.Point(0, 0);
            this.xlabel1.Name = "xlabel1";
            this.xlabel1.Size = new System.Drawing.Size(100, 23);
            this.xlabel1.TabIndex = 5;

            this.xlabel2.Location = new System.Drawing.Point(0, 0);
            this.xlabel2.Name = "xlabel2";
            this.xlabel2.Size = new System.Drawing.Size(100, 23);
            this.xlabel2.TabIndex = 4;

            this.xlabel3.Location = new System.Drawing.Point(0, 0);
            this.xlabel3.Name = "xlabel3";
            this.xlabel3.Size = new System.Drawing.Size(100, 23);
            this.xlabel3.TabIndex = 3;

            this.xlabel4.Location = new System.Drawing.Point(0, 0);
            this.xlabel4.Name = "xlabel4";
            this.xlabel4.Size = new System.Drawing.Size(100, 23);
            this.xlabel4.TabIndex = 2;

            this.xlabel5.Location = new System.Drawing.Point(0, 0);
            this.xlabel5.Name = "xlabel5";
            this.xlabel5.Size = new System.Drawing.Size(100, 23);
            this.xlabel5.TabIndex = 1;

            this.gMapControl1.Bearing = 0F;
            this.gMapControl1.CanDragMap = true;
            this.gMapControl1.EmptyTileColor = System.Drawing.Color.Navy;
            this.gMapControl1.GrayScaleMode = false;
            this.gMapControl1.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShow;
            this.gMapControl1.LevelsKeepInMemmory = 5;
            this.gMapControl1.Location = new System.Drawing.Point(0, 0);
            this.gMapControl1.MarkersEnabled = true;
            this.gMapControl1.MaxZoom = 2;
            this.gMapControl1.MinZoom = 2;
            this.gMapControl1.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.gMapControl1.Name = "gMapControl1";
            this.gMapControl1.NegativeMode = false;
            this.gMapControl1.PolygonsEnabled = true;
            this.gMapControl1.RetryLoadTile = 0;
            this.gMapControl1.RoutesEnabled = true;
            this.gMapControl1.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.gMapControl1.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.gMapControl1.ShowTileGridLines = false;
            this.gMapControl1.Size = new System.Drawing.Size(150, 150);
            this.gMapControl1.TabIndex = 0;
            this.gMapControl1.Zoom = 0D;

            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(100, 50);
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;

            this.clbox1.Location = new System.Drawing.Point(0, 0);
            this.clbox1.Name = "clbox1";
            this.clbox1.Size = new System.Drawing.Size(120, 94);
            this.clbox1.TabIndex = 17;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(1600, 860);
            this.Controls.Add(this.gMapControl1);
            this.Controls.Add(this.xlabel5);
            this.Controls.Add(this.xlabel4);
            this.Controls.Add(this.xlabel3);
            this.Controls.Add(this.xlabel2);
            this.Controls.Add(this.xlabel1);
            this.Controls.Add(this.ylabel5);
            this.Controls.Add(this.ylabel4);
            this.Controls.Add(this.ylabel3);
            this.Controls.Add(this.ylabel2);
            this.Controls.Add(this.ylabel1);
            this.Controls.Add(this.backbutton);
            this.Controls.Add(this.milemarkercombo);
            this.Controls.Add(this.zoominbutton);
            this.Controls.Add(this.zoomoutbutton);
            this.Controls.Add(this.linkcheck);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.clbox1);
            this.Controls.Add(this.markercheck);
            this.Icon = FENNORIX.Properties.Resources.Facilities;
            this.KeyPreview = true;
            this.Name = "Form2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Congestion and Bottleneck Identification (FENNORIX tool, version 1.2)";
            this.Load += new System.EventHandler(this.Form2_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form2_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
