/*
 * Renders the congestion box as a grid of segment columns and time-slice rows, painted on two
 * surfaces. g1 is a 288-pixel square whose bottom-left corner is at x 580, y 338, and g2 is a
 * 750-pixel square. DrawCongestionBox walks the INRIX rows of the selected date and colors each
 * cell by how far its speed falls below a threshold. In Bottleneck mode a cell is red below a
 * cutoff; otherwise it is red below 30% and yellow below 50% of the free-flow speed. Red cells are
 * recorded in the shared Duration and Extent lists, from which Daily mode derives duration,
 * extent, intensity, speed drop, delay and missing-data figures and draws hotspot outlines. Other
 * periods build or reuse the shared Annual list of per-day measures, sort it, pick a day by
 * percentile and put that date into cmbDate, and with Variability selected they replace the box
 * with a per-day delay chart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GMap.NET.CacheProviders;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using GMap.NET.WindowsForms;
using GMap.NET;
using System.Linq;
using Microsoft.VisualBasic;

namespace RENDATOR
{
    public partial class Form1 : Form
    {
		// Draws congestion box - During daily mode this draws a single day, while the other modes draws the entire box
		// Additionally sets upper and lower times to scale congestion box
        private void DrawCongestionBox()
        {
            // timestamp holds the reading's clock time as an HHMM integer, which timesliceindex
            // turns into a 0-based slice. The max* and extent* values collect the Daily-mode
            // hotspot results; they start at 0 so that a day with nothing congested leaves the
            // hotspot tests below false.
            int timestamp = 0;
            int endindex = 0;
            int maxdursegment = 0;
            int maxextslice = 0;
            int maxduration = 0;
            int maxdurend = 0;
            int dayselectionnumber = 0;
            int waveletfile = 0;
            int bnvolume = 0;
            double maxextent = 0;
            double extentend = 0;
            double totaldensity = 0;
            double FFS = 0;
            double cutoff = 0;
            double totalelements = 0;
            double totalreadings = 0;
            double speeddiffsum = 0;
            double totaldelay = 0;
            double totalarea = 0;

            Pen blackpen = new Pen(Color.Black, 1);
            Pen redpen = new Pen(Color.Red, 1);
            Pen bluepen = new Pen(Color.Blue, 1);
            Pen yellowpen = new Pen(Color.Yellow, 1);
            Brush bluebrush = new SolidBrush(Color.Blue);
            Brush blackbrush = new SolidBrush(Color.Black);
            Brush whitebrush = new SolidBrush(Color.White);
            Brush redbrush = new SolidBrush(Color.Red);
            Brush yellowbrush = new SolidBrush(Color.Yellow);
            Brush backbrush = new SolidBrush(BackColor);

            // Both surfaces are wiped with the form's background first, so each call repaints the
            // whole box rather than layering over the previous drawing.
            g1.Clear(BackColor);
            g2.Clear(BackColor);

            // This might not work because i made numberofhours() ignore zeroes
            int totaltimestamps = NumberOfHours() * 60 / timeresolution;
            // Each time slice is one row of the 288-pixel-high box. Example: 24 hours at 15-minute
            // resolution gives 96 slices and 3-pixel rows; at 5 minutes it gives 288 slices and
            // 1-pixel rows, which is why the hotspot code switches to 3-pixel markers when yscale
            // falls under 3.
            float yscale = 288f / totaltimestamps;
            // RelevantTMC is read from index 1, so Count - 1 is the number of segments; with 11
            // entries each of the 10 columns is 28.8 pixels wide. In proportional mode this width
            // is replaced for each reading by the segment's share of corridorlength.
            float sectionscale = 288f / (RelevantTMC.Count - 1);
            float xpos2 = 0;

            // initial data about how many rows and columns to draw
            DrawInitialBox();

            // creates a matrix of every time interval that exists in the database as an array
            InitializeTimeSlices();


            // this defaults the ending date to be the length of the data if there is not a selection
            endindex = cmbDate.SelectedIndex < cmbDate.Items.Count - 1 ? timeindices[cmbDate.SelectedIndex + 1] - 1 : INRIX.Count - 1;

            // clears duration and extent objects from memory
            Duration.Clear();
            // Fresh DurationData and ExtentData objects replace the old ones, so the run counters
            // used by the Daily metric loops are not carried over from the last draw.
            Extent.Clear();

            // The entry at index 0 is a placeholder so that Duration[j] lines up with
            // RelevantTMC[j], whose segments start at 1.
            Duration.Add(new DurationData());

            // updates the speed threshold labels and controls
            if (chkFromFile.Checked)
            {
                // Reading speeds from the file makes each reading's reference_speed the free-flow
                // speed, so the FFS control is locked. The cutoff slider then reads as a
                // percentage offset by 10, e.g. a value of 60 shows 70 %, matching the cutoff
                // formula in the main loop; it is editable only in Bottleneck mode.
                lblFFS.Text = "N/A";
                trackBarFFS.Enabled = false;
                updownFFS.Enabled = false;
                if (!chkVELNONIX.Checked)
                {
                    lblCUTOFF.Text = (trackBarCutOff.Value + 10) + " %";
                    trackBarCutOff.Enabled = (cmbMode.Text == "Bottleneck");
                    updownCutOff.Enabled = (cmbMode.Text == "Bottleneck");
                }
                else
                {
                    // With chkVELNONIX the cutoff comes from VTTISpeed instead of the slider, so
                    // the slider shows N/A and is locked.
                    lblCUTOFF.Text = "N/A";
                    trackBarCutOff.Enabled = false;
                    updownCutOff.Enabled = false;
                }
            }
            else
            {
                // With manual speeds both sliders are plain mph values. Without chkVELNONIX only
                // the one the current mode reads is enabled: the cutoff in Bottleneck mode, FFS
                // otherwise.
                lblFFS.Text = trackBarFFS.Value + " mph";
                lblCUTOFF.Text = trackBarCutOff.Value + " mph";
                if (!chkVELNONIX.Checked)
                {
                    trackBarFFS.Enabled = (cmbMode.Text != "Bottleneck");
                    updownFFS.Enabled = (cmbMode.Text != "Bottleneck");
                    trackBarCutOff.Enabled = (cmbMode.Text == "Bottleneck");
                    updownCutOff.Enabled = (cmbMode.Text == "Bottleneck");
                }
                else
                {
                    // With chkVELNONIX and manual speeds, FFS stays editable and the cutoff is
                    // locked whatever the mode.
                    trackBarFFS.Enabled = true;
                    updownFFS.Enabled = true;
                    trackBarCutOff.Enabled = false;
                    updownCutOff.Enabled = false;
                }
            }


            // one duration entry per segment, each holding every time interval
            for (int i = 1; i <= RelevantTMC.Count - 1; i++)
            {
                Duration.Add(new DurationData());
                // Each list gets an unused entry at 0 followed by one entry per slice, so the
                // 0-based slice s from timesliceindex is stored at s + 1. Example: 96 slices give
                // lists of 97 entries.
                Duration[i].timeintervals.Add(false);
                Duration[i].speeddrop.Add(0);
                Duration[i].vehdelay.Add(0);
                for (int X = 1; X <= totaltimestamps; X++)
                {
                    Duration[i].timeintervals.Add(false);
                    Duration[i].speeddrop.Add(0);
                    Duration[i].vehdelay.Add(0);
                }
            }

            // one extent entry per time interval, each holding every segment
            for (int A = 1; A <= totaltimestamps; A++)
            {
                // Extent is indexed the other way: by the 0-based slice directly, with no
                // placeholder. Each slice's list has a placeholder at 0 followed by one flag per
                // segment at 1 to Count - 1.
                Extent.Add(new ExtentData());
                Extent[A - 1].timeintervals.Add(false);
                for (int B = 1; B <= RelevantTMC.Count - 1; B++)
                {
                    Extent[A - 1].timeintervals.Add(false);
                }
            }

            // used to calculate missing data
            totalelements = totaltimestamps * (RelevantTMC.Count - 1);

            // distance labels along the congestion box, in miles in proportional mode and in segments otherwise
            if (chkLabels.Checked)
            {
                if (chkProportional.Checked)
                {
                    lblX1.Text = "0.0";
                    // Proportional labels show miles at 0, half and the full corridor length, e.g.
                    // 0.0, 6.2 and 12.4 for a 12.4-mile corridor.
                    lblX3.Text = (corridorlength * 0.5).ToString("0.0");
                    lblX5.Text = corridorlength.ToString("0.0");
                }
                else
                {
                    lblX1.Text = "0";
                    lblX3.Text = ((RelevantTMC.Count - 1) * 0.5).ToString("0");
                    lblX5.Text = (RelevantTMC.Count - 1).ToString("0");
                }
                lblX1.Visible = true;
                lblX3.Visible = true;
                lblX5.Visible = true;
                lblY1.Visible = true;
                lblY3.Visible = true;
                lblY5.Visible = true;
            }
            else
            {
                lblX1.Visible = false;
                lblX3.Visible = false;
                lblX5.Visible = false;
                lblY1.Visible = false;
                lblY3.Visible = false;
                lblY5.Visible = false;
            }


            // this intializes the CSV matrix print file
            if (MatrixPrint)
            {
                // FreeFile returns an unused file number. OpenMode.Output replaces any earlier
                // wavelet.csv content, and the file stays open until FileClose after the main
                // loop.
                waveletfile = FileSystem.FreeFile();
                FileSystem.FileOpen(waveletfile, applicationpath + "\\wavelet.csv", OpenMode.Output, OpenAccess.Default, OpenShare.Default, -1);
            }

            // sets the time of day labels
            if (chkLabels.Checked)
            {
                // The comparisons below read lowestlabelvalue and highestlabelvalue as whole hours
                // after these two calls.
                SetLowestLabel();
                SetHighestLabel();
                if (highestlabelvalue <= lowestlabelvalue)
                {
                    lblY1.Text = ("00:00");
                    lblY3.Text = ("00:00");
                    lblY5.Text = ("00:00");
                }
                else
                {
                    if (((highestlabelvalue - lowestlabelvalue) % 2) != 0)
                    {  // if it is an odd number then use time half way
                        // Example: hours 6 to 9 give an odd span of 3, so the middle label is 6 +
                        // floor(1.5) = 7 with ":30", i.e. "07:30"; hours 6 to 10 give "08:00".
                        // Only lblY3 is set on this path; lblY1 and lblY5 change here only in the
                        // equal-or-inverted case.
                        lblY3.Text = (lowestlabelvalue + Math.Floor((highestlabelvalue - lowestlabelvalue) * 0.5)).ToString("00") + ":30";
                    }
                    else
                    {
                        lblY3.Text = (lowestlabelvalue + Math.Floor((highestlabelvalue - lowestlabelvalue) * 0.5)).ToString("00") + ":00";
                    }
                }
            }

            // Walks each INRIX row of the selected date, from its first row in timeindices through
            // endindex. Rows that CheckTime rejects are skipped and never counted as readings.
            for (int i = timeindices[cmbDate.SelectedIndex]; i <= endindex; i++)
            {

                if (CheckTime(i))
                {
                    // Characters 11–12 and 14–15 of measurement_tstamp are read as hour and minute
                    // and joined, so a stamp with time 08:15 becomes the integer 815. Every later
                    // timesliceindex(timestamp) call converts this value to the row position.
                    timestamp = Convert.ToInt32(INRIX[i].measurement_tstamp.Substring(11, 2) + INRIX[i].measurement_tstamp.Substring(14, 2));

                    // prints a carriage return into the file after every timestamp
                    if (MatrixPrint)
                    {
                        // PrintLine with an empty string ends the current CSV line, so the speed
                        // printed for this row in Bottleneck mode lands on a line of its own.
                        FileSystem.PrintLine(waveletfile, "");
                    }
                    // Linear search for the reading's segment. The break at the end of the matched
                    // branch stops at the first segment whose id matches, and a reading matching
                    // no segment is neither drawn nor counted.
                    for (int j = 1; j <= RelevantTMC.Count - 1; j++)
                    {

                        // i believe this is what sets the longer segments to be drawn ie. wider
                        if (INRIX[i].tmc_code == RelevantTMC[j].id)
                        {
                            totalreadings = totalreadings + 1;
                            // xpos2 is the segment's left edge in the 288-pixel box. Example:
                            // clength 3 in a 12-mile corridor gives 72 pixels, and a 1.5-mile
                            // segment then spans 36 pixels in proportional mode.
                            xpos2 = (float)(RelevantTMC[j].clength / corridorlength * 288);

                            if (chkProportional.Checked)
                                sectionscale = (float)(RelevantTMC[j].length / corridorlength * 288);

                            if (chkFromFile.Checked)
                            {
                                // Reading speeds from the file makes the free-flow speed follow
                                // each reading's own reference_speed.
                                FFS = INRIX[i].reference_speed;

                                // Is using a cutoff defined as a percentage of the reference speed.  This is necessary
                                // where the measured speeds are much lower than the reference speeds recorded in the INRIX database
                                if (chkVELNONIX.Checked)
                                {
                                    // VTTISpeed derives the cutoff from the reference speed alone;
                                    // the cutoff slider is not read on this path.
                                    cutoff = VTTISpeed(INRIX[i].reference_speed);
                                }
                                else
                                {
                                    // Example: slider 60 and reference speed 65 mph give (60 + 10)
                                    // / 100 × 65 = 45.5 mph. The 100d keeps the division in
                                    // floating point; integer division would turn every fraction
                                    // below 1 into 0.
                                    cutoff = ((trackBarCutOff.Value + 10) / 100d) * INRIX[i].reference_speed;
                                }

                            }
                            else
                            {
                                // With manual speeds, both thresholds come straight from the
                                // sliders in mph and are the same for every reading.
                                FFS = trackBarFFS.Value;
                                cutoff = trackBarCutOff.Value;
                            }

                            if (ZenteRexImport == true)
                            {
                                // The imported speed overwrites INRIX[i].speed in place, so every
                                // later draw reads the replaced value. ZenteRex holds one row per
                                // date per time slice after a leading entry: row = 1 + slice +
                                // date index × totaltimestamps. newspeeds is indexed from 0 by
                                // segment, hence j - 1.
                                INRIX[i].speed = ZenteRex[1 + timesliceindex(timestamp) + cmbDate.SelectedIndex * totaltimestamps].newspeeds[j - 1];
                            }

                            if (waveimport == true)
                            {
                                // While waveimport is set, each segment's first-slice speed
                                // becomes its Wavelet maxspeed. This branch is taken instead of
                                // the chkWavelet cutoff, so that cutoff is not applied during an
                                // import.
                                if (timesliceindex(timestamp) == 0)
                                {
                                    Wavelet[j].maxspeed = INRIX[i].speed;
                                }
                            }
                            else if (chkWavelet.Checked && chkWavelet.Enabled)
                            {
                                if (Wavelet[j].maxspeed > 0) // if this is zero, it means that the segment has never experienced 150+ minutes of the DI.  This is done at an overall max speed level, not the ffs.
                                {
                                    // The wavelet option replaces the cutoff with 75% of the
                                    // segment's Wavelet maxspeed, e.g. 60 mph gives 45 mph. This
                                    // overrides both the slider and the file-based cutoff.
                                    cutoff = 0.75f * Wavelet[j].maxspeed;
                                }
                                else
                                {
                                    // No non-negative speed is below -1, so such a segment is
                                    // never marked in Bottleneck mode. The standard mode reads
                                    // only FFS and is not affected.
                                    cutoff = -1;
                                }
                            }

                            if (cmbMode.Text == "Bottleneck")
                            {

                                if (MatrixPrint)
                                {
                                    // Only Bottleneck mode writes to the CSV: one speed per
                                    // matched reading, with one decimal and a trailing comma.
                                    FileSystem.Print(waveletfile, INRIX[i].speed.ToString("0.0") + ", ");
                                }

                                // this if statement defines the local boundaries for the jam; ie when a cell should be colored as congested
                                if (chkTypical.Checked && TypicalT.Count() > 1 && cmbPeriod.Text == "Annual")
                                {
                                    // With annual typical data loaded, the cell's color comes from
                                    // this segment's TypicalT scores for the slice (stored at
                                    // slice + 1) rather than from the measured speed: red when
                                    // redscore beats bluescore. Speed drop and delay still compare
                                    // the measured speed with the cutoff. Other cells keep the
                                    // background.
                                    if (TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].redscore > TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].bluescore)
                                    {
                                        if (!chkProportional.Checked)
                                        {
                                            // Rows are drawn upward from the box bottom at y 338:
                                            // slice s spans 338 - yscale × (s + 1) to 338 - yscale
                                            // × s, so slice 0 is the bottom row. Example: with
                                            // 3-pixel rows, slice 4 spans y 323 to 326. Column j
                                            // starts at 580 + (j - 1) × sectionscale, and g2
                                            // repeats the same geometry scaled by 750/288.
                                            g1.FillRectangle(redbrush, (j - 1) * sectionscale + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                            g2.FillRectangle(redbrush, (j - 1) * sectionscale / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750f, yscale / 288f * 750f);
                                        }
                                        if (chkProportional.Checked)
                                        {
                                            g1.FillRectangle(redbrush, xpos2 + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                            g2.FillRectangle(redbrush, xpos2 / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750, yscale / 288f * 750);
                                        }


                                        // A congested cell is recorded both ways: by segment in
                                        // Duration at slice + 1, and by slice in Extent at segment
                                        // j. The Daily run scans read both afterwards.
                                        Duration[j].timeintervals[timesliceindex(timestamp) + 1] = true;
                                        Extent[timesliceindex(timestamp)].timeintervals[j] = true;
                                        // speeddrop is the fraction below the cutoff and vehdelay
                                        // the extra travel time per vehicle in hours. Example:
                                        // cutoff 45, speed 30 and length 1 give speeddrop 15/45 ≈
                                        // 0.33 and vehdelay 1/30 - 1/45 ≈ 0.011.
                                        Duration[j].speeddrop[timesliceindex(timestamp) + 1] = (cutoff - INRIX[i].speed) / cutoff;
                                        Duration[j].vehdelay[timesliceindex(timestamp) + 1] = RelevantTMC[j].length / INRIX[i].speed - RelevantTMC[j].length / cutoff;
                                    }
                                    // This break ends the segment search for the reading once its
                                    // typical color is handled.
                                    break;
                                }
                                else if (INRIX[i].speed < cutoff)
                                {
                                    // Without typical data, a cell is congested when the measured
                                    // speed is below the cutoff. It is drawn and recorded the same
                                    // way as in the typical branch above.
                                    if (!chkProportional.Checked)
                                    {
                                        g1.FillRectangle(redbrush, (j - 1) * sectionscale + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                        g2.FillRectangle(redbrush, (j - 1) * sectionscale / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750f, yscale / 288f * 750f);
                                    }

                                    if (chkProportional.Checked)
                                    {
                                        g1.FillRectangle(redbrush, xpos2 + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                        g2.FillRectangle(redbrush, xpos2 / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750, yscale / 288f * 750);
                                    }

                                    Duration[j].timeintervals[timesliceindex(timestamp) + 1] = true;
                                    Extent[timesliceindex(timestamp)].timeintervals[j] = true;
                                    Duration[j].speeddrop[timesliceindex(timestamp) + 1] = (cutoff - INRIX[i].speed) / cutoff;
                                    Duration[j].vehdelay[timesliceindex(timestamp) + 1] = RelevantTMC[j].length / INRIX[i].speed - RelevantTMC[j].length / cutoff;
                                }
                                if (!MatrixPrint)
                                {
                                    break;
                                }

                            }
                            else
                            { // Standard Definition Algorithm

                                // checks that typical data has been imported, otherwise just go to normal box
                                if (chkTypical.Checked && TypicalT.Count() > 1 && cmbPeriod.Text == "Annual")
                                {
                                    // With typical data, the standard mode weighs three scores. A
                                    // cell is red when redscore beats both bluescore and
                                    // yellowscore, and yellow when yellowscore beats bluescore.
                                    // Only red cells are recorded, with speed drop and delay
                                    // measured against 30% of FFS.
                                    if (TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].redscore > TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].bluescore && TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].redscore > TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].yellowscore)
                                    {
                                        if (!chkProportional.Checked)
                                        {
                                            g1.FillRectangle(redbrush, (j - 1) * sectionscale + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                            g2.FillRectangle(redbrush, (j - 1) * sectionscale / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750f, yscale / 288f * 750f);
                                        }

                                        if (chkProportional.Checked)
                                        {
                                            g1.FillRectangle(redbrush, xpos2 + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                            g2.FillRectangle(redbrush, xpos2 / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750, yscale / 288f * 750);
                                        }
                                        Duration[j].timeintervals[timesliceindex(timestamp) + 1] = true;
                                        Extent[timesliceindex(timestamp)].timeintervals[j] = true;
                                        // Example: FFS 60 gives an 18 mph threshold; a speed of 12
                                        // gives speeddrop (18 - 12)/18 ≈ 0.33 and, over 1 mile,
                                        // vehdelay 1/12 - 1/18 ≈ 0.028 hours.
                                        Duration[j].speeddrop[timesliceindex(timestamp) + 1] = (.3 * FFS - INRIX[i].speed) / (.3 * FFS);
                                        Duration[j].vehdelay[timesliceindex(timestamp) + 1] = RelevantTMC[j].length / INRIX[i].speed - RelevantTMC[j].length / (.3 * FFS);
                                    }
                                    else if (TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].yellowscore > TypicalT[j].TypicalDI[timesliceindex(timestamp) + 1].bluescore)
                                    {
                                        if (!chkProportional.Checked)
                                        {
                                            g1.FillRectangle(yellowbrush, (j - 1) * sectionscale + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                            g2.FillRectangle(yellowbrush, (j - 1) * sectionscale / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750f, yscale / 288f * 750f);
                                        }
                                        if (chkProportional.Checked)
                                        {
                                            g1.FillRectangle(yellowbrush, xpos2 + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                            g2.FillRectangle(yellowbrush, xpos2 / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750, yscale / 288f * 750);
                                        }
                                    }
                                    break;
                                }
                                else if (INRIX[i].speed < 0.3 * FFS)
                                {
                                    // Speeds below 30% of FFS, e.g. under 18 mph at FFS 60, are
                                    // painted red and recorded.
                                    if (!chkProportional.Checked)
                                    {
                                        g1.FillRectangle(redbrush, (j - 1) * sectionscale + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                        g2.FillRectangle(redbrush, (j - 1) * sectionscale / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750f, yscale / 288f * 750f);
                                    }
                                    if (chkProportional.Checked)
                                    {
                                        g1.FillRectangle(redbrush, xpos2 + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                        g2.FillRectangle(redbrush, xpos2 / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750, yscale / 288f * 750);
                                    }

                                    Duration[j].timeintervals[timesliceindex(timestamp) + 1] = true;
                                    Extent[timesliceindex(timestamp)].timeintervals[j] = true;
                                    Duration[j].speeddrop[timesliceindex(timestamp) + 1] = (.3 * FFS - INRIX[i].speed) / (.3 * FFS);
                                    Duration[j].vehdelay[timesliceindex(timestamp) + 1] = RelevantTMC[j].length / INRIX[i].speed - RelevantTMC[j].length / (.3 * FFS);
                                }
                                else if ((INRIX[i].speed < 0.5 * FFS))
                                {
                                    // Speeds from 30% up to 50% of FFS, e.g. 18 to just under 30
                                    // mph at FFS 60, are painted yellow but not recorded. They add
                                    // nothing to duration, extent, intensity, speed drop or delay.
                                    if (!chkProportional.Checked)
                                    {
                                        g1.FillRectangle(yellowbrush, (j - 1) * sectionscale + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                        g2.FillRectangle(yellowbrush, (j - 1) * sectionscale / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750f, yscale / 288f * 750f);
                                    }
                                    if (chkProportional.Checked)
                                    {
                                        g1.FillRectangle(yellowbrush, xpos2 + 580, 338 - yscale - yscale * timesliceindex(timestamp), sectionscale, yscale);
                                        g2.FillRectangle(yellowbrush, xpos2 / 288f * 750, 750 - yscale / 288f * 750 - yscale / 288f * 750 * timesliceindex(timestamp), sectionscale / 288f * 750, yscale / 288f * 750);
                                    }
                                }
                            }
                            break;
                        }
                    }
                }

            }

            if (MatrixPrint)
            {
                // The CSV is closed once every row of the date has been visited, so its content
                // covers the whole selected date.
                FileSystem.FileClose(waveletfile);
            }

            // drawn gridlines if desired
            if (chkGrid.Checked)
            {
                // Draws one horizontal line per hour with integer spacing. 24 hours give exactly
                // 12 pixels, but 7 hours give 41, so the top line lands at y 51 rather than at the
                // box edge at 50.
                for (int i = 1; i <= NumberOfHours(); i++)
                {
                    g1.DrawLine(blackpen, 580, 338 - (288 / NumberOfHours()) * i, 866, 338 - (288 / NumberOfHours()) * i);
                    g2.DrawLine(blackpen, 0, 750 - (750 / NumberOfHours()) * i, 750, 750 - (750 / NumberOfHours()) * i);
                }
            }

            // deals with computing the performance measures if this is daily mode
            if (cmbPeriod.Text == "Daily")
            {
                // Daily mode clears the previous results first. lblSpeedDropResult and
                // lblVehDelayResult are rewritten only when NumberOfHours is positive.
                lblIntensityResult.Text = "";
                lblExtentResult.Text = "";
                lblDurationResult.Text = "";
                lblVariabilityResult.Text = "";
                if (totalelements > 0)
                {
                    // Example: 960 cells with 912 matched readings give (1 - 912/960) × 100 =
                    // 5.0%. Without any cells the label and its caption are hidden instead.
                    lblMissingDataResult.Text = ((1 - (totalreadings / totalelements)) * 100).ToString("0.0") + "%";
                    lblMissingDataResult.Visible = true;
                    lblMissingData.Visible = true;
                }
                else
                {
                    lblMissingDataResult.Visible = false;
                    lblMissingData.Visible = false;
                }
                // These are the same controls that the multi-day branch below disables.
                groupBoxUniversal.Enabled = true;
                cmbDate.Enabled = true;
                chkProportional.Enabled = true;
                txtBNVolume.Enabled = true;
                txtMaxDelay.Enabled = true;

                // the next four for loops calculate the congestion metrics
                totalarea = 0;
                for (int i = 1; i <= RelevantTMC.Count - 1; i++)
                {
                    for (int j = 1; j <= totaltimestamps; j++)
                    {
                        // Scans each segment's slices in time order, tracking the current run of
                        // congested slices. Example: flags F T T F T T T give runs of 2 and 3, so
                        // maxDuration becomes 3 and endDuration 7, the 1-based slice where that
                        // run ends.
                        if (Duration[i].timeintervals[j])
                        {
                            Duration[i].curDuration += 1;

                            if (!chkProportional.Checked)
                                totaldensity += 1;

                            if (chkProportional.Checked)
                                totaldensity += RelevantTMC[i].length;

                            // Without proportional mode each cell weighs 1. With it, each cell
                            // weighs its segment length in miles, making intensity and speed drop
                            // length-weighted.
                            if (!chkProportional.Checked)
                                speeddiffsum += Duration[i].speeddrop[j] * 1;

                            if (chkProportional.Checked)
                                speeddiffsum += Duration[i].speeddrop[j] * RelevantTMC[i].length;

                            // totalarea is always length-weighted. It is the proportional
                            // speed-drop denominator, so that figure averages over congested cells
                            // only.
                            totalarea += RelevantTMC[i].length;

                            // Each recorded delay is scaled by the slice length in hours;
                            // 15-minute slices multiply by 0.25.
                            totaldelay += Duration[i].vehdelay[j] * (timeresolution / 60f);
                            // code for duration
                            if (Duration[i].maxDuration < Duration[i].curDuration)
                            {
                                // The strict comparison keeps the first of equally long runs.
                                // endDuration advances while the run grows, so it ends at the
                                // run's last slice.
                                Duration[i].maxDuration = Duration[i].curDuration;
                                Duration[i].endDuration = j;
                            }
                        }
                        else
                        {
                            Duration[i].curDuration = 0;
                        }
                    }

                }

                // A strict comparison keeps the first segment on ties. maxdursegment stays 0 when
                // nothing is congested, which turns off the hotspot below.
                for (int i = 1; i <= RelevantTMC.Count - 1; i++)
                {
                    if (maxduration < Duration[i].maxDuration)
                    {
                        maxduration = Duration[i].maxDuration;
                        maxdurend = Duration[i].endDuration;
                        maxdursegment = i;
                    }
                }
                // Example: a longest run of 6 slices at 15-minute resolution reads "90 minutes".
                lblDurationResult.Text = (maxduration * timeresolution).ToString() + " minutes";
                for (int j = 1; j <= totaltimestamps; j++)
                {
                    for (int i = 1; i <= RelevantTMC.Count - 1; i++)
                    {
                        // For each slice, walks segments in corridor order, tracking the current
                        // run of adjacent congested segments. curExtent counts segments, or sums
                        // miles in proportional mode. endExtent marks the far end of the widest
                        // run: its last segment number, or clength + length in miles. Example:
                        // segments 3 to 5 congested give maxExtent 3 and endExtent 5, so the run
                        // starts after segment 2.
                        if (Extent[j - 1].timeintervals[i])
                        {
                            if (!chkProportional.Checked)
                                Extent[j - 1].curExtent += 1;

                            if (chkProportional.Checked)
                                Extent[j - 1].curExtent += RelevantTMC[i].length;

                            // code for extent
                            if (Extent[j - 1].maxExtent < Extent[j - 1].curExtent)
                            {
                                Extent[j - 1].maxExtent = Extent[j - 1].curExtent;
                                if (!chkProportional.Checked)
                                    Extent[j - 1].endExtent = i;

                                if (chkProportional.Checked)
                                    Extent[j - 1].endExtent = RelevantTMC[i].clength + RelevantTMC[i].length;
                            }
                        }
                        else
                        {
                            Extent[j - 1].curExtent = 0;
                        }
                    }
                }
                // maxextslice is the 1-based slice of the widest run, with the earliest slice kept
                // on ties; 0 means none.
                for (int j = 1; j <= totaltimestamps; j++)
                {
                    if (maxextent < Extent[j - 1].maxExtent)
                    {
                        maxextent = Extent[j - 1].maxExtent;
                        extentend = Extent[j - 1].endExtent;
                        maxextslice = j;
                    }
                }
                // The unit follows the mode: miles with one decimal when proportional, a whole
                // segment count otherwise.
                lblExtentResult.Text = chkProportional.Checked ? maxextent.ToString("0.0") + " miles" : maxextent.ToString("0") + " segments";

                // code used to highlight critical segments
                if ((NumberOfHours() > 0) & chkHotspots.Checked & (maxextslice > 0))
                {
                    if (yscale < 3)
                    {
                        if (!chkProportional.Checked)
                        {
                            g1.FillRectangle(whitebrush, 580 + 288 * (((float)extentend - (float)maxextent) / (RelevantTMC.Count - 1)), 338 - yscale * maxextslice, 288 * ((float)maxextent / (RelevantTMC.Count - 1)), 3);
                            g2.FillRectangle(whitebrush, 750 * (((float)extentend - (float)maxextent) / (RelevantTMC.Count - 1)), 750 - yscale / 288f * 750 * maxextslice, 750 * ((float)maxextent / (RelevantTMC.Count - 1)), 3);
                        }
                        if (chkProportional.Checked)
                        {
                            g1.FillRectangle(whitebrush, 580 + 288 * (((float)extentend - (float)maxextent) / (float)corridorlength), 338 - yscale * maxextslice, 288 * ((float)maxextent / (float)corridorlength), 3);
                            g2.FillRectangle(whitebrush, 750 * (((float)extentend - (float)maxextent) / (float)corridorlength), 750 - yscale / 288f * 750 * maxextslice, 750 * ((float)maxextent / (float)corridorlength), 3);
                        }

                    }
                    else
                    {
                        if (!chkProportional.Checked)
                        {
                            g1.FillRectangle(blackbrush, 580 + 288 * (((float)extentend - (float)maxextent) / (RelevantTMC.Count - 1)), 338 - yscale * maxextslice, 288 * ((float)maxextent / (RelevantTMC.Count - 1)), yscale);
                            g2.FillRectangle(blackbrush, 750 * (((float)extentend - (float)maxextent) / (RelevantTMC.Count - 1)), 750 - yscale / 288f * 750 * maxextslice, 750 * ((float)maxextent / (RelevantTMC.Count - 1)), yscale / 288f * 750);
                        }
                        if (chkProportional.Checked)
                        {
                            g1.FillRectangle(blackbrush, 580 + 288 * (((float)extentend - (float)maxextent) / (float)corridorlength), 338 - yscale * maxextslice, 288 * ((float)maxextent / (float)corridorlength), yscale);
                            g2.FillRectangle(blackbrush, 750 * (((float)extentend - (float)maxextent) / (float)corridorlength), 750 - yscale / 288f * 750 * maxextslice, 750 * ((float)maxextent / (float)corridorlength), yscale / 288f * 750);
                        }
                    }
                }

                // highlights the segment with the longest duration
                if ((NumberOfHours() > 0) & chkHotspots.Checked & (maxdursegment > 0))
                {
                    // The duration hotspot is a column over the longest-running segment, reaching
                    // from the top of slice maxdurend down maxduration rows. Example: 96 slices
                    // and a 6-slice run ending at slice 40 give top 338 - 288 × 40/96 = 218 and
                    // height 18. The column width 288/(Count - 1) uses integer division, so beyond
                    // 96 segments it drops under 3 and a 3-pixel white strip is drawn.
                    if (!chkProportional.Checked)
                    {
                        if ((288 / (RelevantTMC.Count - 1)) < 3)
                        {
                            g1.FillRectangle(whitebrush, (580 + 288 * (((float)maxdursegment - 1) / (RelevantTMC.Count - 1))), (338 - 288 * ((float)maxdurend / totaltimestamps)), 3, (288 * ((float)maxduration / totaltimestamps)));
                            g2.FillRectangle(whitebrush, (750f * (((float)maxdursegment - 1) / (RelevantTMC.Count - 1))), (750 - 750 * ((float)maxdurend / totaltimestamps)), 3, (750 * ((float)maxduration / totaltimestamps)));
                        }
                        else
                        {
                            g1.FillRectangle(blackbrush, (580 + 288 * (((float)maxdursegment - 1) / (RelevantTMC.Count - 1))), (338 - 288 * ((float)maxdurend / totaltimestamps)), (288 / (RelevantTMC.Count - 1)), (288 * ((float)maxduration / totaltimestamps)));
                            g2.FillRectangle(blackbrush, (750f * (((float)maxdursegment - 1) / (RelevantTMC.Count - 1))), (750 - 750 * ((float)maxdurend / totaltimestamps)), (750 / (RelevantTMC.Count - 1)), (750 * ((float)maxduration / totaltimestamps)));
                        }
                    }
                    else
                    {
                        // In proportional mode the column starts at the segment's clength share
                        // and is as wide as its length share. A segment narrower than 3 pixels
                        // gets a 3-pixel white strip instead.
                        if (288 * ((float)RelevantTMC[maxdursegment].length / (float)corridorlength) < 3)
                        {
                            g1.FillRectangle(whitebrush, (580 + (float)((288) * ((float)RelevantTMC[maxdursegment].clength / (float)corridorlength))), (338 - 288 * ((float)maxdurend / totaltimestamps)), 3, 288 * ((float)maxduration / totaltimestamps));
                            g2.FillRectangle(whitebrush, (float)(750f * ((float)RelevantTMC[maxdursegment].clength / (float)corridorlength)), (750 - 750 * ((float)maxdurend / totaltimestamps)), 3, 750 * ((float)maxduration / totaltimestamps));
                        }
                        else
                        {
                            g1.FillRectangle(blackbrush, (580 + (float)((288) * ((float)RelevantTMC[maxdursegment].clength / (float)corridorlength))), (338 - 288 * ((float)maxdurend / totaltimestamps)), 288 * ((float)RelevantTMC[maxdursegment].length / (float)corridorlength), 288 * ((float)maxduration / totaltimestamps));
                            g2.FillRectangle(blackbrush, (float)(750f * ((float)RelevantTMC[maxdursegment].clength / (float)corridorlength)), (750 - 750 * ((float)maxdurend / totaltimestamps)), 750 * ((float)RelevantTMC[maxdursegment].length / (float)corridorlength), 750 * ((float)maxduration / totaltimestamps));
                        }
                    }
                }
                // Variability compares days with each other, so a single day shows N/A.
                lblVariabilityResult.Text = "N/A";

                // uses the data we have to calculate other congestion metrics
                if (NumberOfHours() > 0)
                {
                    if (!chkProportional.Checked)
                    {
                        // Intensity is the congested share of all cells: 48 red cells out of 960
                        // (10 × 96) give 5.0%. In proportional mode it is congested mile-slices
                        // over corridorlength × slices.
                        lblIntensityResult.Text = ((float)((100 * totaldensity) / (totaltimestamps * (RelevantTMC.Count - 1)))).ToString("0.0") + "%";
                    }

                    if (chkProportional.Checked)
                    {
                        lblIntensityResult.Text = ((float)((100 * totaldensity) / (totaltimestamps * corridorlength))).ToString("0.0") + "%";
                    }

                    if (!chkProportional.Checked)
                    {
                        // Without proportional mode, speed drop averages over all cells, congested
                        // or not. In proportional mode it divides by totalarea, which covers
                        // congested miles only, and shows 0.0% when nothing is congested.
                        lblSpeedDropResult.Text = ((float)((100 * speeddiffsum) / (totaltimestamps * (RelevantTMC.Count - 1)))).ToString("0.0") + "%";
                    }

                    if (totalarea > 0)
                    {
                        if (chkProportional.Checked)
                        {
                            lblSpeedDropResult.Text = ((float)((100 * speeddiffsum) / (totalarea))).ToString("0.0") + "%";
                        }
                    }
                    else
                    {
                        if (chkProportional.Checked)
                        {
                            lblSpeedDropResult.Text = "0.0%";
                        }
                    }

                    // Vehicle delay is totaldelay times the value in txtBNVolume; e.g. 2.5 and
                    // 1800 give 4500 veh-hrs. An empty box shows N/A.
                    if (txtBNVolume.Text.Length > 0)
                    {
                        bnvolume = Convert.ToInt32(txtBNVolume.Text);
                        lblVehDelayResult.Text = ((float)((totaldelay * bnvolume))).ToString("0") + " veh-hrs";
                    }
                    else
                    {
                        lblVehDelayResult.Text = "N/A";
                    }
                }

            }
            else if (RedrawBoxOnly == false)
            {
                // these variables store the metrics
                int dayduration = 0;
                // These receive one day's measures by ref and are copied into a new AnnualData on
                // each pass. They are reused from day to day without being reset here.
                int daydursegment = 0;
                int daydurend = 0;
                int dayextslice = 0;
                double dayintensity = 0;
                double percentmissing = 0;
                double dayspeeddrop = 0;
                double dayvehdelay = 0;
                double dayextent = 0;
                double dayextend = 0;
                // These two lists are filled only when Annual is rebuilt below. When Annual is
                // reused they stay empty, and the missing-data label keeps its previous text.
                List<double> tempIntensity = new List<double>();
                List<double> tempPercentMissing = new List<double>();

                // Multi-day views lock the date choice and the single-day inputs; Daily mode
                // unlocks them again.
                groupBoxUniversal.Enabled = false;
                cmbDate.Enabled = false;
                chkProportional.Enabled = false;
                txtBNVolume.Enabled = false;
                txtMaxDelay.Enabled = false;


                lblIntensityResult.Text = "";
                lblExtentResult.Text = "";
                lblDurationResult.Text = "";
                lblVariabilityResult.Text = "";
                lblVehDelayResult.Text = "";

                // this is the code that drives the coloring of the congested segments
                // first it needs to figure out the number of dates, etc.
                if (Annual.Count < 2 || DataChanged)
                {
                    // Annual is rebuilt only when it holds at most the placeholder or when
                    // DataChanged is set. Otherwise the earlier per-day results are re-sorted and
                    // reused without recomputing. DrawTypicalBox runs only during a rebuild.
                    DataChanged = false;
                    Annual.Clear();

                    Annual.Add(new AnnualData());
                    if (chkTypical.Checked)
                        DrawTypicalBox();

                    progressBar1.Value = 0;
                    // The bar's maximum is the number of cmbDate entries; days in skipped months
                    // leave its value unchanged.
                    progressBar1.Maximum = cmbDate.Items.Count;
                    for (int i = 1; i <= cmbDate.Items.Count; i++)
                    {
                        // Characters 5–6 of each date item are read as the month. A date whose
                        // month is 07 is skipped when chkJul is cleared: the empty branch skips
                        // the day and the else branch takes it.
                        if (((cmbDate.Items[i - 1].ToString().Substring(5, 2) == "01" & !chkJan.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "02" & !chkFeb.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "03" & !chkMar.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "04" & !chkApr.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "05" & !chkMay.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "06" & !chkJun.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "07" & !chkJul.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "08" & !chkAug.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "09" & !chkSep.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "10" & !chkOct.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "11" & !chkNov.Checked) ||
                            (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "12" & !chkDec.Checked)))
                        { }
                        else
                        {

                            Annual.Add(new AnnualData());
                            // These are filled by argument position, each with the measure its name
                            // says. Keep this mapping in step with the reading code below and with
                            // the hotspot drawing.
                            ComputeAnnualPerformanceMeasures(ref dayduration, ref dayintensity, ref dayextent, ref daydursegment, ref dayextslice, ref daydurend, ref dayextend, i, ref dayspeeddrop, ref dayvehdelay, ref percentmissing);
                            // i is the day's 1-based position in cmbDate, passed by value; the
                            // measures come back through the ref arguments.
                            Annual[Annual.Count - 1].DurationX = dayduration;
                            Annual[Annual.Count - 1].IntensityX = dayintensity;
                            Annual[Annual.Count - 1].ExtentX = dayextent;
                            // The Y and Z fields hold hotspot positions: DurationY is the segment
                            // and DurationZ the slice where its run ended; ExtentY is the 1-based
                            // slice and ExtentZ the far end of the widest run. The redraw branch
                            // below reads them this way.
                            Annual[Annual.Count - 1].DurationY = daydursegment;
                            Annual[Annual.Count - 1].ExtentY = dayextslice;
                            Annual[Annual.Count - 1].DurationZ = daydurend;
                            Annual[Annual.Count - 1].ExtentZ = dayextend;
                            Annual[Annual.Count - 1].Date = cmbDate.Items[i - 1].ToString();
                            Annual[Annual.Count - 1].SpeedDropX = dayspeeddrop;
                            Annual[Annual.Count - 1].VehDelayX = dayvehdelay;
                            progressBar1.Value = i;

                            tempIntensity.Add(dayintensity);
                            tempPercentMissing.Add(percentmissing);
                        }

                    }
                    // The second pass applies the same month filter, so tempcounter visits Annual
                    // in the order it was filled. The placeholder is still at 0, so the first kept
                    // day is Annual[1]. Example: intensities 4, 6 and 8 give VariabilityX values
                    // of -2, 0 and 2.
                    var tempcounter = 0;
                    for (var i = 1; i <= cmbDate.Items.Count; i++)
                    {
                        if (((cmbDate.Items[i - 1].ToString().Substring(5, 2) == "01" & !chkJan.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "02" & !chkFeb.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "03" & !chkMar.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "04" & !chkApr.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "05" & !chkMay.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "06" & !chkJun.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "07" & !chkJul.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "08" & !chkAug.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "09" & !chkSep.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "10" & !chkOct.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "11" & !chkNov.Checked) ||
                         (cmbDate.Items[i - 1].ToString().Substring(5, 2) == "12" & !chkDec.Checked)))
                        { }
                        else
                        {
                            tempcounter += 1;
                            Annual[tempcounter].VariabilityX = Annual[tempcounter].IntensityX -
                                                                tempIntensity.Average();
                        }
                    }
                    // The placeholder at 0 is no day, so it leaves the list before the ranking.
                    Annual.RemoveAt(0);
                    progressBar1.Value = 0;
                }

                // This switch case is where we select the traffic performance measure to use to organize the results
                switch (cmbMOE.Text)
                {
                    // The sort order comes from the comparer classes; the picks below take index 0
                    // for "100th" and the last index for "0th". "Variability" sorts with
                    // VehDelayXSort, the same comparer as "Veh Delay".
                    case "Duration":
                        var duration = new DurationXSort();
                        Annual.Sort(duration);
                        break;
                    case "Intensity":
                        var intensity1 = new IntensityXSort();
                        Annual.Sort(intensity1);
                        break;
                    case "Variability":
                        var vehdelay = new VehDelayXSort();
                        Annual.Sort(vehdelay);
                        break;
                    case "Extent":
                        var extent1 = new ExtentXSort();
                        Annual.Sort(extent1);
                        break;
                    case "Veh Delay":
                        var vehdelay1 = new VehDelayXSort();
                        Annual.Sort(vehdelay1);
                        break;
                }

                // This chooses which days to use when displaying the worst day, best day, which percentile to use, etc.
                switch (cmbPercentile.Text)
                {
                    // Percentiles index the sorted list: "100th" takes index 0, "0th" the last,
                    // and the rest count from the front, e.g. 200 days with "90th" give index 20.
                    // Convert.ToInt32 rounds halves to even, so 25 days with "50th" give 12. For
                    // "0th", a last entry without a Date steps back one.
                    case "0th":
                        dayselectionnumber = Annual.Count - 1;
                        if (Annual[dayselectionnumber].Date == null)
                        {
                            dayselectionnumber = Annual.Count - 2;
                        }
                        break;
                    case "25th":
                        dayselectionnumber = Convert.ToInt32(0.75 * Annual.Count);
                        break;
                    case "50th":
                        dayselectionnumber = Convert.ToInt32(0.5 * Annual.Count);
                        break;
                    case "75th":
                        dayselectionnumber = Convert.ToInt32(0.25 * Annual.Count);
                        break;
                    case "80th":
                        dayselectionnumber = Convert.ToInt32(0.2 * Annual.Count);
                        break;
                    case "85th":
                        dayselectionnumber = Convert.ToInt32(0.15 * Annual.Count);
                        break;
                    case "90th":
                        dayselectionnumber = Convert.ToInt32(0.1 * Annual.Count);
                        break;
                    case "95th":
                        dayselectionnumber = Convert.ToInt32(0.05 * Annual.Count);
                        break;
                    case "98th":
                        dayselectionnumber = Convert.ToInt32(0.02 * Annual.Count);
                        break;
                    case "100th":
                        dayselectionnumber = 0;
                        break;
                }

                // The clamp keeps small lists in range; e.g. one day with "25th" gives
                // Convert.ToInt32(0.75) = 1, clamped to 0.
                dayselectionnumber = Math.Min(dayselectionnumber, Annual.Count - 1);
                // this chooses what to print to the congestion metrics table on the interface
                lblDurationResult.Text = Annual[dayselectionnumber].DurationX.ToString() + " minutes";
                if (tempPercentMissing.Count > 0)
                {
                    lblMissingDataResult.Text = tempPercentMissing.Average().ToString("0.0") + "%";
                }
                if (chkProportional.Checked == false)
                {
                    lblExtentResult.Text = Convert.ToInt32(Annual[dayselectionnumber].ExtentX).ToString() + " segments";
                }
                if (chkProportional.Checked == true)
                {
                    lblExtentResult.Text = Annual[dayselectionnumber].ExtentX.ToString("0.0") + " miles";
                }
                if (NumberOfHours() > 0)
                {
                    lblIntensityResult.Text = Annual[dayselectionnumber].IntensityX.ToString("0.0") + "%";
                    lblSpeedDropResult.Text = Annual[dayselectionnumber].SpeedDropX.ToString("0.0") + "%";
                    // Delays of 0.5 veh-hrs or less show N/A, since they would print as 0.
                    if (Annual[dayselectionnumber].VehDelayX > .5)
                    { lblVehDelayResult.Text = Annual[dayselectionnumber].VehDelayX.ToString("0") + " veh-hrs"; }
                    else
                    { lblVehDelayResult.Text = "N/A"; }
                }
                lblVariabilityResult.Text = Annual[dayselectionnumber].VariabilityX.ToString("0.0") + "%";

                // this part deals with imports
                if (ImportingWaveletData)
                { waveimport = true; }
                // Setting cmbDate.Text selects the chosen day in the date box. waveimport is true
                // only during this assignment, so any drawing it triggers takes the wavelet-import
                // path of the main loop.
                cmbDate.Text = Annual[dayselectionnumber].Date;
                if (ImportingWaveletData)
                { waveimport = false; }

                // since imports are over, this line sets back to false and everything going forward should be fine
                ImportingWaveletData = false;
            }
            else if ((chkHotspots.Checked == true) && (NumberOfHours() > 0))
            {
                // Redraw-only path: Annual is neither rebuilt nor re-sorted. The same percentile
                // pick chooses a stored day, and its hotspots are drawn from the saved values.
                switch (cmbPercentile.Text)
                {
                    case "0th":
                        dayselectionnumber = Annual.Count - 1;
                        if (Annual[dayselectionnumber].Date == null)
                        {
                            dayselectionnumber = Annual.Count - 2;
                        }

                        break;
                    case "25th":
                        dayselectionnumber = Convert.ToInt32(0.75 * Annual.Count);
                        break;
                    case "50th":
                        dayselectionnumber = Convert.ToInt32(0.5 * Annual.Count);
                        break;
                    case "75th":
                        dayselectionnumber = Convert.ToInt32(0.25 * Annual.Count);
                        break;
                    case "80th":
                        dayselectionnumber = Convert.ToInt32(0.2 * Annual.Count);
                        break;
                    case "85th":
                        dayselectionnumber = Convert.ToInt32(0.15 * Annual.Count);
                        break;
                    case "90th":
                        dayselectionnumber = Convert.ToInt32(0.1 * Annual.Count);
                        break;
                    case "95th":
                        dayselectionnumber = Convert.ToInt32(0.05 * Annual.Count);
                        break;
                    case "98th":
                        dayselectionnumber = Convert.ToInt32(0.02 * Annual.Count);
                        break;
                    case "100th":
                        dayselectionnumber = 0;
                        break;
                }
                dayselectionnumber = Math.Min(dayselectionnumber, Annual.Count - 1);
                // ExtentY is the 1-based slice of the day's widest run, or 0 when there is none.
                // ExtentZ minus ExtentX gives the run's start, as in the Daily hotspot.
                if (Annual[dayselectionnumber].ExtentY > 0)
                {
                    if (yscale < 3)
                    {
                        if (!chkProportional.Checked)
                        {
                            g1.FillRectangle(whitebrush, 580 + 288 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (RelevantTMC.Count - 1)), 338 - yscale * (float)Annual[dayselectionnumber].ExtentY, 288 * ((float)Annual[dayselectionnumber].ExtentX / (RelevantTMC.Count - 1)), 3);
                            g2.FillRectangle(whitebrush, 750 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (RelevantTMC.Count - 1)), 750 - yscale / 288f * 750 * (float)Annual[dayselectionnumber].ExtentY, 750 * ((float)Annual[dayselectionnumber].ExtentX / (RelevantTMC.Count - 1)), 3);
                        }
                        if (chkProportional.Checked)
                        {
                            g1.FillRectangle(whitebrush, 580 + 288 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (float)corridorlength), 338 - yscale * (float)Annual[dayselectionnumber].ExtentY, 288 * ((float)Annual[dayselectionnumber].ExtentX / (float)corridorlength), 3);
                            g2.FillRectangle(whitebrush, 750 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (float)corridorlength), 750 - yscale / 288f * 750 * (float)Annual[dayselectionnumber].ExtentY, 750 * ((float)Annual[dayselectionnumber].ExtentX / (float)corridorlength), 3);
                        }

                    }
                    else
                    {
                        if (!chkProportional.Checked)
                        {
                            g1.FillRectangle(blackbrush, 580 + 288 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (RelevantTMC.Count - 1)), 338 - yscale * (float)Annual[dayselectionnumber].ExtentY, 288 * ((float)Annual[dayselectionnumber].ExtentX / (RelevantTMC.Count - 1)), yscale);
                            g2.FillRectangle(blackbrush, 750 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (RelevantTMC.Count - 1)), 750 - yscale / 288f * 750 * (float)Annual[dayselectionnumber].ExtentY, 750 * ((float)Annual[dayselectionnumber].ExtentX / (RelevantTMC.Count - 1)), yscale / 288f * 750);
                        }
                        if (chkProportional.Checked)
                        {
                            g1.FillRectangle(blackbrush, 580 + 288 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (float)corridorlength), 338 - yscale * (float)Annual[dayselectionnumber].ExtentY, 288 * ((float)Annual[dayselectionnumber].ExtentX / (float)corridorlength), yscale);
                            g2.FillRectangle(blackbrush, 750 * (((float)Annual[dayselectionnumber].ExtentZ - (float)Annual[dayselectionnumber].ExtentX) / (float)corridorlength), 750 - yscale / 288f * 750 * (float)Annual[dayselectionnumber].ExtentY, 750 * ((float)Annual[dayselectionnumber].ExtentX / (float)corridorlength), yscale / 288f * 750);
                        }
                    }
                }

                // DurationY is the 1-based segment, or 0 when there is none, and DurationZ is the
                // slice where its longest run ended. Here DurationX is in minutes, so the height
                // is its share of the whole span: 90 minutes over 24 hours give 288 × 90/1440 = 18
                // pixels.
                if (Annual[dayselectionnumber].DurationY > 0)
                {
                    if (!chkProportional.Checked)
                    {
                        if ((288 / (RelevantTMC.Count - 1)) < 3)
                        {
                            g1.FillRectangle(whitebrush, 580 + 288 * ((((float)Annual[dayselectionnumber].DurationY - 1f)) / (RelevantTMC.Count - 1)), 338 - 288 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), 3, 288 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                            g2.FillRectangle(whitebrush, 750 * ((((float)Annual[dayselectionnumber].DurationY - 1f)) / (RelevantTMC.Count - 1)), 750 - 750 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), 3, 750 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                        }
                        else
                        {
                            g1.FillRectangle(blackbrush, 580 + 288 * (((float)Annual[dayselectionnumber].DurationY - 1f) / (RelevantTMC.Count - 1)), 338 - 288 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), (288 / (RelevantTMC.Count - 1)), 288 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                            g2.FillRectangle(blackbrush, 750 * (((float)Annual[dayselectionnumber].DurationY - 1f) / (RelevantTMC.Count - 1)), 750 - 750 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), (750 / (RelevantTMC.Count - 1)), 750 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                        }
                    }
                    else
                    {
                        // The proportional column uses the stored segment's clength and length
                        // shares, with the same 3-pixel fallback as the Daily hotspot.
                        if (288 * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].length / (float)corridorlength) < 3)
                        {
                            g1.FillRectangle(whitebrush, 580 + (float)((288) * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].clength / (float)corridorlength)), 338 - 288 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), 3, 288 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                            g2.FillRectangle(whitebrush, (float)(750 * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].clength / (float)corridorlength)), 750 - 750 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), 3, 750 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                        }
                        else
                        {
                            g1.FillRectangle(blackbrush, 580 + (float)((288) * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].clength / (float)corridorlength)), 338 - 288 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), 288 * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].length / (float)corridorlength), 288 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                            g2.FillRectangle(blackbrush, (float)(750 * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].clength / (float)corridorlength)), 750 - 750 * ((float)Annual[dayselectionnumber].DurationZ / (float)totaltimestamps), 750 * ((float)RelevantTMC[Annual[dayselectionnumber].DurationY].length / (float)corridorlength), 750 * ((float)Annual[dayselectionnumber].DurationX / (float)(60 * NumberOfHours())));
                        }
                    }
                }

            }

            // In multi-day modes, Variability replaces the box with a chart of per-day vehicle
            // delay. It has up to 100 columns, each one day, with bar height equal to the delay
            // over maxdelay.
            if ((cmbMOE.Text == "Variability") & (cmbPeriod.Text != "Daily"))
            {
                int timerange = 100;
                int delayline = 0;
                int datumofinterest = 0;
                int startdelay = 0;
                // txtMaxDelay sets the chart's full height in veh-hrs and the axis labels; e.g.
                // 500 gives 0, 250 and 500.
                int maxdelay = Convert.ToInt32(txtMaxDelay.Text);
                startdelay = maxdelay;

                lblX1.Text = "";
                lblX2.Text = "";
                lblX3.Text = "All days";
                lblX4.Text = "";
                lblX5.Text = "";
                lblY1.Text = "0";
                lblY3.Text = (maxdelay / 2).ToString("0");
                lblY5.Text = maxdelay.ToString();

                // The whole area is filled blue first, so the parts above each red bar stay blue.
                g1.FillRectangle(bluebrush, 580, 50, 288, 288);
                g2.FillRectangle(bluebrush, 0, 0, 750, 750);

                double ratio = 0;
                double speedsum = 0;
                double speedsum2 = 0;
                List<double> cumSum = new List<double>();

                if (Annual.Count < 100)
                // ... if there are fewer than 100 days
                {
                    // With fewer than 100 days there is one column per day.
                    timerange = Annual.Count;
                }

                // The column width is reused from sectionscale; 100 columns give 2.88 pixels each.
                sectionscale = 288f / timerange;
                ratio = 0;
                speedsum = 0;
                speedsum2 = 0;
                cumSum.Clear();

                for (int j = 1; j <= timerange; j++)
                {
                    // Each column samples the sorted list from its end. Example: with 200 days and
                    // 100 columns, column 1 takes index Convert.ToInt32(1.0 × 200) - 1 = 199 and
                    // column 100 takes Convert.ToInt32(0.01 × 200) - 1 = 1. With fewer than 100
                    // days, each day appears once, last to first. A zero-delay day in an inner
                    // column is replaced by the next entry.
                    ratio = (timerange + 1 - j) / (double)timerange;

                    dayselectionnumber = Convert.ToInt32(ratio * Annual.Count) - 1;
                    if (Annual[dayselectionnumber].VehDelayX == 0 && j > 1 && j < timerange)
                    {
                        dayselectionnumber += 1;
                    }

                    // Bars taller than maxdelay are clipped to full height and count as 1.
                    // speedsum totals the normalized heights, i.e. the red area, and cumSum keeps
                    // its running total from left to right. Example: a delay of 250 with maxdelay
                    // 500 adds 0.5.
                    if (Annual[dayselectionnumber].VehDelayX <= maxdelay)
                    {
                        g1.FillRectangle(redbrush, (j - 1) * sectionscale + 580, Convert.ToInt32(338 - 288 * (Annual[dayselectionnumber].VehDelayX / maxdelay)), sectionscale, Convert.ToInt32(288 * (Annual[dayselectionnumber].VehDelayX / maxdelay)));
                        g2.FillRectangle(redbrush, (j - 1) * sectionscale / 288f * 750, Convert.ToInt32(750 - 750 * (Annual[dayselectionnumber].VehDelayX / maxdelay)), sectionscale / 288f * 750, Convert.ToInt32(750 * (Annual[dayselectionnumber].VehDelayX / maxdelay)));
                        speedsum += Annual[dayselectionnumber].VehDelayX / maxdelay;
                    }
                    else
                    {
                        g1.FillRectangle(redbrush, (j - 1) * sectionscale + 580, 50, sectionscale, 288);
                        g2.FillRectangle(redbrush, (j - 1) * sectionscale / 288f * 750, 0, sectionscale / 288f * 750, 750);
                        speedsum += 1;
                    }
                    cumSum.Add(speedsum);

                }

                // dayselectionnumber still holds the last column's day here. startdelay becomes
                // the smaller of maxdelay and that day's rounded delay, and is the top of the
                // downward scan.
                if (startdelay > Convert.ToInt32(Annual[dayselectionnumber].VehDelayX))
                {
                    startdelay = Convert.ToInt32(Annual[dayselectionnumber].VehDelayX);
                }

                // Scans horizontal lines downward from startdelay in 1 veh-hr steps; speedsum2 is
                // the red area clipped at line i. The first i whose clipped area is under 85.5% of
                // the full area becomes delayline. Example: a full area of 40 whose clipping at
                // 120 leaves 34.1, under 34.2, gives delayline 120.
                for (int i = startdelay; i > 0; i--)
                {
                    speedsum2 = 0;
                    for (int j = 1; j <= timerange; j++)
                    {
                        ratio = (timerange + 1 - j) / (double)timerange;
                        delayline = Convert.ToInt32(ratio * Annual.Count) - 1;

                        // The same zero-skip rule as in the bar loop keeps the clipped area over
                        // the same days as the drawn bars.
                        if ((Annual[delayline].VehDelayX == 0) & j > 1 & j < timerange)
                        {
                            delayline += 1;
                        }

                        if (i >= Annual[delayline].VehDelayX)
                        {
                            speedsum2 += (Annual[delayline].VehDelayX / maxdelay);
                        }
                        else
                        {
                            speedsum2 += ((double)i / maxdelay);
                        }

                    }
                    if (speedsum2 < 0.855 * speedsum)
                    {
                        delayline = i;
                        break;
                    }
                }

                // Searching from the right, datumofinterest is the last column whose running area
                // is still under 85.5% of the total. Example: with 100 columns, datumofinterest 62
                // prints 62%.
                for (int i = (timerange); i > 0; i--)
                {
                    if (cumSum[i - 1] < 0.855 * speedsum)
                    {
                        datumofinterest = i;
                        break;
                    }
                }
                // The label shows the red area in thousands of veh-hrs (e.g. 40 × 500 / 1000 =
                // 20.0), delayline over the delay of Annual[0], and the datum column as a
                // percentage.
                LblRedArea.Text = "Red Area " + ((speedsum * maxdelay / 1000d)).ToString("0.0") + "     Delays " + (delayline).ToString("0") + "/" + (Annual[0].VehDelayX).ToString("0") + "     " + (100d * datumofinterest / timerange).ToString("0") + "%";
                YAxisLabel.Text = "Vehicle Delay";
                YAxisUnits.Text = "(veh-hrs)";
                if (chkHotspots.Checked)
                {
                    // The hotspot lines mark delayline as a horizontal bar on both surfaces, and
                    // datumofinterest as a vertical bar on g1 only.
                    g1.FillRectangle(blackbrush, 580, 338 - (int)(288 * ((double)delayline / maxdelay)), 288, 3);
                    g2.FillRectangle(blackbrush, 0, 750 - (int)(750 * ((double)delayline / maxdelay)), 750, 3);
                    g1.FillRectangle(blackbrush, 580 + (int)(288 * (datumofinterest / (double)timerange)), 50, 3, 288);
                }

            }
            else
            {
                // All other views set the distance and time-of-day axis captions.
                LblRedArea.Text = "Distance (miles)";
                YAxisLabel.Text = "Time of Day";
                YAxisUnits.Text = "(hours)";
            }
        }

    }
}
