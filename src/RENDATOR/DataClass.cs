using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using GMap.NET;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;

namespace RENDATOR {
    /// <summary>
    /// defines attributes and types for data that will be used later on within the program. This will be the different colums of information that will included within the excel/csv workbook.
    /// </summary>
    public class DataClass{
        /// <summary>
        /// number of rows
        /// </summary>
        public int count;
        /// <summary>
        /// Y data column values
        /// </summary>
        public string Y1, Y2, Y3, Y4, Y5;
        /// <summary>
        /// X data column values
        /// </summary>
        public string X1, X2, X3, X4, X5;
        /// <summary>
        /// The rows of the csv
        /// </summary>
        public List<CSVrow> rows;
    }
    /// <summary>
    /// this is what each row in the excel/csv document will be like based on the data.
    /// </summary>
    public class CSVrow {
        public double id;//This will display the number for each row in the CSV
        public string desc;//This will be where the user can enter a description for the row in the CSV
        public double slat; //This is the start lattitude in the CSV
        public double slon;//This is the start longitude in the CSV
        public double elat;//This is the end lattitude
        public double elon; //This is the end longitude
        /// <summary>
        /// Length of this segment alone, between its start and end points.
        /// </summary>
        public double length;
        /// <summary>
        /// Cumulative length up to and including this row, so segments of 2.5 and 1.5 give 2.5 then
        /// 4.0. Nothing in this class keeps it in step with length, so whatever fills the rows must
        /// add them.
        /// </summary>
        public double clength;
    }
}
