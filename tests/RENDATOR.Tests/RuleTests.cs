/*
 * Each test drives the RENDATOR form through the App helper. App.Jam or App.Run supplies the data
 * and a handle for clicking buttons, ticking boxes, setting combo boxes and reading labels, pixels
 * and members. Judging by the comments and the results expected, App.Tmc takes segment lengths in
 * miles and App.Readings takes days, segments and a speed per day, hour, minute and 1-based
 * segment, with null for a missing reading. Import comes first in every test, except that the
 * arterial box is ticked before it.
 */
using System.Linq;
using System.Windows.Forms;
using RENDATOR;
using Xunit;

/// <summary>The rules the features rest on: time slices, a day's readings, the import, the ranking.</summary>
public class RuleTests
{
    [Fact]
    public void Time_slices_cover_the_ticked_hours_in_order_at_the_files_step()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            // btnOff runs before the two ticks, so the checks below see only the hours 07:00 and
            // 17:00.
            a.Click("btnOff");
            a.Tick("checkBox700", true);
            a.Tick("checkBox1700", true);
            // With the 17:00 hour ticked, the axis ends at 18:00.
            Assert.Equal(new[] { "07:00", "18:00" }, new[] { "lblY1", "lblY5" }.Select(a.Text));
            // 07:00-07:45 of the jam fill the bottom half of the box.
            Assert.Equal("60 minutes", a.Text("lblDurationResult"));
            // At the same x, y 300 is in the bottom half and y 100 in the top half, which gives
            // jam and free flow.
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), a.Px(700, 300).ToArgb());
            Assert.Equal(System.Drawing.Color.Blue.ToArgb(), a.Px(700, 100).ToArgb());
        });
    }

    [Fact]
    public void A_day_takes_only_its_own_readings_and_missing_data_counts_real_segments()
    {
        // One reading of the first day is missing; the second day starts at 20 mph.
        App.Run(App.Tmc(1, 1), App.Readings(2, 2, (d, h, m, j) => d == 0 && h == 3 && m == 0 && j == 1 ? (double?)null : d == 1 && h == 0 && m == 0 ? 20 : 60), a =>
        {
            a.Click("btnImport");
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            // One of the day's 192 readings (2 segments × 96) is missing, so the result is 1/192 ≈
            // 0.52%, shown as "0.5%".
            Assert.Equal("0.5%", a.Text("lblMissingDataResult"));
            a.Set("cmbMOE", "Duration");
            a.Set("cmbPercentile", "0th");
            a.Set("cmbPeriod", "Annual");
            Assert.Equal("2015-01-05", a.Text("cmbDate"));
            Assert.Equal("0 minutes", a.Text("lblDurationResult"));
            a.Set("cmbPercentile", "100th");
            Assert.Equal("2015-01-06", a.Text("cmbDate"));
            // Only the 00:00 reading of the second day is slow, which gives one 15-minute step.
            Assert.Equal("15 minutes", a.Text("lblDurationResult"));
        });
    }

    [Fact]
    public void Import_counts_every_reading_and_a_bad_line_stops_it_with_import_open_again()
    {
        App.Run(App.Tmc(1, 1), App.Readings(1, 2, (d, h, m, j) => 60), a =>
        {
            a.Click("btnImport");
            // One day of 2 segments at 96 readings each gives 2 × 96 = 192.
            Assert.Equal("Successfully imported 192 records", a.Text("lblImport"));
        });
        // This data differs from the first run only by the appended line, so that line alone
        // causes the error.
        App.Run(App.Tmc(1, 1), App.Readings(1, 2, (d, h, m, j) => 60) + "110+04511,2015-01-06 00:00,60.0,65\n", a =>
        {
            a.Click("btnImport");
            Assert.Equal("Unexpected format of main INRIX file", a.Text("lblImport"));
            // The failed import keeps no data and enables the import button again.
            Assert.False(a.Get<bool>("DataImported"));
            Assert.True(a.Get<Button>("btnImport").Enabled);
        });
        // Readings of no segment of the file: nothing is kept, no day is drawn, and import is open again.
        App.Run(App.Tmc(1, 1), App.Readings(1, 3, (d, h, m, j) => j == 3 ? 60 : (double?)null), a =>
        {
            a.Click("btnImport");
            Assert.False(a.Get<bool>("DataImported"));
            Assert.True(a.Get<Button>("btnImport").Enabled);
        });
    }

    [Fact]
    public void Signalized_arterial_smooths_speeds_when_segments_have_unequal_readings()
    {
        // Segment 1 has no readings in hour 5, so the two segments have unequal counts.
        App.Run(App.Tmc(1, 1), App.Readings(1, 2, (d, h, m, j) => j == 1 && h == 5 ? (double?)null : 60), a =>
        {
            // The arterial box must be ticked before import for the smoothing to apply.
            a.Tick("chkArterial", true);
            a.Click("btnImport");
            Assert.True(a.Get<bool>("DataImported"));
            // Five readings of 60 averaged, plus the first low-pass coefficient / 5.
            Assert.Equal(60.00705, App.Get<double>(a.Get<System.Collections.IList>("INRIX")[1], "speed"), 5);
        });
    }

    [Fact]
    public void Centiles_pick_among_the_days_only()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            a.Set("cmbMOE", "Duration");
            a.Set("cmbPeriod", "Annual");
            foreach (string p in new[] { "75th", "50th", "25th", "0th" })
            {
                a.Set("cmbPercentile", p);
                // Whatever the percentile, the picked day is one of the data's two days.
                Assert.Contains(a.Text("cmbDate"), new[] { "2015-01-05", "2015-01-06" });
            }
            a.Set("cmbPercentile", "75th");
            Assert.Equal("120 minutes", a.Text("lblDurationResult"));
        });
    }

    [Fact]
    public void Ranking_orders_the_days_by_the_chosen_measure()
    {
        // First day: the 1.5-mile segment slow for 4 hours; second day: all 3 miles slow for 30 minutes.
        App.Run(App.Tmc(1, .5, 1.5), App.Readings(2, 3, (d, h, m, j) => d == 0 && j == 3 && h >= 6 && h < 10 || d == 1 && h == 17 && m < 30 ? 20 : 60), a =>
        {
            a.Click("btnImport");
            a.Set("cmbPercentile", "100th");
            a.Set("cmbPeriod", "Annual");
            // Each row gives the measure, the day picked and its duration and extent. Day 05 has 4
            // h × 60 = 240 minutes over 1.5 miles. Day 06 has 2 readings × 15 = 30 minutes over
            // 3.0 miles, so Extent alone picks day 06.
            foreach (string[] x in new[] { new[] { "Duration", "05", "240", "1.5" }, new[] { "Extent", "06", "30", "3.0" }, new[] { "Intensity", "05", "240", "1.5" }, new[] { "Veh Delay", "05", "240", "1.5" } })
            {
                a.Set("cmbMOE", x[0]);
                Assert.Equal(new[] { "2015-01-" + x[1], x[2] + " minutes", x[3] + " miles" }, new[] { "cmbDate", "lblDurationResult", "lblExtentResult" }.Select(a.Text));
            }
        });
    }

    [Fact]
    public void The_box_opens_the_detail_view_after_the_variability_chart_with_labels_off()
    {
        App.Jam(a =>
        {
            a.Click("btnImport");
            a.Tick("chkLabels", false);
            a.Set("cmbPeriod", "Annual");
            // Showing Variability first and then returning to Duration is the order the test name
            // describes.
            a.Set("cmbMOE", "Variability");
            a.Set("cmbMOE", "Duration");
            // The event args carry 0,0, so the click point inside the box is given through
            // Cursor.Position.
            Cursor.Position = new System.Drawing.Point(a.F.Left + 700, a.F.Top + 200);
            a.Call("Form1_MouseClick", a.F, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            // Exactly one Form2 must be open after the click.
            Assert.Single(Application.OpenForms.OfType<Form2>());
        });
    }
}
