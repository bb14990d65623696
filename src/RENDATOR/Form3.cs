/*
 * Builds the help window as a single label filled with fixed instructions. The instructions cover
 * import, the date, hour and month filters, the two colouring modes, the annual centile period,
 * the detail view, and the W and Esc keys.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RENDATOR
{
    /// <summary>
    /// The help window that F1 and the title bar's Help button open.
    /// </summary>
    public class Form3 : Form
    {
        public Form3()
        {
            this.Text = "Help";
            this.Icon = FENNORIX.Properties.Resources.Facilities;
            this.ClientSize = new Size(520, 230);
            // A label made in code does not size itself. With Dock Fill, its text wraps at the
            // window width, and text past the 230-pixel client height is cut off.
            this.Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(10),
                Text = "Import reads the TMC file and the Readings file for the chosen direction.\n\n" +
                    "Date, hours and months choose the records shown. Bottleneck mode colours speeds below the cutoff red; " +
                    "Congestion mode colours speeds below 30% of the free-flow speed red and below 50% yellow.\n\n" +
                    "Period Annual ranks the days by the chosen measure and shows the day at the chosen centile.\n\n" +
                    "Click the box to open the detail view with its map. W writes wavelet.csv beside the program. Esc exits."
            });
        }
    }
}
