/*
 * Computes and reacts to congestion measures for the form. Readings in the INRIX list are matched
 * to RelevantTMC entries by tmc_code, compared with a speed threshold, and binned into time slices
 * through timesliceindex. DrawTypicalBox tallies colour scores per TMC and slice, while
 * ComputeAnnualPerformanceMeasures turns one day's congested cells into duration, extent,
 * intensity, speed-drop, delay and missing-data figures returned through ref parameters. Many UI
 * handlers share one pattern: set DataChanged, uncheck and disable chkWavelet, re-enable
 * btnWavelet, and only when DataImported is true call DrawCongestionBox and Refresh.
 * processToWmatrix smooths a per-TMC speed matrix, and processToOriginal then relies on the
 * wdmatrix and matrixrowsize it left behind to write the result back.
 */
namespace RENDATOR
{
    using CIwithMCR;
    using GMap.NET;
    using GMap.NET.WindowsForms;
    using GMap.NET.WindowsForms.Markers;
    using Microsoft.VisualBasic;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Fills TypicalT with per-slice band counts for every TMC, taken from every record from
        /// index 1 to the last, with no day or CheckTime filter. Each matched reading adds one to
        /// exactly one of redscore, yellowscore or bluescore in its TMC's slot for the reading's
        /// time of day, so slot totals are reading counts. TypicalT is rebuilt from scratch on each
        /// call.
        /// </summary>
        private void DrawTypicalBox()
        {
            int timestamp = 0;
            int endindex = 0;
            double FFS = 0.0;
            double cutoff = 0.0;
            // Slices per analysed period, by integer division: 24 hours at a timeresolution of 15
            // gives 1440 / 15 = 96 slices.
            int totaltimestamps = ((60 * this.NumberOfHours()) / this.timeresolution);
            // Called before any timesliceindex lookup below, as ComputeAnnualPerformanceMeasures
            // also does.
            this.InitializeTimeSlices();
            endindex = INRIX.Count - 1;
            this.TypicalT.Clear();
            // Entry 0 is a placeholder so that TypicalT[m] lines up with RelevantTMC[m], whose
            // loops also start at 1.
            this.TypicalT.Add(new TypicalTMC());
            for (int i = 1; i <= (RelevantTMC.Count - 1); i++)
            {
                this.TypicalT.Add(new TypicalTMC());
                // Slot 0 plus totaltimestamps more: scores are written at
                // timesliceindex(timestamp) + 1, so the list needs totaltimestamps + 1 entries.
                this.TypicalT[i].TypicalDI.Add(new TypicalData());
                for (int j = 1; j <= totaltimestamps; j++)
                {
                    this.TypicalT[i].TypicalDI.Add(new TypicalData());
                }
            }
            // Maximum equals the last record index, so Value = k stays within range for every k in
            // the loop.
            this.progressBar1.Maximum = endindex;
            for (int k = 1; k <= endindex; k++)
            {
                this.progressBar1.Value = k;
                // Builds an HHMM integer from characters 11–12 and 14–15 of the timestamp text:
                // hour 07 and minute 45 give 745. A timestamp shorter than 16 characters makes
                // Substring throw.
                timestamp = Convert.ToInt32((INRIX[k].measurement_tstamp.Substring(11, 2) + INRIX[k].measurement_tstamp.Substring(14, 2)));
                for (int m = 1; m <= (RelevantTMC.Count - 1); m++)
                {
                    // Only the first RelevantTMC entry with the record's code is scored; every
                    // path through this block ends in break, so a duplicate id later in the list
                    // never receives readings.
                    if (INRIX[k].tmc_code == RelevantTMC[m].id)
                    {
                        // With chkFromFile, free-flow speed is the record's own reference_speed
                        // and the cutoff is derived from it, so both can vary per record.
                        if (this.chkFromFile.Checked)
                        {
                            FFS = INRIX[k].reference_speed;
                            if (this.chkVELNONIX.Checked)
                            {
                                cutoff = this.VTTISpeed(INRIX[k].reference_speed);
                            }
                            else
                            {
                                // Slider value plus 10, read as a percentage of reference_speed:
                                // slider 40 and reference 60 give 0.5 × 60 = 30.
                                cutoff = ((this.trackBarCutOff.Value + 10) / 100.0) * INRIX[k].reference_speed;
                            }
                        }
                        else
                        {
                            // Otherwise both sliders are used directly as absolute speeds, the
                            // same for every record.
                            FFS = this.trackBarFFS.Value;
                            cutoff = this.trackBarCutOff.Value;
                        }
                        if (this.chkWavelet.Checked && this.chkWavelet.Enabled)
                        {
                            // The wavelet cutoff replaces whatever was chosen above, per TMC:
                            // maxspeed 40 gives 30. A non-positive maxspeed sets −1, which no
                            // non-negative speed is below, so in Bottleneck mode every reading of
                            // that TMC counts as blue.
                            if (Wavelet[m].maxspeed > 0)
                            {
                                cutoff = 0.75 * Wavelet[m].maxspeed;
                            }
                            else
                            {
                                cutoff = -1.0;
                            }
                        }
                        // Bottleneck mode has two bands only, split at cutoff; a reading exactly
                        // at cutoff counts as blue.
                        if (this.cmbMode.Text == "Bottleneck")
                        {
                            if (INRIX[k].speed < cutoff)
                            {
                                TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].redscore = TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].redscore + 1;
                            }
                            else
                            {
                                TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].bluescore = TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].bluescore + 1;
                            }
                            break;
                        }
                        // Other modes ignore cutoff and use three bands of FFS: with FFS 60,
                        // speeds under 18 are red, 18 up to under 30 yellow, and 30 or more blue.
                        if (INRIX[k].speed < (0.3 * FFS))
                        {
                            this.TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].redscore = this.TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].redscore + 1;
                        }
                        else
                        {
                            if (INRIX[k].speed < (0.5 * FFS))
                            {
                                this.TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].yellowscore = this.TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].yellowscore + 1;
                            }
                            else
                            {
                                this.TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].bluescore = this.TypicalT[m].TypicalDI[this.timesliceindex(timestamp) + 1].bluescore + 1;
                            }
                        }
                        break;
                    }
                }
            }
        }

        
        /// <summary>
        /// Analyses the records of one day (thisday, 1-based into timeindices) and reports through
        /// the ref parameters. DurationX is the longest run of consecutive congested slices on any
        /// TMC in minutes, with DurationY its TMC index and DurationZ the slice where it ended.
        /// ExtentX is the largest run of adjacent congested TMCs within one slice, with ExtentY
        /// that slice and ExtentZ where the run ended. IntensityX, SpeedDropX and MissingDataX are
        /// percentages, and VehDelayX is delay times the entered volume. DurationY and ExtentY are
        /// only assigned when some cell is congested.
        /// </summary>
        private void ComputeAnnualPerformanceMeasures(ref int DurationX, ref double IntensityX, ref double ExtentX, ref int DurationY, ref int ExtentY, ref int DurationZ, ref double ExtentZ, int thisday, ref double SpeedDropX, ref double VehDelayX, ref double MissingDataX)
        {
            int timestamp = 0;
            int endindex = 0;
            int maxduration = 0;
            int maxdurend = 0;
            double FFS = 0.0;
            double cutoff = 0.0;
            double totaldensity = 0.0;
            double totaldelay = 0.0;
            double extentend = 0.0;
            double totalarea = 0.0;
            double speeddiffsum = 0.0;
            double maxextent = 0.0;
            double totalreadings = 0.0;
            this.InitializeTimeSlices();
            // thisday is 1-based. timeindices[thisday - 1] is the first record of the day. For
            // every day but the last, the range ends just before timeindices[thisday], the next
            // day's first record; for the last day it ends at the final record.
            endindex = (thisday - 1) < (this.cmbDate.Items.Count - 1) ? timeindices[thisday] - 1 : INRIX.Count - 1;
            // Both tables are rebuilt from newly created objects on every call, so the run
            // counters do not carry over from a previous day.
            this.Duration.Clear();
            this.Extent.Clear();
            // Placeholder at index 0 so Duration[j] pairs with RelevantTMC[j].
            this.Duration.Add(new DurationData());
            int totaltimestamps = (60 * this.NumberOfHours()) / this.timeresolution;
            // Number of TMC-slice cells that would be filled if every TMC reported once in every
            // slice; MissingDataX compares matched readings against it.
            double totalelements = totaltimestamps * (this.RelevantTMC.Count - 1);
            for (int i = 1; i <= (RelevantTMC.Count - 1); i++)
            {
                this.Duration.Add(new DurationData());
                // Each TMC gets totaltimestamps + 1 entries in its three parallel lists, indexed
                // by timesliceindex + 1, with entry 0 unused.
                this.Duration[i].timeintervals.Add(false);
                this.Duration[i].speeddrop.Add(0);
                this.Duration[i].vehdelay.Add(0);
                for (int j = 1; j <= totaltimestamps; j++)
                {
                    this.Duration[i].timeintervals.Add(false);
                    this.Duration[i].speeddrop.Add(0);
                    this.Duration[i].vehdelay.Add(0);
                }
            }
            // Extent is the transposed view: one entry per slice, addressed by the 0-based
            // timesliceindex, each holding a flag per TMC index from 0 up, so flag j belongs to
            // RelevantTMC[j].
            for (int k = 1; k <= totaltimestamps; k++)
            {
                this.Extent.Add(new ExtentData());
                this.Extent[k - 1].timeintervals.Add(false);
                for (int m = 1; m <= (RelevantTMC.Count - 1); m++)
                {
                    this.Extent[k - 1].timeintervals.Add(false);
                }
            }
            // Walks only this day's records, from its first index to endindex; records rejected by
            // CheckTime are neither scored nor counted in totalreadings.
            for (int n = timeindices[thisday - 1]; n <= endindex; n++)
            {
                if (this.CheckTime(n))
                {
                    timestamp = Convert.ToInt32((INRIX[n].measurement_tstamp.Substring(11, 2) + INRIX[n].measurement_tstamp.Substring(14, 2)));
                    // Threshold rules as in DrawTypicalBox, except that the wavelet override below
                    // is skipped while ImportingWaveletData is set.
                    if (this.chkFromFile.Checked)
                    {
                        FFS = INRIX[n].reference_speed;
                        if (this.chkVELNONIX.Checked)
                        {
                            cutoff = this.VTTISpeed(INRIX[n].reference_speed);
                        }
                        else
                        {
                            cutoff = ((this.trackBarCutOff.Value + 10) / 100.0) * INRIX[n].reference_speed;
                        }
                    }
                    else
                    {
                        FFS = this.trackBarFFS.Value;
                        cutoff = this.trackBarCutOff.Value;
                    }
                    for (int j = 1; j <= (RelevantTMC.Count - 1); j++)
                    {
                        if (INRIX[n].tmc_code == RelevantTMC[j].id)
                        {
                            // Counted once per matched record, before any threshold test, so both
                            // congested and free-flowing readings lower MissingDataX.
                            totalreadings++;
                            if (this.cmbMode.Text == "Bottleneck")
                            {
                                if (!this.ImportingWaveletData && (this.chkWavelet.Checked && this.chkWavelet.Enabled))
                                {
                                    if (Wavelet[j].maxspeed > 0)
                                    {
                                        cutoff = 0.75 * Wavelet[j].maxspeed;
                                    }
                                    else
                                    {
                                        cutoff = -1.0;
                                    }
                                }
                                // A reading below the cutoff flags the cell in both tables and
                                // stores its relative drop and extra travel time. Example: length
                                // 0.5, speed 20 and cutoff 40 give drop (40 − 20) / 40 = 0.5 and
                                // delay 0.5/20 − 0.5/40 = 0.0125. A later congested reading in the
                                // same slice overwrites these values; one at or above cutoff
                                // leaves them in place.
                                if (INRIX[n].speed < cutoff)
                                {
                                    this.Duration[j].timeintervals[this.timesliceindex(timestamp) + 1] = true;
                                    this.Extent[this.timesliceindex(timestamp)].timeintervals[j] = true;
                                    this.Duration[j].speeddrop[this.timesliceindex(timestamp) + 1] = (cutoff - INRIX[n].speed) / cutoff;
                                    this.Duration[j].vehdelay[this.timesliceindex(timestamp) + 1] = (RelevantTMC[j].length / INRIX[n].speed) - (RelevantTMC[j].length / cutoff);
                                }

                                break;
                            }
                            // Outside Bottleneck mode congestion means below 30% of FFS; the 50%
                            // band used by DrawTypicalBox plays no part here. With FFS 60 the
                            // threshold is 18, and speed 9 gives drop (18 − 9) / 18 = 0.5.
                            if (INRIX[n].speed < (0.3 * FFS))
                            {
                                this.Duration[j].timeintervals[this.timesliceindex(timestamp) + 1] = true;
                                this.Extent[this.timesliceindex(timestamp)].timeintervals[j] = true;
                                this.Duration[j].speeddrop[this.timesliceindex(timestamp) + 1] = ((0.3 * FFS) - INRIX[n].speed) / (0.3 * FFS);
                                this.Duration[j].vehdelay[this.timesliceindex(timestamp) + 1] = (RelevantTMC[j].length / INRIX[n].speed) - (RelevantTMC[j].length / (0.3 * FFS));
                            }

                            break;
                        }
                    }
                }
            }
            // Second pass: for each TMC, scan slices in time order keeping the length of the
            // current run of congested slices, and accumulate the totals used for the percentages.
            totalarea = 0.0;
            for (int i = 1; i <= (RelevantTMC.Count - 1); i++)
            {
                for (int j = 1; j <= totaltimestamps; j++)
                {
                    if (this.Duration[i].timeintervals[j])
                    {
                        // curDuration counts the current unbroken run and is reset to 0 by the
                        // first uncongested slice.
                        this.Duration[i].curDuration++;
                        // totaldensity counts congested cells, or with chkProportional sums their
                        // TMC lengths; speeddiffsum weights each drop the same way.
                        if (!this.chkProportional.Checked)
                        {
                            totaldensity += 1;
                        }
                        if (this.chkProportional.Checked)
                        {
                            totaldensity += this.RelevantTMC[i].length;
                        }
                        if (!this.chkProportional.Checked)
                        {
                            speeddiffsum = speeddiffsum + (this.Duration[i].speeddrop[j] * 1);
                        }
                        if (this.chkProportional.Checked)
                        {
                            speeddiffsum += this.Duration[i].speeddrop[j] * this.RelevantTMC[i].length;
                        }
                        // totalarea always sums lengths, whatever chkProportional says; it only
                        // serves as the proportional speed-drop denominator.
                        totalarea += this.RelevantTMC[i].length;
                        // Per-slice delay scaled by the slice length in hours: 15-minute slices
                        // give a factor of 0.25.
                        totaldelay += this.Duration[i].vehdelay[j] * (this.timeresolution / 60f);
                        // The strict comparison keeps the earliest of equally long runs;
                        // endDuration is the 1-based slice where that run last grew.
                        if (this.Duration[i].maxDuration < this.Duration[i].curDuration)
                        {
                            this.Duration[i].maxDuration = this.Duration[i].curDuration;
                            this.Duration[i].endDuration = j;
                        }
                    }
                    else
                    {
                        this.Duration[i].curDuration = 0;
                    }
                }
            }
            // Picks the TMC with the longest run; ties keep the lower index. If nothing is
            // congested, maxduration stays 0 and DurationY is left untouched.
            for (int i = 1; i <= (RelevantTMC.Count - 1); i++)
            {
                if (maxduration < this.Duration[i].maxDuration)
                {
                    maxduration = this.Duration[i].maxDuration;
                    maxdurend = this.Duration[i].endDuration;
                    DurationY = i;
                }
            }
            // Run length in slices times slice minutes: 6 slices at 15 minutes give 90.
            DurationX = maxduration * this.timeresolution;
            DurationZ = maxdurend;
            // Third pass: within each slice, walk TMC indices in order and measure runs of
            // adjacent congested TMCs. Example, not proportional: flags at TMCs 2, 3, 4 and 7 give
            // runs of 3 and 1, so maxExtent is 3 and endExtent is 4.
            for (int j = 1; j <= totaltimestamps; j++)
            {
                for (int i = 1; i <= (RelevantTMC.Count - 1); i++)
                {
                    if (this.Extent[j - 1].timeintervals[i])
                    {
                        if (!this.chkProportional.Checked)
                        {
                            this.Extent[j - 1].curExtent++;
                        }
                        if (this.chkProportional.Checked)
                        {
                            this.Extent[j - 1].curExtent += this.RelevantTMC[i].length;
                        }

                        // With chkProportional the run is a length sum, and its end is recorded as
                        // that TMC's clength plus length rather than its index.
                        if (this.Extent[j - 1].maxExtent < this.Extent[j - 1].curExtent)
                        {
                            this.Extent[j - 1].maxExtent = this.Extent[j - 1].curExtent;
                            if (!this.chkProportional.Checked)
                            {
                                this.Extent[j - 1].endExtent = i;
                            }
                            if (this.chkProportional.Checked)
                            {
                                this.Extent[j - 1].endExtent = this.RelevantTMC[i].clength + this.RelevantTMC[i].length;
                            }
                        }
                    }
                    else
                    {
                        // Any uncongested TMC breaks the run.
                        this.Extent[j - 1].curExtent = 0.0;
                    }
                }
            }
            // ExtentY is the 1-based slice number j, while the Extent list itself is 0-based,
            // hence Extent[j - 1]. Ties keep the earlier slice.
            for (int j = 1; j <= totaltimestamps; j++)
            {
                if (maxextent < this.Extent[j - 1].maxExtent)
                {
                    maxextent = this.Extent[j - 1].maxExtent;
                    extentend = this.Extent[j - 1].endExtent;
                    ExtentY = j;
                }
            }
            ExtentX = maxextent;
            ExtentZ = extentend;
            // The percentage outputs and VehDelayX are only assigned when NumberOfHours is
            // positive; otherwise they keep the caller's values.
            if (this.NumberOfHours() > 0)
            {
                // Share of cells congested: 96 slices × 10 TMCs = 960 cells with 48 congested
                // gives 5%. The proportional form divides the length-weighted count by slices ×
                // corridorlength.
                if (!this.chkProportional.Checked)
                {
                    IntensityX = ((float)(100.0 * totaldensity)) / (totaltimestamps * (RelevantTMC.Count - 1));
                }
                if (this.chkProportional.Checked)
                {
                    IntensityX = ((float)(100.0 * totaldensity)) / (totaltimestamps * corridorlength);
                }
                // Without chkProportional the summed drop is averaged over every cell, congested
                // or not: drops 0.5 and 0.3 over 10 cells give 8%. With it, the average is over
                // congested length only (totalarea), falling back to 0 when nothing is congested.
                if (!this.chkProportional.Checked)
                {
                    SpeedDropX = ((float)(100.0 * speeddiffsum)) / (totaltimestamps * (RelevantTMC.Count - 1));
                }
                if (totalarea > 0)
                {
                    if (this.chkProportional.Checked)
                    {
                        SpeedDropX = ((float)(100.0 * speeddiffsum)) / totalarea;
                    }
                }
                else
                {
                    if (this.chkProportional.Checked)
                    {
                        SpeedDropX = 0;
                    }
                }
                // Total delay is multiplied by the integer in txtBNVolume; an empty box gives 0.
                // The Leave handler keeps the box between 10 and 20000 once focus leaves it.
                if (this.txtBNVolume.Text.Length > 0)
                {
                    int bnvolume = Convert.ToInt32(this.txtBNVolume.Text);
                    VehDelayX = ((float)(totaldelay * bnvolume));
                }
                else
                {
                    VehDelayX = 0;
                }
                // The expected count leaves out the unused index-0 TMC. Example: 48 slices × 10
                // TMCs = 480 expected, and 456 matched gives (1 - 456/480) × 100 = 5%.
                MissingDataX = (1.0 - (totalreadings / totalelements)) * 100.0;
            }
        }

        /// <summary>
        /// Reads the next comma-separated number from tempstr, starting at the 1-based position
        /// pos0 (Strings.Mid counts from 1), and moves pos0 just past the comma it stops at.
        /// Example: "12.5,3" with pos0 = 1 finds the comma at 5, returns 12.5 and leaves pos0 = 6.
        /// pos0 must be at least 2, because the empty-field test reads the character before it.
        /// </summary>
        private double CheckNumber(int i, ref int pos0, ref string tempstr)
        {
            double value;
            // pos0 past the last character means no field remains; the result is 0 and pos0 is
            // unchanged.
            if (pos0 > tempstr.Length)
            {
                return 0;
            }
            // Substring is 0-based, so this tests the character before pos0 and the one at pos0.
            // Two commas mark an empty field: "5,,7" with pos0 = 3 returns 0 and moves pos0 to 4,
            // onto the 7.
            if (tempstr.Substring(pos0 - 2, 2) == ",,")
            {
                pos0++;
                return 0;
            }
            // The scan stops at position 61 at most; if neither a comma nor the string end is
            // reached by then, 0 is returned and pos0 is left as it was.
            for (int j = pos0; j <= 61; j++)
            {
                if (Strings.Mid(tempstr, j, 1) == ",")
                {
                    value = Convert.ToDouble(Strings.Mid(tempstr, pos0, j - pos0));
                    pos0 = j + 1;
                    return value;
                }
                // No comma before the end: the field runs to the last character, and pos0 ends one
                // past the string length.
                if (j == tempstr.Length)
                {
                    value = Convert.ToDouble(Strings.Mid(tempstr, pos0, (j + 1) - pos0));
                    pos0 = j + 1;
                    return value;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads the final field, parsing everything from pos0 to the end as a number. The same
        /// empty-field test applies, so an empty field between two commas returns 0.
        /// </summary>
        private double CheckLastNumber(int i, ref int pos0, ref string tempstr)
        {
            if (tempstr.Substring(pos0 - 2, 2) == ",,")
            {
                pos0++;
                return 0;
            }
            return Convert.ToDouble(Strings.Mid(tempstr, pos0, (tempstr.Length - pos0) + 1));
        }

        /// <summary>
        /// Asks for confirmation, then reloads TMC and CSV data. DataImported is cleared before
        /// loading and set again only if TMCReadError stayed false; on error the flag is reset for
        /// the next attempt, and every redraw guarded by DataImported is skipped until a later
        /// import succeeds.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            iResponse = (short)Interaction.MsgBox("Import INRIX data now?", MsgBoxStyle.OkCancel, null);
            if (iResponse == ((double)MsgBoxResult.Cancel))
            {
                return;
            }
            this.DataImported = false;
            this.LoadTMCOutputData();
            this.LoadCSVOutputData();
            if (this.TMCReadError)
            {
                this.TMCReadError = false;
            }
            else
            {
                this.DataImported = true;
                this.DrawCongestionBox();
                this.Refresh();
            }
        }

        /// <summary>
        /// Asks before closing unless ProgramAbort is set; cancelling sets e.Cancel and returns
        /// before anything is closed. Otherwise VB file number 1 is closed through
        /// FileSystem.FileClose.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.ProgramAbort == false)
            {
                iResponse = ((short)Interaction.MsgBox("Exit program?", MsgBoxStyle.OkCancel, null));
                if (iResponse == ((double)MsgBoxResult.Cancel))
                {
                    e.Cancel = true;
                    return;
                }
            }
            FileSystem.FileClose(new int[] {1});
        }

        private void Form1_Paint(object sender, PaintEventArgs e)
        {
            // Drawing code renders into b1, and Refresh makes Paint copy it to the form.
            e.Graphics.DrawImage(this.b1, 0, 0);
        }

        /// <summary>
        /// RedrawBoxOnly is true only for the length of this redraw and is cleared afterwards
        /// whether or not data was loaded. Unlike most setting handlers, a date change neither sets
        /// DataChanged nor resets wavelet state.
        /// </summary>
        private void cmbDate_SelectedIndexChanged(object sender, EventArgs e)
        {
            RedrawBoxOnly = true;
            if (this.DataImported)
            {
                DrawCongestionBox();
                this.Refresh();
            }
            RedrawBoxOnly = false;
        }


        /// <summary>
        /// A mode change invalidates wavelet results like other settings. If no month box is
        /// checked, January is checked so that at least one month is selected before redrawing.
        /// </summary>
        private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataChanged = true;
            chkWavelet.Checked = false;
            chkWavelet.Enabled = false;
            btnWavelet.Enabled = true;
            if (this.DataImported)
            {
                // Taken together, the nested tests require all twelve month boxes to be unchecked.
                if (((((!this.chkJan.Checked & !this.chkFeb.Checked) & !this.chkMar.Checked) & !this.chkApr.Checked) & !this.chkMay.Checked) & !this.chkJun.Checked)
                {
                    if (!this.chkJul.Checked)
                    {
                        if (!this.chkAug.Checked)
                        {
                            if (!this.chkSep.Checked)
                            {
                                if (!this.chkOct.Checked)
                                {
                                    if (!this.chkNov.Checked)
                                    {
                                        if (!this.chkDec.Checked)
                                        {
                                            this.chkJan.Checked = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                
                DrawCongestionBox();
                this.Refresh();
            }
        }


        /// <summary>
        /// A direction change re-imports, but only when data was already imported; the import steps
        /// mirror btnImport_Click.
        /// </summary>
        private void cmbDirection_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.DataImported)
            {
                iResponse = ((short)Interaction.MsgBox("Import INRIX data now?", MsgBoxStyle.OkCancel, null));
                if (iResponse == ((double)MsgBoxResult.Cancel))
                {
                    return;
                }
                this.DataImported = false;
                this.LoadTMCOutputData();
                this.LoadCSVOutputData();
                if (this.TMCReadError)
                {
                    this.TMCReadError = false;
                }
                else
                {
                    this.DataImported = true;
                    this.DrawCongestionBox();
                    this.Refresh();
                }
            }
        }


        /// <summary>
        /// Checks all 24 hour boxes, 000 through 2300; btnOff_Click clears the same set.
        /// </summary>
        private void btnON_Click(object sender, EventArgs e)
        {
            this.checkBox000.Checked = true;
            this.checkBox100.Checked = true;
            this.checkBox200.Checked = true;
            this.checkBox300.Checked = true;
            this.checkBox400.Checked = true;
            this.checkBox500.Checked = true;
            this.checkBox600.Checked = true;
            this.checkBox700.Checked = true;
            this.checkBox800.Checked = true;
            this.checkBox900.Checked = true;
            this.checkBox1000.Checked = true;
            this.checkBox1100.Checked = true;
            this.checkBox1200.Checked = true;
            this.checkBox1300.Checked = true;
            this.checkBox1400.Checked = true;
            this.checkBox1500.Checked = true;
            this.checkBox1600.Checked = true;
            this.checkBox1700.Checked = true;
            this.checkBox1800.Checked = true;
            this.checkBox1900.Checked = true;
            this.checkBox2000.Checked = true;
            this.checkBox2100.Checked = true;
            this.checkBox2200.Checked = true;
            this.checkBox2300.Checked = true;
        }


        /// <summary>
        /// Percentile only matters for the Annual period, so other periods skip the redraw.
        /// </summary>
        private void cmbPercentile_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.DataImported & (this.cmbPeriod.Text == "Annual"))
            {
                DrawCongestionBox();
                this.Refresh();
            }
        }

        /// <summary>
        /// SpeedChanging stops the two controls from echoing each other: setting trackBarFFS.Value
        /// fires trackBarFFS_ValueChanged, which sees the flag and skips copying the value back.
        /// That handler still goes on to recompute or redraw, so a change made here is drawn there.
        /// </summary>
        private void updownFFS_ValueChanged(object sender, EventArgs e)
        {
            if (!this.SpeedChanging)
            {
                this.SpeedChanging = true;
                this.trackBarFFS.Value = (int)this.updownFFS.Value;
                this.SpeedChanging = false;
            }
        }

        /// <summary>
        /// Same guard for the cutoff pair; trackBarCutOff_ValueChanged performs the redraw.
        /// </summary>
        private void updownCutOff_ValueChanged(object sender, EventArgs e)
        {
            if (!this.SpeedChanging)
            {
                this.SpeedChanging = true;
                this.trackBarCutOff.Value = (int)this.updownCutOff.Value;
                this.SpeedChanging = false;
            }
        }

        /// <summary>
        /// Besides syncing the up-down control, an FFS change either recomputes the cutoff from it
        /// (chkVELNONIX on, chkFromFile off) or redraws. In the first case ExecuteVTTIModel sets
        /// trackBarCutOff.Value, whose own handler redraws when the value actually changes.
        /// </summary>
        private void trackBarFFS_ValueChanged(object sender, EventArgs e)
        {
            if (!this.SpeedChanging)
            {
                this.SpeedChanging = true;
                this.updownFFS.Value = this.trackBarFFS.Value;
                this.SpeedChanging = false;
            }
            if (this.chkVELNONIX.Checked && !this.chkFromFile.Checked)
            {
                this.ExecuteVTTIModel();
            }
            else
            {
                this.DataChanged = true;
                this.chkWavelet.Checked = false;
                this.chkWavelet.Enabled = false;
                this.btnWavelet.Enabled = true;
                if (this.DataImported)
                {
                    DrawCongestionBox();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Cutoff for a per-record free-flow speed: FFS times exp(NormInv(0.001, 0.0343, 0.1123)),
        /// clamped to 15–75. The factor depends only on constants, so between the clamps the result
        /// is proportional to FFS; any product under 15 becomes 15.
        /// </summary>
        private double VTTISpeed(double FFS)
        {
            double cutoff = FFS;
            double factor = Math.Exp(NormInv(0.001, 0.0343, 0.1123));
            cutoff *= factor;
            if (cutoff < 15f)
            {
                cutoff = 15f;
            }
            if (cutoff > 75f)
            {
                cutoff = 75f;
            }
            return cutoff;
        }

        /// <summary>
        /// Applies the same factor as VTTISpeed to the FFS slider, clamped to the cutoff slider's
        /// own Minimum and Maximum so that setting Value cannot throw ArgumentOutOfRangeException.
        /// The result is truncated to int, and the cutoff controls are disabled because the value
        /// is now derived from FFS.
        /// </summary>
        private void ExecuteVTTIModel()
        {
            double cutoff = this.trackBarFFS.Value;
            double factor = Math.Exp(this.NormInv(0.001, 0.0343, 0.1123));
            cutoff *= factor;
            if (cutoff < this.trackBarCutOff.Minimum)
            {
                cutoff = this.trackBarCutOff.Minimum;
            }
            if (cutoff > this.trackBarCutOff.Maximum)
            {
                cutoff = this.trackBarCutOff.Maximum;
            }
            this.trackBarCutOff.Value = (int)cutoff;
            this.trackBarCutOff.Enabled = false;
            this.updownCutOff.Enabled = false;
        }

        /// <summary>
        /// Every cutoff change marks data as changed, resets wavelet state and redraws if data is
        /// loaded, including changes made by ExecuteVTTIModel or by updownCutOff.
        /// </summary>
        private void trackBarCutOff_ValueChanged(object sender, EventArgs e)
        {
            if (!this.SpeedChanging)
            {
                this.SpeedChanging = true;
                this.updownCutOff.Value = this.trackBarCutOff.Value;
                this.SpeedChanging = false;
            }
            this.DataChanged = true;
            this.chkWavelet.Checked = false;
            this.chkWavelet.Enabled = false;
            this.btnWavelet.Enabled = true;
            if (this.DataImported)
            {
                DrawCongestionBox();
                this.Refresh();
            }
        }

        /// <summary>
        /// Switching to Annual clears chkHotspots before redrawing.
        /// </summary>
        private void cmbPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.cmbPeriod.Text == "Annual")
            {
                this.chkHotspots.Checked = false;
            }
            if (this.DataImported)
            {
                DrawCongestionBox();
                this.Refresh();
            }
        }

        /// <summary>
        /// chkProportional switches ComputeAnnualPerformanceMeasures between per-cell and
        /// length-weighted sums.
        /// </summary>
        private void chkProportional_CheckedChanged(object sender, EventArgs e)
        {
            DataChanged = true;
            this.chkWavelet.Checked = false;
            this.chkWavelet.Enabled = false;
            this.btnWavelet.Enabled = true;
            if (DataImported)
            {
                DrawCongestionBox();
                Refresh();
            }
        }

        /// <summary>
        /// Approximates the quantile of a normal distribution with mean Mu and standard deviation
        /// Sigma: a standard-normal z is built from the smaller tail q, then scaled and shifted.
        /// Example: Probability 0.001 gives p = 0.999, q = 0.001, t ≈ 3.717 and z ≈ 3.091, negated
        /// to −3.091 because p &gt; 0.5, so the result is Mu − 3.091 × Sigma.
        /// </summary>
        private double NormInv(double Probability, double Mu, double Sigma)
        {
            double z;
            double q;
            double p = Probability;
            double c0 = 2.515517;
            double c1 = 0.802853;
            double c2 = 0.010328;
            double d1 = 1.432788;
            double d2 = 0.189269;
            double d3 = 0.001308;
            // The median is returned exactly.
            if (p == 0.5)
            {
                return Mu;
            }
            // p becomes the upper-tail probability, and q is set to whichever of p and 1 − p lies
            // below 0.5.
            p = 1.0 - p;
            if ((p > 0.0) & (p < 0.5))
            {
                q = p;
            }
            else
            {
                if (p == 1.0)
                {
                    // A tail of exactly zero is floored to about 1e-7, so that 1/(q*q) stays
                    // finite before the log is taken.
                    q = 9.999999994736442E-08;
                }
                else
                {
                    q = 1.0 - p;
                }
            }
            // t grows as the tail shrinks: q = 0.001 gives sqrt(ln 10^6) ≈ 3.717.
            double t = Math.Sqrt(Math.Log(1.0 / (q*q)));
            z = t - (((c0 + (c1 * t)) + (c2 * (t * t))) / (((1.0 + (d1 * t)) + (d2 * (t * t))) + (d3 * ((t * t) * t))));
            // p above 0.5 means the requested probability was below 0.5, so the quantile lies left
            // of the mean.
            if (p > 0.5)
            {
                z *= -1.0;
            }
            return ((z * Sigma) + Mu);
        }

        /// <summary>
        /// chkVELNONIX toggles the derived cutoff. With it on and chkFromFile off, the cutoff is
        /// computed from the FFS slider and the FFS controls are enabled; any other combination is
        /// treated like other setting changes and redrawn.
        /// </summary>
        private void chkVTTI_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkVELNONIX.Checked && !this.chkFromFile.Checked)
            {
                this.ExecuteVTTIModel();
                this.trackBarFFS.Enabled = true;
                this.updownFFS.Enabled = true;
            }
            else
            {
                this.DataChanged = true;
                this.chkWavelet.Checked = false;
                this.chkWavelet.Enabled = false;
                this.btnWavelet.Enabled = true;
                if (this.DataImported)
                {
                    DrawCongestionBox();
                    Refresh();
                }
            }
        }


        /// <summary>
        /// Same branching as chkVTTI_CheckedChanged, since the derived cutoff depends on both
        /// boxes.
        /// </summary>
        private void chkFromFile_CheckedChanged(object sender, EventArgs e)
        {
            if (this.chkVELNONIX.Checked && !this.chkFromFile.Checked)
            {
                this.ExecuteVTTIModel();
                this.trackBarFFS.Enabled = true;
                this.updownFFS.Enabled = true;
            }
            else
            {
                this.DataChanged = true;
                this.chkWavelet.Checked = false;
                this.chkWavelet.Enabled = false;
                this.btnWavelet.Enabled = true;
                if (this.DataImported)
                {
                    DrawCongestionBox();
                    this.Refresh();
                }
            }
            
        }

       
        private void btnOff_Click(object sender, EventArgs e)
        {
            this.checkBox000.Checked = false;
            this.checkBox100.Checked = false;
            this.checkBox200.Checked = false;
            this.checkBox300.Checked = false;
            this.checkBox400.Checked = false;
            this.checkBox500.Checked = false;
            this.checkBox600.Checked = false;
            this.checkBox700.Checked = false;
            this.checkBox800.Checked = false;
            this.checkBox900.Checked = false;
            this.checkBox1000.Checked = false;
            this.checkBox1100.Checked = false;
            this.checkBox1200.Checked = false;
            this.checkBox1300.Checked = false;
            this.checkBox1400.Checked = false;
            this.checkBox1500.Checked = false;
            this.checkBox1600.Checked = false;
            this.checkBox1700.Checked = false;
            this.checkBox1800.Checked = false;
            this.checkBox1900.Checked = false;
            this.checkBox2000.Checked = false;
            this.checkBox2100.Checked = false;
            this.checkBox2200.Checked = false;
            this.checkBox2300.Checked = false;
        }

        
        /// <summary>
        /// Limits keystrokes to digits 0–9 and backspace (code 8); any other key is replaced by
        /// character 0 and marked handled, so the box receives nothing.
        /// </summary>
        private void txtBNVolume_KeyPress(object sender, KeyPressEventArgs e)
        {
            short key = Convert.ToInt16(Convert.ToInt32(e.KeyChar));
            if ((((key < Convert.ToInt32(Char.Parse("0"))) | (key > Convert.ToInt32(Char.Parse("9"))))) & (key != 8))
            {
                key = 0;
            }
            e.KeyChar = Convert.ToChar(key);
            if (key == 0)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Empty, below 10 or above 20000 all reset the volume to 3600. The empty test comes first,
        /// so Convert.ToInt32 never sees an empty string.
        /// </summary>
        private void txtBNVolume_Leave(object sender, EventArgs e)
        {
            if (this.txtBNVolume.Text == "")
            {
                this.txtBNVolume.Text = "3600";
            }
            if (Convert.ToInt32(this.txtBNVolume.Text) < 10)
            {
                this.txtBNVolume.Text = "3600";
            }
            if (Convert.ToInt32(this.txtBNVolume.Text) > 20000)
            {
                this.txtBNVolume.Text = "3600";
            }
            this.DataChanged = true;
            this.chkWavelet.Checked = false;
            this.chkWavelet.Enabled = false;
            this.btnWavelet.Enabled = true;
            if (this.DataImported)
            {
                DrawCongestionBox();
                this.Refresh();
            }
        }

        /// <summary>
        /// Same reset scheme for the maximum delay: empty, under 100 or over 500000 becomes 10000.
        /// Unlike the volume box, this triggers no redraw.
        /// </summary>
        private void txtMaxDelay_Leave(object sender, EventArgs e)
        {
            if (this.txtMaxDelay.Text == "")
            {
                this.txtMaxDelay.Text = "10000";
            }
            if (Convert.ToInt32(this.txtMaxDelay.Text) < 100)
            {
                this.txtMaxDelay.Text = "10000";
            }
            if (Convert.ToInt32(this.txtMaxDelay.Text) > 500000)
            {
                this.txtMaxDelay.Text = "10000";
            }
        }


        /// <summary>
        /// The warning appears only when the box becomes checked; the redraw follows either way.
        /// </summary>
        private void chkTypical_CheckedChanged(object sender, EventArgs e)
        {
            DataChanged = true;
            this.chkWavelet.Checked = false;
            this.chkWavelet.Enabled = false;
            this.btnWavelet.Enabled = true;
            if (this.chkTypical.Checked)
            {
                iResponse = ((short)Interaction.MsgBox("Warning: If Period is switched to Annual, this feature will require maximum computation time to draw a typical heat map, based on all INRIX data in memory", MsgBoxStyle.OkOnly, null));
            }
            if (this.DataImported)
            {
                DrawCongestionBox();
                this.Refresh();
            }
        }


        /// <summary>
        /// Unlike other settings, this does not reset wavelet state; it only redraws with the
        /// wavelet cutoff switched on or off. Handlers that uncheck a checked chkWavelet also
        /// trigger it.
        /// </summary>
        private void chkWavelet_CheckedChanged(object sender, EventArgs e)
        {
            DataChanged = true;
            if (this.DataImported)
            {
                DrawCongestionBox();
                this.Refresh();
            }
        }


        /// <summary>
        /// On confirmation, rebuilds Wavelet with a placeholder plus one entry per TMC, then
        /// switches percentile and period. ImportingWaveletData is true while cmbPercentile and
        /// cmbPeriod are set, so any redraw their handlers run in that window skips the wavelet
        /// cutoff in ComputeAnnualPerformanceMeasures. Finally chkWavelet becomes usable, and
        /// btnWavelet stays disabled until another setting change re-enables it.
        /// </summary>
        private void btnWavelet_Click(object sender, EventArgs e)
        {
            iResponse = ((short)Interaction.MsgBox("To import the wavelet data, the program must switch to 0th percentile annual data. Import wavelet data now?", MsgBoxStyle.OkCancel, null));
            if (iResponse == ((double)MsgBoxResult.Cancel))
            {
                // Cancelling only unchecks chkWavelet; Wavelet is left as it was.
                this.chkWavelet.Checked = false;
            }
            else
            {
                this.ImportingWaveletData = true;
                this.Wavelet.Clear();
                this.Wavelet.Add(new WaveletData());
                for (int i = 1; i <= (RelevantTMC.Count - 1); i++)
                {
                    if (this.ImportingWaveletData)
                    {
                        this.Wavelet.Add(new WaveletData());
                        // maxspeed 0 makes the cutoff rules above choose −1 for that TMC whenever
                        // the wavelet option is active.
                        this.Wavelet[i].maxspeed = 0;
                    }
                }
                this.cmbPercentile.Text = "50th";
                this.cmbPeriod.Text = "Annual";
                this.ImportingWaveletData = false;
                this.chkWavelet.Enabled = true;
                this.btnWavelet.Enabled = false;
            }
        }

        // handle click on map
        private void Form1_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks are ignored for Annual Variability views and before any data is imported.
            if ((this.cmbPeriod.Text != "Annual") || (this.cmbMOE.Text != "Variability"))
            {
                if (this.DataImported)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        Form2 F2;
                        System.Drawing.Point location = Cursor.Position;
                        // Only a left click whose screen position, measured from the form's outer
                        // top-left corner, falls within x 587–875 and y 80–368 opens the detail
                        // window.
                        if ((location.X - this.Left) <= 875)
                        {
                            location = Cursor.Position;
                            if ((location.X - this.Left) >= 587)
                            {
                                location = Cursor.Position;
                                if ((location.Y - this.Top) >= 80)
                                {
                                    if ((Cursor.Position.Y - this.Top) <= 368)
                                    {
                                        // b2 is saved under tempPath with dc.count in the file
                                        // name, so each click writes a separate file.
                                        string sFile = this.tempPath + @"\temp\map" + dc.count + ".bmp";
                                        this.b2.Save(sFile, ImageFormat.Bmp);
                                        // X2 and X4 are midpoints between label values: lblX1 0
                                        // and lblX3 10 give X2 5. For "All days" only the centre
                                        // label is passed and the others are blank.
                                        if (this.lblX3.Text != "All days")
                                        {
                                            dc.X1 = this.lblX1.Text.ToString();
                                            dc.X2 = ((Convert.ToDouble(this.lblX1.Text) + Convert.ToDouble(this.lblX3.Text)) / 2.0).ToString();
                                            dc.X3 = this.lblX3.Text.ToString();
                                            dc.X4 = ((Convert.ToDouble(this.lblX3.Text) + Convert.ToDouble(this.lblX5.Text)) / 2.0).ToString();
                                            dc.X5 = this.lblX5.Text.ToString();
                                        }
                                        else
                                        {
                                            dc.X1 = "";
                                            dc.X2 = "";
                                            dc.X3 = this.lblX3.Text.ToString();
                                            dc.X4 = "";
                                            dc.X5 = "";
                                        }
                                       
                                        dc.Y1 = this.lblY1.Text.ToString();
                                        dc.Y2 = this.lblY2.Text.ToString();
                                        dc.Y3 = this.lblY3.Text.ToString();
                                        dc.Y4 = this.lblY4.Text.ToString();
                                        dc.Y5 = this.lblY5.Text.ToString();
                                        dc.rows = rows;
                                        // count increases only after Form2 is shown, so the next
                                        // click saves under a new file name.
                                        F2 = new Form2(dc);
                                        F2.Show();
                                        dc.count++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        private void Form1_MouseEnter(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a TMC-by-record speed matrix: row i − 1 holds, in record order, every INRIX speed
        /// whose tmc_code matches RelevantTMC[i]. wdmatrix keeps each value's record index so
        /// processToOriginal can write results back. The smoothed matrix is returned, and
        /// matrixrowsize and matrixcolsize are set for later use.
        /// </summary>
        private double[,] processToWmatrix()
        {
            int countofTMCid = RelevantTMC.Count;
            for (int i = 1; i < countofTMCid; i++)
            {
                List<wdata> temp = new List<wdata>();
                for (int j = 0; j < INRIX.Count; j++)
                {
                    if (RelevantTMC[i].id == INRIX[j].tmc_code)
                    {
                        wdata newdata = new wdata();
                        newdata.index = j;
                        newdata.speed = INRIX[j].speed;
                        temp.Add(newdata);
                    }
                }
                // Rows are read back by position (wdmatrix[i − 1] for TMC i), so wdmatrix has to
                // be empty when this starts. With no TMC after index 0, wdmatrix stays empty and
                // Max throws InvalidOperationException.
                wdmatrix.Add(temp);
            }

            // The column count is taken from the TMC with the most records, and shorter rows are
            // padded with zeros.
            double[,] matrix = new double[countofTMCid - 1, wdmatrix.Max(r => r.Count)];
            for (int i = 1; i < countofTMCid; i++)
            {
                for (int j = 0; j < wdmatrix[i - 1].Count; j++)
                {
                    matrix[i - 1, j] = wdmatrix[i - 1][j].speed;
                }
            }

            double[,] wmatrix = this.Wavelet_Function(matrix);
            matrixrowsize = countofTMCid - 1;
            // matrixcolsize is the first TMC's record count, not the padded width of matrix.
            matrixcolsize = wdmatrix[0].Count;
            return wmatrix;
        }

        /// <summary>
        /// Writes each smoothed value back to the INRIX record it came from, using the indices
        /// stored in wdmatrix; padding cells beyond a row's own count are never read. The speed
        /// field is overwritten in place, so later threshold tests see smoothed speeds.
        /// </summary>
        private void processToOriginal(double[,] wm)
        {
            for (int i = 0; i < matrixrowsize; i++) //rows of new input matrix
            {
                for (int j = 0; j < wdmatrix[i].Count(); j++)//cols
                {
                    int index = wdmatrix[i][j].index;
                    INRIX[index].speed = wm[i, j]; 
                }
            }
    

            //output to output.csv
            int countofTMCid = RelevantTMC.Count;
            List<List<string>> dataprocessed = new List<List<string>>();
            // When outputcheck is set, output.csv in the current working directory is replaced
            // with one line per TMC listing its speeds in record order.
            if (outputcheck)
            {
                var csv = new StreamWriter("output.csv");
                for (int i = 1; i < countofTMCid; i++)
                {
                    List<string> temp = new List<string>();
                    for (int j = 0; j < INRIX.Count; j++)
                    {
                        if (RelevantTMC[i].id == INRIX[j].tmc_code)
                        {
                            temp.Add(INRIX[j].speed.ToString());
                        }
                    }
                    dataprocessed.Add(temp);
                }

                var sep = ',';
                dataprocessed.ForEach(line =>
                {
                    // A value containing a comma, such as "12,5" from a culture with a decimal
                    // comma, is written as "12\,5" so the comma is not read as a separator.
                    var outputro = line.Select(c => c.Contains(sep) ? c.Replace(sep.ToString(), "\\" + sep) : c).ToArray();
                    csv.WriteLine(string.Join(sep.ToString(), outputro));
                });
                csv.Close();
            }
        }


        /// <summary>
        /// Creates a CIA object and runs CongestionIdentification_Arterial; nothing is returned or
        /// read back here.
        /// </summary>
        private void WaveletDll_function()
        {
            CIA obj = new CIA();
            obj.CongestionIdentification_Arterial();
        }
 
        /// <summary>
        /// Smooths the matrix in place and returns the same array. Each cell becomes the sum of
        /// itself and up to four following cells in its row divided by 5, plus one fifth of a
        /// coefficient chosen by column position. A j % 10 of 0–4 selects Lo_D[j % 10] and 5–9
        /// selects Hi_D[j % 10 − 5], so only the first five entries of each list are used.
        /// </summary>
        private  double[,] Wavelet_Function(double[,] wmatrix)
        {
            Lo_D.Add(0.035226291882101);
            Lo_D.Add(-0.085441273882241);
            Lo_D.Add(-0.135011020010391);
            Lo_D.Add(0.459877502119331);
            Lo_D.Add(0.806891509313339);
            Lo_D.Add(0.332670552950957);

            Hi_D.Add(-0.332670552950957);
            Hi_D.Add(0.806891509313339);
            Hi_D.Add(-0.459877502119331);
            Hi_D.Add(-0.135011020010391);
            Hi_D.Add(0.085441273882241);
            Hi_D.Add(0.035226291882101);
            // Rows are processed left to right, and each cell reads only itself and later columns,
            // so every sum uses values not yet overwritten.
            for (int i = 0; i < wmatrix.GetLength(0); i++)
            {
                for (int j = 0; j < wmatrix.GetLength(1); j++)
                {
                    double sum = 0;
                    // Near the row's end the window is cut short but still divided by 5: in a
                    // 100-column row, column 98 sums columns 98 and 99 only.
                    for (int m = 0; m < 5; m++)
                    {
                        if (j + m == wmatrix.GetLength(1))
                        {
                            break;
                        }
                        int index = j + m;
                        sum = sum + wmatrix[i, index];
                    }
                    int y = j % 10;
                    if (y < 5)          //low
                    {
                        wmatrix[i, j] = sum / 5 + Lo_D[y] / 5;
                    }
                    else           //high
                    {
                        wmatrix[i, j] = sum / 5 + Hi_D[y - 5] / 5;
                    }
                }
            }
           
            return wmatrix;
        }
    }
}
