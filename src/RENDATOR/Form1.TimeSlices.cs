using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENDATOR
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The hour boxes in hour order, 12 am first.
        /// </summary>
        private CheckBox[] HourBoxes()
        {
            return new CheckBox[] { checkBox000, checkBox100, checkBox200, checkBox300, checkBox400, checkBox500,
                checkBox600, checkBox700, checkBox800, checkBox900, checkBox1000, checkBox1100,
                checkBox1200, checkBox1300, checkBox1400, checkBox1500, checkBox1600, checkBox1700,
                checkBox1800, checkBox1900, checkBox2000, checkBox2100, checkBox2200, checkBox2300 };
        }

        /// <summary>
        /// Number of selected hours; hours whose box is not ticked count zero.
        /// </summary>
        private int NumberOfHours()
        {
            return Array.FindAll(HourBoxes(), c => c.Checked).Length;
        }

        /// <summary>
        /// Fills timeslices with the HHMM start of every time slice of the selected hours, in
        /// order, so slice k starts at timeslices[k]. Hours 7 and 8 at 15 minutes give 700, 715,
        /// 730, 745, 800, 815, 830 and 845.
        /// </summary>
        private void InitializeTimeSlices()
        {
            timeslices.Clear();
            CheckBox[] hours = HourBoxes();
            for (int h = 0; h < 24; h++)
            {
                for (int m = 0; hours[h].Checked && m + timeresolution <= 60; m += timeresolution)
                {
                    timeslices.Add(h * 100 + m);
                }
            }
        }

        /// <summary>
        /// The 0-based slice among the selected hours that holds the time HHMM, or -1 when its
        /// hour is not selected. With hours 7 and 8 at 15 minutes, 845 gives 7 and 910 gives -1.
        /// </summary>
        private int timesliceindex(int hhmm)
        {
            int k = timeslices.BinarySearch(hhmm);
            if (k < 0)
            {
                k = ~k - 1;
            }
            return (k >= 0 && timeslices[k] / 100 == hhmm / 100) ? k : -1;
        }

        /// <summary>
        /// True when the hour of record i is selected.
        /// </summary>
        private bool CheckTime(int i)
        {
            return timesliceindex(Convert.ToInt32(INRIX[i].measurement_tstamp.Substring(11, 2) + INRIX[i].measurement_tstamp.Substring(14, 2))) >= 0;
        }

        /// <summary>
        /// The empty box, blue, on the form's 288 px square and on its 750 px copy; congested
        /// cells are painted over it.
        /// </summary>
        private void DrawInitialBox()
        {
            g1.FillRectangle(Brushes.Blue, 580, 50, 288, 288);
            g2.FillRectangle(Brushes.Blue, 0, 0, 750, 750);
        }

        /// <summary>
        /// The bottom of the time axis: the first selected hour (0 when none is selected).
        /// </summary>
        private void SetLowestLabel()
        {
            lowestlabelvalue = Math.Max(0, Array.FindIndex(HourBoxes(), c => c.Checked));
            lblY1.Text = lowestlabelvalue.ToString("00") + ":00";
        }

        /// <summary>
        /// The top of the time axis: the end of the last selected hour, so 6 to 8 am gives 09:00.
        /// </summary>
        private void SetHighestLabel()
        {
            highestlabelvalue = Array.FindLastIndex(HourBoxes(), c => c.Checked) + 1;
            lblY5.Text = highestlabelvalue.ToString("00") + ":00";
        }
    }
}
