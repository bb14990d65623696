/*
 * Each test runs RENDATOR through the App helper: App writes the TMC and readings files beside the
 * program, or deletes them so Form1 must ask for them, opens Form1 on its own STA thread and
 * answers its dialogs from queues. The body of each test then clicks, ticks and sets controls by
 * field name and checks labels, fields or pixels of the drawn picture. Most tests use App.Jam,
 * whose middle 0.5-mile segment runs at 20 mph from 07:00 to 08:45 on the first of two days. The
 * picture box spans 580-868 by 50-338, so 288 pixels cover the whole time axis and the whole
 * distance axis.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using RENDATOR;
using Xunit;

/// <summary>One test per feature, from Form1 as the program starts it.</summary>
public class FeatureTests
{
    /// <summary>
    /// Colours are compared as ARGB integers because GetPixel returns unnamed colours, and Color
    /// equality also compares the name.
    /// </summary>
    static readonly int Red = Color.Red.ToArgb(), Blue = Color.Blue.ToArgb(), Yellow = Color.Yellow.ToArgb(), Black = Color.Black.ToArgb();

    [Fact]
    public void Loads_files_beside_the_program_imports_and_draws_the_box()
    {
        // Jam writes both files beside the program, so Form1 fills in the file boxes without any
        // dialog.
        App.Jam(a =>
        {
            Assert.EndsWith("Readings.csv", a.Text("txtMain"));
            a.Click("btnImport");
            // Importing shows exactly one message box, answered with the default OK.
            Assert.Equal(new[] { "OK" }, a.Asked);
            Assert.True(a.Get<bool>("DataImported"));
            Assert.Equal(2, a.Get<ComboBox>("cmbDate").Items.Count);
            Assert.Equal("2015-01-05", a.Text("cmbDate"));
            // With 24 hours over 288 pixels (12 per hour) and 3 miles over 288 (96 per mile), x
            // 700 is 1.25 miles, inside the middle segment, and y 245 is 93 pixels up, about
            // 07:45, inside the jam.
            Assert.Equal(Red, a.Px(700, 245).ToArgb());
            // y 300 is about 03:10 and x 600 about 0.2 miles, in the first segment, so both points
            // lie outside the jam.
            Assert.Equal(Blue, a.Px(700, 300).ToArgb());
            Assert.Equal(Blue, a.Px(600, 245).ToArgb());
            // Eight quarter-hour readings at 20 mph make 120 minutes.
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
            Assert.Equal("0.5 miles", a.Text("lblExtentResult"));
        });
    }

    [Fact]
    public void Asks_for_the_files_when_none_lie_beside_the_program()
    {
        // The readings and TMC files go in a temporary folder, and an empty subfolder becomes the
        // working folder.
        string dir = Path.Combine(Path.GetTempPath(), "rendator-dialogs"), empty = Path.Combine(dir, "cwd");
        Directory.CreateDirectory(empty);
        string main = Path.Combine(dir, "May.csv"), tmc = Path.Combine(dir, "Segments.csv");
        File.WriteAllText(tmc, App.Tmc(1, 2));
        File.WriteAllText(main, App.Readings(1, 2, (d, h, m, j) => h == 8 ? 30 : 50));
        // From an empty working folder: the picked TMC file is what must exist.
        string cwd = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(empty);
        try
        {
            // Passing null for both files deletes them, so Form1 opens file dialogs, which App
            // answers with main and then tmc.
            App.Run(null, null, a =>
            {
                Assert.False(a.Get<bool>("ProgramAbort"));
                Assert.Equal(new[] { main, tmc }, new[] { a.Text("txtMain"), a.Text("txtTMC") });
                a.Click("btnImport");
                // Only hour 8 runs at 30 mph, so four quarter hours give 60 minutes.
                Assert.Equal("60 minutes", a.Text("lblDurationResult"));
            }, main, tmc);
        }
        finally { Directory.SetCurrentDirectory(cwd); }
    }

    [Fact]
    public void Cancel_in_a_file_dialog_at_the_start_ends_the_program()
    {
        // The single null presses Cancel in the first dialog, the one for the readings file.
        Assert.True(App.Ends(new string[] { null }), "the readings file's Cancel left the program running");
        string readings = Path.Combine(Path.GetTempPath(), "rendator-cancel.csv");
        File.WriteAllText(readings, App.Readings(1, 1, (d, h, m, j) => 60));
        // The readings file is picked, then the TMC dialog is cancelled.
        Assert.True(App.Ends(readings, null), "the TMC file's Cancel left the program running");
    }

    [Fact]
    public void Modes_measures_hotspots_gridlines_and_labels()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            // Bottleneck, cutoff 35 mph: 8 quarter hours at 20 mph on the 0.5-mile segment of 3 miles.
            Assert.Equal("1.4%", a.Text("lblIntensityResult"));
            Assert.Equal("42.9%", a.Text("lblSpeedDropResult"));
            Assert.Equal("77 veh-hrs", a.Text("lblVehDelayResult"));
            Assert.Equal("0.0%", a.Text("lblMissingDataResult"));
            Assert.Equal(new[] { "00:00", "12:00", "24:00", "0.0", "1.5", "3.0" },
                new[] { "lblY1", "lblY3", "lblY5", "lblX1", "lblX3", "lblX5" }.Select(a.Text));
            // y 98 is 20:00, 240 pixels up; at that height a gridline is drawn over the blue
            // free-flow area.
            Assert.Equal(Black, a.Px(700, 338 - 12 * 20).ToArgb());
            a.Tick("chkGrid", false);
            Assert.Equal(Blue, a.Px(700, 338 - 12 * 20).ToArgb());
            a.Tick("chkHotspots", true);
            Assert.Equal(Black, a.Px(700, 245).ToArgb());
            a.Tick("chkHotspots", false);
            a.Tick("chkLabels", false);
            Assert.False(a.Get<Label>("lblY3").Visible);
            a.Set("cmbMode", "Congestion");
            // Free-flow 55: 20 mph is under half of it (yellow) but not under 30% (red).
            Assert.Equal(Yellow, a.Px(700, 245).ToArgb());
            // At the default free-flow speed the jam is yellow and adds nothing to the duration;
            // raising it to 70 turns it red and counts it.
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            a.Get<TrackBar>("trackBarFFS").Value = 70;
            Assert.Equal(Red, a.Px(700, 245).ToArgb());
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
        });
    }

    [Fact]
    public void Date_hours_months_sliders_from_file_and_cutoff_model()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            a.Set("cmbDate", "2015-01-06");
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            a.Set("cmbDate", "2015-01-05");
            // Clearing all hours and ticking 07:00 and 08:00 narrows the time axis to 07:00-09:00.
            a.Click("btnOff");
            a.Tick("checkBox700", true);
            a.Tick("checkBox800", true);
            Assert.Equal(new[] { "07:00", "08:00", "09:00" }, new[] { "lblY1", "lblY3", "lblY5" }.Select(a.Text));
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
            Assert.Equal("16.7%", a.Text("lblIntensityResult"));
            // Two hours now fill 288 pixels, 144 per hour, so y 320 is about 07:08, inside the
            // jam.
            Assert.Equal(Red, a.Px(700, 320).ToArgb());
            var cutoff = a.Get<TrackBar>("trackBarCutOff");
            cutoff.Value = 20;
            Assert.Equal(20, a.Get<NumericUpDown>("updownCutOff").Value);
            // A 20 mph cutoff no longer counts the 20 mph readings.
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            a.Tick("chkFromFile", true);
            // From File: the cutoff is (20 + 10)% of the reference speed 65, 19.5 mph.
            Assert.Equal("30 %", a.Text("lblCUTOFF"));
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            // 25 + 10 = 35% of 65 is 22.75 mph, above 20, so the jam counts again.
            cutoff.Value = 25;
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
            cutoff.Value = 15;
            a.Tick("chkVELNONIX", true);
            // The cutoff model puts the cutoff at about 73% of the reference speed.
            Assert.Equal("N/A", a.Text("lblCUTOFF"));
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
            a.Tick("chkFromFile", false);
            Assert.Equal(40, cutoff.Value);
            Assert.False(cutoff.Enabled);
            a.Set("cmbPeriod", "Annual");
            // With every month unticked, January is ticked again.
            foreach (string month in new[] { "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec", "Jan" })
                a.Tick("chk" + month, false);
            Assert.True(a.Get<CheckBox>("chkJan").Checked);
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
        });
    }

    [Fact]
    public void Annual_ranking_by_each_measure_and_the_variability_chart()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            a.Set("txtMaxDelay", "100");
            a.Set("cmbPeriod", "Annual");
            a.Set("cmbPercentile", "0th");
            // In the annual period the 0th percentile selects the jam-free second day.
            Assert.Equal("2015-01-06", a.Text("cmbDate"));
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            a.Set("cmbMOE", "Variability");
            Assert.StartsWith("Red Area 0.1     Delays ", a.Text("LblRedArea"));
            Assert.Equal("All days", a.Text("lblX3"));
            Assert.Equal("Vehicle Delay", a.Text("YAxisLabel"));
            // Columns run from the least delay (left) to the most: 77 of 100 veh-hrs.
            Assert.Equal(Red, a.Px(860, 120).ToArgb());
            Assert.Equal(Blue, a.Px(860, 110).ToArgb());
            Assert.Equal(Blue, a.Px(590, 330).ToArgb());
        });
    }

    [Fact]
    public void Detail_window_chart_segments_map_selection_zoom_markers_links_back()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            Cursor.Position = new Point(a.F.Left + 700, a.F.Top + 200);
            // The cursor is placed over the picture at 700, 200 of the form, and the private click
            // handler is called by reflection with a left click whose own coordinates are zero.
            a.Call("Form1_MouseClick", a.F, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            var f2 = Application.OpenForms.OfType<Form2>().Single();
            Assert.NotNull(App.Get<PictureBox>(f2, "pictureBox1").Image);
            var list = App.Get<CheckedListBox>(f2, "clbox1");
            // Rows show the intersection and the segment length; row 1 is the 0.5-mile segment.
            Assert.Equal("Exit 2 (0.5 mi)", list.Items[1].ToString());
            var map = App.Get<GMapControl>(f2, "gMapControl1");
            // Segment ends (4 markers), one link per segment and the three mile markers 0.75, 1.5, 2.25.
            Assert.Equal(new[] { 4, 3, 3 }, new[] { map.Overlays[0].Markers.Count, map.Overlays[1].Polygons.Count, map.Overlays[2].Markers.Count });
            list.SetItemChecked(1, true);
            list.SelectedIndex = 1;
            var links = App.Get<GMapPolygon[]>(f2, "gps");
            // Ticking and selecting row 1 colours only its own link red.
            Assert.Equal(new[] { Color.Blue, Color.Red, Color.Blue }, links.Select(l => l.Stroke.Color));
            // Exactly two markers take the red_small type after the selection.
            Assert.Equal(2, App.Get<List<GMarkerGoogle>>(f2, "gms").Count(m => m.Type == GMarkerGoogleType.red_small));
            // Unticking and ticking the selected row redraws as well.
            list.SetItemChecked(1, false);
            Application.DoEvents();
            Assert.All(links, l => Assert.Equal(Color.Blue, l.Stroke.Color));
            list.SetItemChecked(1, true);
            Application.DoEvents();
            Assert.Equal(Color.Red, links[1].Stroke.Color);
            App.Get<Button>(f2, "zoominbutton").PerformClick();
            // Each zoom button moves the map one level, from 12 to 13 and back.
            Assert.Equal(13, map.Zoom);
            App.Get<Button>(f2, "zoomoutbutton").PerformClick();
            Assert.Equal(12, map.Zoom);
            App.Get<ComboBox>(f2, "milemarkercombo").SelectedItem = "Mile Marker: Always";
            Assert.All(App.Get<List<GMarkerGoogle>>(f2, "gms"), m => Assert.Equal(MarkerTooltipMode.Always, m.ToolTipMode));
            App.Get<CheckBox>(f2, "linkcheck").Checked = false;
            Assert.All(links, l => Assert.False(l.IsVisible));
            // CheckBox offers no PerformClick, so its protected OnClick is invoked through
            // App.Call.
            App.Call(App.Get<CheckBox>(f2, "markercheck"), "OnClick", System.EventArgs.Empty);
            Assert.All(App.Get<List<GMarkerGoogle>>(f2, "gms"), m => Assert.False(m.IsVisible));
            // Only the green mile markers stay on the map.
            Assert.All(map.Overlays.SelectMany(o => o.Markers).Where(m => m.IsVisible), m => Assert.Equal(GMarkerGoogleType.green_small, ((GMarkerGoogle)m).Type));
            App.Get<Button>(f2, "backbutton").PerformClick();
            Assert.True(f2.IsDisposed);
        });
    }

    [Fact]
    public void Help_opens_with_F1_and_the_help_button_exit_asks_first()
    {
        App.Jam(a =>
        {
            a.Call("Form1_KeyDown", a.F, new KeyEventArgs(Keys.F1));
            // F1 and the help button each open a Form3 of their own, giving two.
            a.Call("Form1_HelpButtonClicked", a.F, new CancelEventArgs());
            Assert.Equal(2, Application.OpenForms.OfType<Form3>().Count());
            // The first exit prompt is answered Cancel, so Escape leaves the form open; the later
            // Close finds the queue empty and answers OK.
            a.Answers.Enqueue("Cancel");
            a.Call("Form1_KeyDown", a.F, new KeyEventArgs(Keys.Escape));
            Assert.False(a.F.IsDisposed);
            a.F.Close();
            Assert.Equal(new[] { "Cancel", "OK" }, a.Asked);
            Assert.True(a.F.IsDisposed);
        });
    }

    [Fact]
    public void W_key_writes_wavelet_csv_on_each_draw()
    {
        App.Jam(a =>
        {
            // The W key arms the export only: wavelet.csv appears at the next redraw, which
            // unticking the grid causes.
            string csv = Form1.applicationpath + "\\wavelet.csv";
            File.Delete(csv);
            a.Click("btnImport");
            a.Call("Form1_KeyDown", a.F, new KeyEventArgs(Keys.W));
            Assert.False(File.Exists(csv));
            a.Tick("chkGrid", false);
            string text = File.ReadAllText(csv);
            // Both the jam speed and the free-flow speed show up in the written values.
            Assert.Contains("20.0, ", text);
            Assert.Contains("60.0, ", text);
        });
    }
}
