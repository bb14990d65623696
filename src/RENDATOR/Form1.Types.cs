/*
 * Declares plain data holders nested in the partial Form1, and comparers that sort AnnualData
 * records from largest to smallest on one chosen metric. The holders keep state in public fields
 * and lists. Nothing here fills them or calls the comparers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.CompilerServices;

namespace RENDATOR
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Static, so one list is shared by every Form1 instance and lives as long as the program;
        /// both lists start empty.
        /// </summary>
        public static List<int> timeslices = new List<int>();
        public static List<int> timeindices = new List<int>();

        #region Classes

        /// <summary>
        /// Metrics are grouped by the suffixes X, Y and Z. DurationX and the X doubles, except
        /// SpeedDropX, are the fields the comparers below can sort by.
        /// </summary>
        public class AnnualData
        {
            public int DurationX;
            public double IntensityX;
            public double VariabilityX;
            public double ExtentX;
            public double SpeedDropX;
            public double VehDelayX;

            public int DurationY;
            public int ExtentY;

            public int DurationZ;
            public double ExtentZ;

            public string Date;
        }

        public class INRIXData
        {
            public string tmc_code;
            public string measurement_tstamp;
            public double speed;
            public double reference_speed;
        }

        public class TMCData
        {
            public string id;
            public string direction;
            public double length;
            public double clength;
        }

        public class TypicalData
        {
            public int redscore;
            public int yellowscore;
            public int bluescore;
        }

        public class TypicalTMC
        {
            /// <summary>
            /// Starts as an empty list rather than null, so callers can add entries right after
            /// construction.
            /// </summary>
            public List<TypicalData> TypicalDI = new List<TypicalData>();
        }

        /// <summary>
        /// The three int fields start at zero and the three lists start empty, so a new instance
        /// can be filled without a null check.
        /// </summary>
        public class DurationData
        {
            public int curDuration;
            public int maxDuration;
            public int endDuration;
            public List<bool> timeintervals = new List<bool>();
            public List<double> speeddrop = new List<double>();
            public List<double> vehdelay = new List<double>();
        }

        public class ZenteRexData
        {
            public List<double> newspeeds = new List<double>();
        }

        public class WaveletData
        {
            public double maxspeed;
        }
        #endregion
        #region Sorting 
        /// <summary>
        /// IComparer classes for sorting annual data in descending order
        /// </summary>

        public class wdata
        {
            public double speed;
            public int index;
        }

        /// <summary>
        /// The parameters are named in reverse, so the second argument's value is compared with the
        /// first's, which gives descending order. With DurationX values 5 and 3, Compare(five,
        /// three) returns 3.CompareTo(5) = -1, so the 5 record sorts first. Each comparer below
        /// follows the same pattern on its own field.
        /// </summary>
        class DurationXSort : IComparer<AnnualData> 
        {
            public int Compare(AnnualData day2, AnnualData day1) 
            {
                return day1.DurationX.CompareTo(day2.DurationX);
            }
        }

        class IntensityXSort : IComparer<AnnualData>
        {
            public int Compare(AnnualData day2, AnnualData day1)
            {
                // Double.CompareTo ranks NaN below every number, so in this descending order a
                // record with NaN sorts last.
                return day1.IntensityX.CompareTo(day2.IntensityX);
            }
        }

        class VariabilityXSort : IComparer<AnnualData>
        {
            public int Compare(AnnualData day2, AnnualData day1)
            {
                return day1.VariabilityX.CompareTo(day2.VariabilityX);
            }
        }

        class ExtentXSort : IComparer<AnnualData>
        {
            public int Compare(AnnualData day2, AnnualData day1)
            {
                return day1.ExtentX.CompareTo(day2.ExtentX);
            }
        }

        class VehDelayXSort : IComparer<AnnualData>
        {
            public int Compare(AnnualData day2, AnnualData day1)
            {
                return day1.VehDelayX.CompareTo(day2.VehDelayX);
            }
        }
        #endregion

        /// <summary>
        /// Has the same layout as DurationData, but with double current, max and end values and no
        /// speed or delay lists.
        /// </summary>
        public class ExtentData
        {
            public double curExtent;
            public double maxExtent;
            public double endExtent;
            public List<bool> timeintervals = new List<bool>();
        }
    }
}
