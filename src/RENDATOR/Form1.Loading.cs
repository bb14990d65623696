/*
 * Loads the traffic data behind the form. At startup it finds a readings file and a TMC
 * identification file, either beside the application or through two open dialogs, and exits the
 * application if either is refused or missing. The TMC loaders turn the TMC file's rows for the
 * direction in cmbDirection into rows, TMC and RelevantTMC, with running corridor lengths.
 * LoadCSVOutputData then streams the readings file and keeps only lines whose 9-character code
 * matches a RelevantTMC id; kept readings fill INRIX, and each change of date adds an entry to
 * cmbDate and timeindices. TMCReadError links the two steps: the TMC loader sets it on bad input
 * and the readings loader returns at once while it is set, so the TMC file must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CIwithMCR;
using Microsoft.VisualBasic;
using static Microsoft.VisualBasic.Conversion;
using static Microsoft.VisualBasic.FileSystem;
using static Microsoft.VisualBasic.Interaction;
using static Microsoft.VisualBasic.Strings;

namespace RENDATOR
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only builds the designer controls; the bitmaps, file names and combo defaults are set
		/// later by Form1_Load.
		/// </summary>
		public Form1()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Off-screen buffers made in Form1_Load: b1 takes the form's size at load time and b2 is a
		/// fixed 750 by 750 pixels. g1 and g2 draw into them, so all four are null until the Load
		/// event has run.
		/// </summary>
		private Bitmap b1;
		private Bitmap b2;
		private Graphics g1;
		private Graphics g2;
		public Bitmap img;
		/// <summary>
		/// Returns only leaf controls: a container with children is searched but not added itself,
		/// while a container with no children counts as a leaf. For a GroupBox holding two
		/// CheckBoxes and an empty Panel, the result is the two CheckBoxes and the Panel.
		/// </summary>
		public List<Control> FindAllControls(Control container)
		{
			List<Control> ctrlList = new List<Control>();
			FindAllControls(container, ctrlList);
			return ctrlList;
		}
		/// <summary>
		/// Depth-first helper that appends to the one shared list in the order controls appear in
		/// each Controls collection.
		/// </summary>
		private void FindAllControls(Control container, IList<Control> ctrlList)
		{
			foreach (Control ctrl in container.Controls)
			{
				if (ctrl.Controls.Count == 0)
				{
					ctrlList.Add(ctrl);
				}
				else
				{
					FindAllControls(ctrl, ctrlList);
				}
			}
		}
		/// <summary>
		/// Set in Form1_Load to the user's ApplicationData folder, under which a temp subfolder is
		/// created if absent.
		/// </summary>
		public string tempPath;
		public bool arterial;
		public bool outputcheck;
		public int lowestlabelvalue;
		public int highestlabelvalue;
		public double corridorlength;
		public bool DataImported;
		public bool WaveletDataImported;
		public bool ImportingWaveletData;
		public bool DataChanged;
		public bool ProgramAbort;
		public bool RedrawBoxOnly;
		/// <summary>
		/// Set by the TMC loaders and by LoadCSVOutputData when input is rejected;
		/// LoadCSVOutputData returns at once while it is true, and no code in this file sets it
		/// back to false.
		/// </summary>
		public bool TMCReadError;
		public bool SpeedChanging;
		/// <summary>
		/// Set once any kept reading has a reference speed strictly between 10 and 90; it decides
		/// whether chkFromFile is enabled after import.
		/// </summary>
		public bool RefSpeedsExist;
		/// <summary>
		/// SkipAvgSpeeds and RefSpeedsLast come from the readings header and tell the parser which
		/// columns follow the speed; this file only ever sets them to true.
		/// </summary>
		public bool SkipAvgSpeeds;
		public bool RefSpeedsLast;
		/// <summary>
		/// Raised by the W key once enough readings and segments are loaded; no code in this file
		/// clears it.
		/// </summary>
		public bool MatrixPrint;
		public bool waveimport;
		public bool ZenteRexImport;
		private List<AnnualData> Annual = new List<AnnualData>();
		private List<TypicalTMC> TypicalT = new List<TypicalTMC>();
		/// <summary>
		/// INRIX, TMC, RelevantTMC and ZenteRex are each reset with an empty element at index 0, so
		/// the record read on pass i of a loader sits at index i and the loops start at 1.
		/// </summary>
		private List<INRIXData> INRIX = new List<INRIXData>();
		private List<TMCData> TMC = new List<TMCData>();
		private List<TMCData> RelevantTMC = new List<TMCData>();
		private List<DurationData> Duration = new List<DurationData>();
		private List<ZenteRexData> ZenteRex = new List<ZenteRexData>();
		private List<WaveletData> Wavelet = new List<WaveletData>();
		private List<ExtentData> Extent = new List<ExtentData>();
		public List<List<wdata>> wdmatrix = new List<List<wdata>>();
		public DataClass dc = new DataClass();
		private List<double> Lo_D = new List<double>();
		private List<double> Hi_D = new List<double>();
		public bool mouseenter = true;
		public ToolTip tt = new ToolTip();
		/// <summary>
		/// Starts at 60 and drops to the smallest positive number found in characters 25 and 26 of
		/// a kept reading; 00 there is ignored by the greater-than-zero test. Readings with 00, 15,
		/// 30 and 45 in those places leave it at 15.
		/// </summary>
		public int timeresolution = 60;
		public static short iResponse;
		/// <summary>
		/// Set in Form1_Load and always ending in a backslash, so the fixed file names can be
		/// appended directly; the file name fields stay empty until a file is found or chosen.
		/// </summary>
		public static string applicationpath;
		public static string MainFilename;
		public static string TMCFilename;
		public static string MainFilepath;
		public static string TMCFilepath;
		public static string ZenteRexFilename;
		public int matrixrowsize;
		public int matrixcolsize;
		/// <summary>
		/// Filled by the TMC loaders with one CSVrow per direction-matching line. Its clength is
		/// the running total including the row's own length, while RelevantTMC's clength is the
		/// total before the segment: lengths 0.5, 1.2 and 0.3 give 0.5, 1.7, 2.0 here and 0, 0.5,
		/// 1.7 there.
		/// </summary>
		public List<CSVrow> rows;
		private IContainer components;
		private Button btnImport;
		private Label lblImport;
		private GroupBox groupBox1;
		private ComboBox cmbDirection;
		private ComboBox cmbDate;
		private GroupBox groupBoxSpatiotemporal;
		private GroupBox groupBox3;
		private Label label1;
		private Label label2;
		private Label label7;
		private Label label6;
		private Label label5;
		private Label label4;
		private ComboBox cmbPeriod;
		private Label label8;
		private Label label10;
		private Label label9;
		private TrackBar trackBarCutOff;
		private TrackBar trackBarFFS;
		private CheckBox chkJan;
		private CheckBox chkFeb;
		private CheckBox chkMar;
		private CheckBox chkJun;
		private CheckBox chkMay;
		private CheckBox chkApr;
		private CheckBox chkDec;
		private CheckBox chkNov;
		private CheckBox chkOct;
		private CheckBox chkSep;
		private CheckBox chkAug;
		private CheckBox chkJul;
		private GroupBox groupBoxNumericFilters;
		private Label label12;
		private GroupBox groupBoxUniversal;
		private Label lblCUTOFF;
		private Label lblFFS;
		private TextBox txtMain;
		private GroupBox groupBox6;
		private TextBox txtTMC;
		private Label label14;
		private Label label15;
		private CheckBox checkBox2300;
		private CheckBox checkBox2200;
		private CheckBox checkBox2000;
		private CheckBox checkBox2100;
		private CheckBox checkBox1900;
		private CheckBox checkBox1800;
		private CheckBox checkBox1600;
		private CheckBox checkBox1700;
		private Label label13;
		private CheckBox checkBox300;
		private CheckBox checkBox000;
		private CheckBox checkBox200;
		private CheckBox checkBox1300;
		private CheckBox checkBox400;
		private CheckBox checkBox100;
		private CheckBox checkBox700;
		private CheckBox checkBox1200;
		private CheckBox checkBox500;
		private CheckBox checkBox1500;
		private CheckBox checkBox1400;
		private CheckBox checkBox1000;
		private CheckBox checkBox600;
		private CheckBox checkBox900;
		private CheckBox checkBox1100;
		private CheckBox checkBox800;
		private Button btnON;
		private CheckBox chkGrid;
		private Label lblDurationResult;
		private Label lblExtentResult;
		private Label lblIntensityResult;
		private Label lblVariabilityResult;
		private ComboBox cmbPercentile;
		private Label label11;
		private Label label3;
		private ComboBox cmbMode;
		private ComboBox cmbMOE;
		public OpenFileDialog CommonDialogOpen;
		private NumericUpDown updownCutOff;
		private NumericUpDown updownFFS;
		private CheckBox chkProportional;
		private CheckBox chkHotspots;
		private CheckBox chkVELNONIX;
		private CheckBox chkFromFile;
		private Label lblY5;
		private Label lblY4;
		private Label lblY3;
		private Label lblY2;
		private Label lblY1;
		private Label lblX1;
		private Label lblX2;
		private Label lblX3;
		private Label lblX4;
		private Label lblX5;
		private CheckBox chkLabels;
		private Button btnOff;
		private ProgressBar progressBar1;
		private Label LblRedArea;
		private Label lblSpeedDropResult;
		private Label label17;
		private Label lblVehDelayResult;
		private Label label19;
		private TextBox txtBNVolume;
		private Label label18;
		private Label label16;
		private Label label20;
		private TextBox txtMaxDelay;
		private Label label21;
		private CheckBox chkTypical;
		private CheckBox chkWavelet;
		private Button btnWavelet;
		private Label YAxisLabel;
		private Label YAxisUnits;
		private CheckBox chkArterial;
		private Label lblMissingDataResult;
		private Label lblMissingData;

		/// <summary>
		/// Escape closes the form. W sets MatrixPrint only when INRIX holds at least 10 readings
		/// besides its placeholder and RelevantTMC has a segment beyond index 0. F1 opens a new
		/// Form3 on every press.
		/// </summary>
		private void Form1_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				Close();
			}
			if (e.KeyCode == Keys.W & INRIX.Count > 10 & RelevantTMC.Count > 1)
			{
				MatrixPrint = true;
			}
			if (e.KeyCode == Keys.F1)
			{
				Form3 childForm = new Form3();
				childForm.Show();
			}
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			// The form's Graphics only supplies the pixel resolution for the two bitmaps and is
			// disposed straight away; g1 and g2 stay open for later drawing.
			Graphics formgraphics = CreateGraphics();
			b1 = new Bitmap(Width, Height, formgraphics);
			b2 = new Bitmap(750, 750, formgraphics);
			formgraphics.Dispose();
			g1 = Graphics.FromImage(b1);
			g2 = Graphics.FromImage(b2);
			tempPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			if (!System.IO.Directory.Exists(tempPath + "\\temp"))
			{
				System.IO.Directory.CreateDirectory(tempPath + "\\temp");
			}
			// cmbDirection's text is compared exactly with the direction column of the TMC file,
			// so this default decides which segments load unless the user changes it first.
			cmbMOE.Text = "Intensity";
			cmbPercentile.Text = "85th";
			cmbDirection.Text = "EASTBOUND";
			cmbMode.Text = "Bottleneck";
			cmbPeriod.Text = "Daily";
			cmbDate.Items.Clear();
			DrawInitialBox();
			// Info.DirectoryPath gives the folder holding the running assembly; the trailing
			// backslash is added so the fixed file names below can be concatenated to it.
			Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase currentSub = new Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase();
			string dirpath;
			dirpath = currentSub.Info.DirectoryPath;
			if (dirpath.Substring(dirpath.Length - 1) != "\\")
			{
				dirpath = dirpath + "\\";
			}
			applicationpath = dirpath;
			TMCFilename = "";
			MainFilename = "";
			// Dir returns an empty string when no file matches, so each name stays empty unless
			// that file sits beside the application.
			if (Dir(applicationpath + "TMC_Identification.csv", FileAttribute.Normal) != "")
			{
				TMCFilename = applicationpath + "TMC_Identification.csv";
			}
			if (Dir(applicationpath + "Readings.csv", FileAttribute.Normal) != "")
			{
				MainFilename = applicationpath + "Readings.csv";
			}
			// LoadZenteRexData reads a fixed 2867 lines for this name.
			ZenteRexFilename = applicationpath + "VA-7_output_15min.csv";
			// With both files found beside the application no dialog is shown; if only one is
			// found, both are still asked for below.
			if (TMCFilename != "" & MainFilename != "")
			{
				txtMain.Text = MainFilename;
				txtTMC.Text = TMCFilename;
				return;
			}
			short dialogresult = 0;
			CommonDialogOpen.Title = "Open INRIX Readings File";
			CommonDialogOpen.InitialDirectory = applicationpath;
			CommonDialogOpen.FileName = "Readings.csv";
			CommonDialogOpen.RestoreDirectory = true;
			// ShowDialog's DialogResult is converted to a number, where OK is 1; any other button
			// leads to the exit branch below.
			dialogresult = Convert.ToInt16(CommonDialogOpen.ShowDialog());
			// Picking the TMC identification file as the readings file shows a message and ends
			// the program.
			if (CommonDialogOpen.FileName.Contains("TMC_Identification.csv"))
			{
				iResponse = Convert.ToInt16(Interaction.MsgBox("TMC_Identification.csv cannot be imported as the Readings file. Please try again.", MsgBoxStyle.OkOnly, null));
				ProgramAbort = true;
				// ProgramAbort records that an abort was requested.
				Application.Exit();
				return;
			}
			// All three tests must pass: a non-empty name, no pending Visual Basic error number
			// and the OK result. Application.Exit followed by return keeps the rest of Form1_Load
			// from running on each failure path.
			if (CommonDialogOpen.FileName != "" & Information.Err().Number == 0 & dialogresult == 1)
			{
				if (Dir(CommonDialogOpen.FileName, FileAttribute.Normal) != "")
				{
					MainFilename = CommonDialogOpen.FileName;
					txtMain.Text = MainFilename;
					// The TMC dialog then opens in the folder the readings file came from.
					CommonDialogOpen.InitialDirectory = Path.GetDirectoryName(MainFilename);
				}
				else
				{
					ProgramAbort = true;
					Application.Exit();
					return;
				}
			}
			else
			{
				ProgramAbort = true;
				Application.Exit();
				return;
			}
			dialogresult = 0;
			CommonDialogOpen.Title = "Open INRIX TMC File";
			CommonDialogOpen.FileName = "TMC_Identification.csv";
			dialogresult = Convert.ToInt16(CommonDialogOpen.ShowDialog());
			if (CommonDialogOpen.FileName != "" & Information.Err().Number == 0 & dialogresult == 1)
			{
				// Both files are checked again before the TMC name is accepted; the return skips
				// the final exit branch.
				if (Dir(MainFilename, FileAttribute.Normal) != "" & Dir(CommonDialogOpen.FileName, FileAttribute.Normal) != "")
				{
					TMCFilename = CommonDialogOpen.FileName;
					txtTMC.Text = TMCFilename;
					return;
				}
				else
				{
					ProgramAbort = true;
					Application.Exit();
					return;
				}
			}
			else
			{
				ProgramAbort = true;
					Application.Exit();
				
			}
		}

		/// <summary>
		/// Parses the TMC file by fixed character positions with Visual Basic file I/O, builds
		/// RelevantTMC from it, then reads the same file again with StreamReader to build rows.
		/// Each data line needs a comma at position 10, so the 9-character id fills positions 1 to
		/// 9; at most 100000 lines are read, and any exception while parsing stops the loop with
		/// TMCReadError set.
		/// </summary>
		private void LoadTMCOutputDataOld()
		{
			string InputStr = ""; 
			int fieldend = 0; 
			int maxlines = 100000; 
			TMC.Clear();
			TMC.Add(new TMCData());
			RelevantTMC.Clear();
			RelevantTMC.Add(new TMCData());
			FileOpen(1, TMCFilename, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
			InputStr = LineInput(1);
			// First line is the header
			if (Mid(InputStr, 1, 19) != "tmc,road,direction,")
			{
				lblImport.Text = "Unexpected format of INRIX TMC file";
				lblImport.Refresh();
				FileClose(1);
				TMCReadError = true;
				return;
			}
			int a = 0;
			int i;
			for (i = 1; i <= maxlines; i++)
			{
				try
				{
					// read the read lines 
					InputStr = LineInput(1);
					// all lines must start with abcd1234
					if (Mid(InputStr, 10, 1) != ",")
					{
						lblImport.Text = "Unexpected format of INRIX TMC file";
						lblImport.Refresh();
						FileClose(1);
						TMCReadError = true;
						return;
					}
					TMC.Add(new TMCData());
					// column 1 with TMC id is read by setting the string i to the first 9 chars of the line i.e. character 1-9
					TMC[i].id = Mid(InputStr, 1, 9);
					// locate the first comma, as that defines TMC name	// assuming the road name hare is <10 characters		
					a = 11;
					// The first comma from position 11 up to 40 ends the road name; if none is
					// found, a stops at 41.
					for (; a <= 40; a++)
					{
						if (Mid(InputStr, a, 1) == ",")
						{
							break;
						}
					}
					// locate the second comma, and test to see if it is at 10 characters in 					 
					if (Mid(InputStr, a + 10, 1) == ",")
					{
						// With the road name ending at a, a comma at a + 10 means a 9-character
						// direction; otherwise 10 characters are read after the comma.
						TMC[i].direction = Mid(InputStr, a + 1, 9);
					}
					else
					{
						TMC[i].direction = Mid(InputStr, a + 1, 10);
					}
					// Scanning starts at Length - 1, so the last character is skipped and the
					// first comma found ends the length field. For a line ending in ,0.5,7 the
					// comma before 7 puts fieldend on the 5; the next comma leftward is found, and
					// Substring from its 1-based position, which is the 0-based start of the
					// following character, takes the 3 characters 0.5.
					a = InputStr.Length - 1;
					// the length might not be the last character so we look for the lowest comma
					for (; a >= 11; a--)
					{
						if (Mid(InputStr, a, 1) == ",")
						{
							fieldend = a - 1;
							break;
						}
					}
					a = fieldend;
					// locate the 3rd comma from the right and test to see if it is the third decimal
					for (; a >= 11; a--)
					{
						if (Mid(InputStr, a, 1) == ",")
						{
							TMC[i].length = Convert.ToDouble(InputStr.Substring(a, fieldend - a));
							break;
						}
					}
					// EOF is checked after each line so the loop ends at the file's end rather
					// than running to maxlines.
					if (FileSystem.EOF(1))
					{
						break;
					}
				}
				catch
				{
					lblImport.Text = "Error in reading TMC data";
					lblImport.Refresh();
					TMCReadError = true;
					break;
				}
			}
			FileClose(1);
			// now load the TMCs relevant to the chosen direction in RelevantTMC
			corridorlength = 0d;
			// Segments matching cmbDirection are copied in file order; clength is the distance to
			// the start of each segment, and corridorlength ends as the total.
			for (i = 1; i <= TMC.Count - 1; i++)
			{
				if (TMC[i].direction == cmbDirection.Text)
				{
					// this problem can arise with direction field being either at 10 or 11 characters in all records
					RelevantTMC.Add(new TMCData());
					RelevantTMC[RelevantTMC.Count - 1].id = TMC[i].id;
					RelevantTMC[RelevantTMC.Count - 1].direction = TMC[i].direction;
					RelevantTMC[RelevantTMC.Count - 1].length = TMC[i].length;
					RelevantTMC[RelevantTMC.Count - 1].clength = corridorlength;
					corridorlength = corridorlength + TMC[i].length;
				}
			}
			if (RelevantTMC.Count < 2)
			{
				lblImport.Text = "No " + cmbDirection.Text + " records found";
				lblImport.Refresh();
				TMCReadError = true;
			}

			// variables for .csv 
			List<string[]> parsedData = new List<string[]>();
			try
			{
				string filePath = @TMCFilename;
				StreamReader sr = new StreamReader(filePath);
				string line = "";
				while (line != null)
				{
					line = sr.ReadLine();
					if (line != null && line.Length > 0)
					{
						parsedData.Add(line.Split(','));
					}
				}
				sr.Close();
			}
			catch
			{
				lblImport.Text = "Error in reading TMC data";
				lblImport.Refresh();
				TMCReadError = true;
			}
			// load the TMCs relevant to the chosen direction in rows
			rows = new List<CSVrow>();
			double cummeLength = 0;
			// m starts at 1 to skip the header. Columns used are 2 direction, 3 desc, 7 to 10 for
			// slat, slon, elat and elon, 11 length and 12 id.
			for (int m = 1; m < parsedData.Count; m++)
			{
				if (parsedData[m][2] == cmbDirection.Text)
				{
					CSVrow newCSVrow = new CSVrow();
					newCSVrow.id = Convert.ToDouble(parsedData[m][12]);
					newCSVrow.length = Convert.ToDouble(parsedData[m][11]);
					cummeLength = cummeLength + Convert.ToDouble(parsedData[m][11]);
					newCSVrow.clength = cummeLength;
					newCSVrow.desc = parsedData[m][3];
					newCSVrow.slat = Convert.ToDouble(parsedData[m][7]);
					newCSVrow.slon = Convert.ToDouble(parsedData[m][8]);
					newCSVrow.elat = Convert.ToDouble(parsedData[m][9]);
					newCSVrow.elon = Convert.ToDouble(parsedData[m][10]);
					rows.Add(newCSVrow);
				}
			}
		}

		/// <summary>
		/// Checks only the header line with Visual Basic file I/O, then reads the whole TMC file
		/// with StreamReader and builds rows, TMC and RelevantTMC together from the comma-split
		/// columns. Every data line needs at least 3 columns and a matching one at least 13, and a
		/// non-numeric value in columns 7 to 12 of a matching line throws out of this method, since
		/// those conversions sit outside the try.
		/// </summary>
		private void LoadTMCOutputData()
		{
			TMC.Clear();
			TMC.Add(new TMCData());
			RelevantTMC.Clear();
			RelevantTMC.Add(new TMCData());
			FileOpen(1, TMCFilename, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
			string InputStr = LineInput(1);
			// First line is the header
			if (Mid(InputStr, 1, 19) != "tmc,road,direction,")
			{
				lblImport.Text = "Unexpected format of INRIX TMC file";
				lblImport.Refresh();
				FileClose(1);
				TMCReadError = true;
				return;
			}
			// The file is closed before StreamReader opens it again, and corridorlength is reset
			// because the loop below accumulates into it.
			FileClose(1);
			corridorlength = 0d;

			// variables for .csv 
			List<string[]> parsedData = new List<string[]>();
			// Blank lines are dropped; a read failure leaves parsedData with whatever was read
			// before it.
			try
			{
				string filePath = @TMCFilename;
				StreamReader sr = new StreamReader(filePath);
				string line = "";
				while (line != null)
				{
					line = sr.ReadLine();
					if (line != null && line.Length > 0)
					{
						parsedData.Add(line.Split(','));
					}
				}
				sr.Close();
			}
			catch
			{
				lblImport.Text = "Error in reading TMC data";
				lblImport.Refresh();
				TMCReadError = true;
			}
			// load the TMCs relevant to the chosen direction in rows
			rows = new List<CSVrow>();
			double cummeLength = 0;
			// Each matching line gives one CSVrow and one TMC entry at the same position, rows[k]
			// and TMC[k + 1], because TMC keeps its placeholder. The TMC id is column 0 as text,
			// while CSVrow.id is column 12 converted to a number.
			for (int m = 1; m < parsedData.Count; m++)
			{
				if (parsedData[m][2] == cmbDirection.Text)
				{
					CSVrow newCSVrow = new CSVrow();
					newCSVrow.id = Convert.ToDouble(parsedData[m][12]);
					newCSVrow.length = Convert.ToDouble(parsedData[m][11]);
					cummeLength = cummeLength + Convert.ToDouble(parsedData[m][11]);
					newCSVrow.clength = cummeLength;
					newCSVrow.desc = parsedData[m][3];
					newCSVrow.slat = Convert.ToDouble(parsedData[m][7]);
					newCSVrow.slon = Convert.ToDouble(parsedData[m][8]);
					newCSVrow.elat = Convert.ToDouble(parsedData[m][9]);
					newCSVrow.elon = Convert.ToDouble(parsedData[m][10]);
					TMC.Add(new TMCData());
					TMC[TMC.Count - 1].length = newCSVrow.length;
					TMC[TMC.Count - 1].direction = cmbDirection.Text;
					TMC[TMC.Count - 1].id = parsedData[m][0];
					rows.Add(newCSVrow);
				}
			}

			// now load the TMCs relevant to the chosen direction in RelevantTMC
			for (int i = 1; i <= TMC.Count - 1; i++)
			{
				if (TMC[i].direction == cmbDirection.Text)
				{
					// this problem can arise with direction field being either at 10 or 11 characters in all records
					RelevantTMC.Add(new TMCData());
					RelevantTMC[RelevantTMC.Count - 1].id = TMC[i].id;
					RelevantTMC[RelevantTMC.Count - 1].direction = TMC[i].direction;
					RelevantTMC[RelevantTMC.Count - 1].length = TMC[i].length;
					RelevantTMC[RelevantTMC.Count - 1].clength = corridorlength;
					corridorlength = corridorlength + TMC[i].length;
				}
			}
			// A count below 2 means only the placeholder is present, so no segment matched the
			// direction.
			if (RelevantTMC.Count < 2)
			{
				lblImport.Text = "No " + cmbDirection.Text + " records found";
				lblImport.Refresh();
				TMCReadError = true;
			}
		}

		/// <summary>
		/// Reads a comma-separated file of numbers into ZenteRex, one entry per line from index 1,
		/// with each line's values going to newspeeds in order. The number of lines read is fixed
		/// by the exact file name; any other name leaves linecount at 0, so only the placeholder
		/// remains.
		/// </summary>
		private void LoadZenteRexData()
		{
			string InputStr = "";
			int fieldstart = 0;
			int linecount = 0;
			ZenteRex.Clear();
			ZenteRex.Add(new ZenteRexData());
			FileOpen(1, ZenteRexFilename, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);
			if (ZenteRexFilename == applicationpath + "5min_trans.csv")
			{
				linecount = 8628;
			}
			if (ZenteRexFilename == applicationpath + "15min_trans.csv")
			{
				linecount = 2876;
			}
			if (ZenteRexFilename == applicationpath + "VA-7_output_15min.csv")
			{
				linecount = 2867;
			}
			if (ZenteRexFilename == applicationpath + "VA-7_output_5min.csv")
			{
				linecount = 8594;
			}
			for (int i = 1; i <= linecount; i++)
			{
				InputStr = LineInput(1);
				ZenteRex.Add(new ZenteRexData());
				fieldstart = 0;
				// A field ends at a comma or at the last character. For 12.5,30 the comma at x = 5
				// adds 12.5 and sets fieldstart to 5, then x = 7 is the last character and adds
				// the 2 characters 30. A line ending in a comma adds nothing after it, and an
				// empty line adds no values.
				for (int x = 1; x <= InputStr.Length; x++)
				{
						if (InputStr.Substring(x - 1, 1) == ",") // If the buffer reads a comma
						{
							// fieldstart is the zero-based start of the current field and x the
							// one-based position of its closing comma, so the field is
							// x - fieldstart - 1 characters long.
							ZenteRex[i].newspeeds.Add(Convert.ToDouble(InputStr.Substring(fieldstart, x - fieldstart - 1)));
							fieldstart = x;
						}
						else if (x == InputStr.Length) // If it is the last line
						{
							ZenteRex[i].newspeeds.Add(Convert.ToDouble(InputStr.Substring(fieldstart, x - fieldstart)));
						}
				}
			}
			FileClose(1);
		}
		/// <summary>
		/// Imports the main readings file after the TMC data: it returns at once if TMCReadError is
		/// set, loads ZenteRex data first when ZenteRexImport is set, then keeps only readings for
		/// RelevantTMC segments. groupBox1 and btnImport are disabled for the import and re-enabled
		/// here only on the rejection paths; on success the analysis group boxes are enabled
		/// instead.
		/// </summary>
		private void LoadCSVOutputData()
		{
			// arterial is only set to true here; unchecking the box does not clear it.
			if (chkArterial.Checked)
			{
				arterial = true;
			}
			string InputStr = "";
			int pos = 0;
			int maxrecords = 100000000;
			long MileStone = 100000;
			bool MillionDone = false;

			bool skip = false;

			if (TMCReadError)
			{
				return;
			}
			if (ZenteRexImport)
			{
				LoadZenteRexData();
			}

			cmbDate.Items.Clear();
			timeindices.Clear();
			INRIX.Clear();
			INRIX.Add(new INRIXData());
			FileOpen(1, MainFilename, OpenMode.Input, OpenAccess.Default, OpenShare.Default, -1);

			// First line is the header
			InputStr = LineInput(1);
			// A header shorter than the 33-character prefix is rejected before the prefix itself
			// is compared.
			if (InputStr.Length < 33)
			{
				lblImport.Text = "Unexpected format of main INRIX file";
				lblImport.Refresh();
				FileClose(1);
				TMCReadError = true;
				return;
			}
			else if (Mid(InputStr, 1, 33) != "tmc_code,measurement_tstamp,speed")
			{
				lblImport.Text = "Unexpected format of main INRIX file";
				lblImport.Refresh();
				FileClose(1);
				TMCReadError = true;
				return;
			}
			// A fourth column beginning with refer means no average speed column sits between
			// speed and reference speed, so no average is read. RefSpeedsLast is set only for the
			// two exact headers in which reference_speed is the final column.
			if (InputStr.Length >= 39 && Mid(InputStr, 1, 39) == "tmc_code,measurement_tstamp,speed,refer")
			{
				SkipAvgSpeeds = true;
			}
			if (InputStr == "tmc_code,measurement_tstamp,speed,reference_speed")
			{
				RefSpeedsLast = true;
			}
			if (InputStr == "tmc_code,measurement_tstamp,speed,average_speed,reference_speed")
			{
				RefSpeedsLast = true;
			}
			groupBox1.Enabled = false;
			btnImport.Enabled = false;
			int i;
			// i counts kept readings, not file lines: lines for other segments are consumed by the
			// inner loop, so INRIX[i] is always the element just added.
			for (i = 1; i <= maxrecords; i++)
			{
				try
				{
					// Commas must sit at positions 10 and 30, so the 9-character code fills 1 to 9
					// and the 19-character timestamp fills 11 to 29.
					InputStr = LineInput(1);
					// If the tmc doesn't start with "abcd123" and the record doesn't start at position 30, then it should be an error message
					if (Mid(InputStr, 10, 1) != "," | Mid(InputStr, 30, 1) != ",")
						{
						lblImport.Text = "Unexpected format of main INRIX file";
						lblImport.Refresh();
						groupBox1.Enabled = true;
						btnImport.Enabled = true;
						FileClose(1);
						TMCReadError = true;
						return;
					}
					// read to find the records in RelevantTMC
					skip = false;
					// Searches RelevantTMC linearly for the line's code, reading further lines
					// until one matches or the file ends; with n segments, each line costs up to n
					// comparisons.
					while (!skip)
					{
						for (int jj = 1; jj <= RelevantTMC.Count - 1; jj++)
						{
							if (Mid(InputStr, 1, 9) == RelevantTMC[jj].id)
							{
								skip = true;
								break;
							}
						}
						if (skip | FileSystem.EOF(1))
						{
							break;
						}
						InputStr = LineInput(1);
					}
					// save the record in TMC
					if (skip)
					{
						INRIX.Add(new INRIXData());
						INRIX[i].tmc_code = Mid(InputStr, 1, 9);
						INRIX[i].measurement_tstamp = Mid(InputStr, 11, 19);
						// Because fields can shift, we need a method to tell if the length has shifted
						pos = 31;
						// pos is handed on by ref to each following read in order: speed, then the
						// average unless skipped, then the reference speed. A speed of 0 is stored
						// as 1.
						INRIX[i].speed = CheckNumber(i, ref pos, ref InputStr);
						if (INRIX[i].speed == 0d)
						{
							INRIX[i].speed = 1d;
						}
						if ((timeresolution > Convert.ToInt32(Mid(InputStr, 25, 2))) && (Convert.ToInt32(Mid(InputStr, 25, 2)) > 0))
						{
							timeresolution = Convert.ToInt32(Mid(InputStr, 25, 2));
						}
						// A date is added whenever the first 10 timestamp characters differ from
						// the last date added, and timeindices records the INRIX index where it
						// starts. Dates are grouped by consecutive runs, so readings ordered A, A,
						// B, A give three entries: A at 1, B at 3 and A again at 4.
						if (cmbDate.Items.Count < 1)
						{
							cmbDate.Items.Add(Mid(InputStr, 11, 10));
							timeindices.Add(i);
						}
						else if (cmbDate.Items[cmbDate.Items.Count - 1].ToString() != Mid(InputStr, 11, 10))
						{
							cmbDate.Items.Add(Mid(InputStr, 11, 10));
							timeindices.Add(i);
						}
						// read average speed while updating pos
						if (!SkipAvgSpeeds)
						{
							CheckNumber(i, ref pos, ref InputStr);
						}
						// in the proper file, these last two are no longer needed, as average is no longer in, and ref speeds are always first
						if ((RefSpeedsLast))
						{
							INRIX[i].reference_speed = CheckLastNumber(i, ref pos, ref InputStr);
						}
						else
						{
							INRIX[i].reference_speed = CheckNumber(i, ref pos, ref InputStr);
						}
						if ((!RefSpeedsExist) & (INRIX[i].reference_speed > 10d & INRIX[i].reference_speed < 90d))
						{
							RefSpeedsExist = true;
						}
					}
					// End of file reached, so normal end of program
					if (FileSystem.EOF(1))
					{
						// Reaching the end of the file is the only success path; it reports the
						// count without the placeholder and enables chkFromFile only when a
						// reference speed in range was seen.
						lblImport.Text = "Successfully imported " + (INRIX.Count - 1).ToString() + " records";
						lblImport.Refresh();
						Application.DoEvents();
						groupBoxUniversal.Enabled = true;
						groupBoxSpatiotemporal.Enabled = true;
						groupBoxNumericFilters.Enabled = true;
						if (RefSpeedsExist)
						{
							chkFromFile.Enabled = true;
						}
						else
						{
							chkFromFile.Enabled = false;
						}
						break;
					}
					// Every 100000 kept readings the label shows progress in millions, 0.1 at
					// 100000 and 0.2 at 200000, and DoEvents lets it repaint during the long loop.
					if (i == MileStone && !MillionDone)
					{
						lblImport.Text = "Imported " + (MileStone / 1000000d).ToString("0.0") + " million records";
						lblImport.Refresh();
						Application.DoEvents();
						MileStone += 100000;
					}
				}
				catch (System.OutOfMemoryException)
				{
					lblImport.Text = "Program out of memory after reading " + i.ToString() + " records";
					lblImport.Refresh();
					Application.DoEvents();
					break;
				}
			}
			FileClose(1);
			// With no record kept there is no date to select: the import has failed, and the
			// import controls are open again, as after a format error.
			if (cmbDate.Items.Count == 0)
			{
				groupBox1.Enabled = true;
				btnImport.Enabled = true;
				TMCReadError = true;
				return;
			}
			// The first date is selected once at least one reading was kept.
			cmbDate.SelectedIndex = 0;
			double[,] corList;
			// For arterial data, the matrix returned by processToWmatrix is passed straight to
			// processToOriginal, so the two run in that order.
			if (arterial == true)
			{
				corList = processToWmatrix();
				processToOriginal(corList);
			}

		}


	}
}
