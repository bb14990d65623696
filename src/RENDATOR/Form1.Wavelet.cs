/*
 * Each row of a jagged wdata matrix goes through a per-row routine over two windows, one starting
 * at column 0 and one ending at the last column, and the speed values in those windows are written
 * back into the matrix. Each window's width is the largest power of two not above the column
 * count. wavedec loads a fixed six-tap filter pair into the shared Lo_D and Hi_D lists and calls
 * dwt_x and dwt_d once per level. The form handlers set the cursor over a fixed area, open a help
 * form and dispose components.
 */
using System;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms.ToolTips;
using GMap.NET;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using System.Linq;
using Microsoft.VisualBasic;



namespace RENDATOR
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region "Wavelet"
        private wdata[][] Wavelet_f(wdata[][] wmatrix)
        {
            // The column count comes from row 0 only, so every row must be at least that long for
            // the window indexes to stay in range.
            int rows = wmatrix.GetLength(0);
            int cols = rows > 0 ? wmatrix[0].Length : 0;
            // Both variables refer to the same arrays as wmatrix, so replace writes into the
            // caller's matrix, not into a copy.
            wdata[][] wmatrix_new = wmatrix;
            wdata[][] wmatrix_tmp = wmatrix;
            for (int i = 0; i < rows; i++)
            {
                var log2cols = Math.Floor(Math.Log(cols, 2));
                // For 100 columns, Log gives about 6.64, the floor is 6 and cols_s is 64, so the
                // windows are 0 to 63 and 36 to 99, overlapping in 36 to 63. For 64 columns both
                // windows are 0 to 63.
                var cols_s = power(2, log2cols);
                wdata[][] wmatrix_c;
                wmatrix_c = WaveletThresholdingBirgeMassart_ST_Com(wmatrix_tmp, i, 0, cols_s - 1);
                wmatrix_new = replace(wmatrix_new, wmatrix_c, 0, cols_s - 1, i);
                wmatrix_c = WaveletThresholdingBirgeMassart_ST_Com(wmatrix_tmp, i, cols - cols_s, cols - 1);
                wmatrix_new = replace(wmatrix_new, wmatrix_c, cols - cols_s, cols - 1, i);
            }

            return wmatrix_new;
        }

        private wdata[][] WaveletThresholdingBirgeMassart_ST_Com(wdata[][] wmatrix, int i, int start, int end)
        {
            wdata[] wrow = wmatrix[i];
            wrow = wavedec(wrow, 5);
            return wmatrix;
        }
        private wdata[][] replace(wdata[][] wmatrix1, wdata[][] wmatrix2, int start, int end, int rowid)
        {
            // Columns run from start to end, both included; the callers pass the last column.
            for (int i = start; i <= end; i++)
            {
                // Only speed is copied; other fields of the target elements keep their values, and
                // the target is changed in place as well as returned.
                wmatrix1[rowid][i].speed = wmatrix2[rowid][i].speed;
            }
            return wmatrix1;
        }
        private wdata[] wavedec(wdata[] wrow, int level)
        {
            // The shared lists are emptied first, so each call's filters hold six coefficients.
            Lo_D.Clear();
            Hi_D.Clear();
            Lo_D.Add(0.035226291882101);
            Lo_D.Add(-0.085441273882241);
            Lo_D.Add(-0.135011020010391);
            Lo_D.Add(0.459877502119331);
            Lo_D.Add(0.806891509313339);
            Lo_D.Add(0.332670552950957);
            // Hi_D is Lo_D reversed with every other sign flipped, starting negative.
            Hi_D.Add(-0.332670552950957);
            Hi_D.Add(0.806891509313339);
            Hi_D.Add(-0.459877502119331);
            Hi_D.Add(-0.135011020010391);
            Hi_D.Add(0.085441273882241);
            Hi_D.Add(0.035226291882101);
            var N = wrow.Length;
            double[] L = new double[level + 1];
            L[level] = N;
            for (int i = 0; i < level; i++)
            {
                wrow = dwt_x(wrow, Lo_D, Hi_D);
                dwt_d(wrow, Lo_D, Hi_D);
            }
            return wrow;
        }

        private wdata[] dwt_x(wdata[] wrow, List<double> Lo_D, List<double> Hi_D)
        {
            for (int i = 0; i < wrow.Count(); i++)
            {
            }
            return wrow;
        }



        private wdata[] dwt_d(wdata[] wrow, List<double> Lo_D, List<double> Hi_D)
        {
            for (int i = 0; i < wrow.Count(); i++)
            {
            }
            return wrow;
        }
        /// <summary>
        /// The power is built by repeated multiplication: power(2, 6) multiplies 1 by 2 six times
        /// to give 64, and a zero or negative exponent gives 1.
        /// </summary>
        private int power(int b, double p)
        {
            if (p == 0)
            {
                return 1;
            }
            int result = 1;
            for (int i = 0; i < p; i++)
            {
                result = result * b;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Changes the cursor when it is over the speed data
        /// </summary>
        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            // With Variability and Annual selected, the cursor stays default whatever the position
            // or import state.
            if (cmbMOE.Text == "Variability" & cmbPeriod.Text == "Annual")
            { this.Cursor = Cursors.Default; }
            else
            {
                if (DataImported)
                {
                    // The area is measured from the window's outer corner, title bar included, and
                    // covers 587 to 875 across and 80 to 368 down, edges included.
                    if (((Cursor.Position.X - this.Left) <= 875) & ((Cursor.Position.X - this.Left) >= 587) & ((Cursor.Position.Y - this.Top) >= 80) & ((Cursor.Position.Y - this.Top) <= 368))
                        this.Cursor = Cursors.Hand;
                    else
                        this.Cursor = Cursors.Default;
                }
                else
                    this.Cursor = Cursors.Default;
            }

        }

        private void Form1_HelpButtonClicked(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Each click shows a new non-modal Form3, so several help windows can be open at once.
            Form3 HelperInfo = new Form3();
            HelperInfo.Show();
        }

        protected override void Dispose(bool disposing)
        {
            // components is released only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

       
    }





}
