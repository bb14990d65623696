using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RENDATOR;

/// <summary>
/// Drives RENDATOR as a user does: writes the two input files beside the program, opens Form1 on
/// a UI thread of its own, answers its message boxes and works its controls.
/// </summary>
class App
{
    public static readonly string Dir = new Microsoft.VisualBasic.ApplicationServices.ConsoleApplicationBase().Info.DirectoryPath + "\\";
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    public Form1 F;
    /// <summary>Buttons to press in the coming message boxes, in order (OK once they run out).</summary>
    public Queue<string> Answers = new Queue<string>();
    /// <summary>The buttons pressed, one per message box that was shown.</summary>
    public List<string> Asked = new List<string>();
    /// <summary>Files to pick in the coming file dialogs, in order (null presses Cancel).</summary>
    public Queue<string> Files = new Queue<string>();

    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 30 };

    /// <summary>Answers the coming dialogs of this thread; the file dialogs with the given files.</summary>
    App(string[] files)
    {
        foreach (string f in files) Files.Enqueue(f);
        timer.Tick += Answer;
        timer.Start();
    }

    /// <summary>Writes the two input files beside the program; null removes one.</summary>
    static void Beside(string tmc, string readings)
    {
        foreach (var f in new[] { Tuple.Create("TMC_Identification.csv", tmc), Tuple.Create("Readings.csv", readings) })
            if (f.Item2 == null) File.Delete(Dir + f.Item1); else File.WriteAllText(Dir + f.Item1, f.Item2);
    }

    /// <summary>Writes the files beside the program (null removes them), opens Form1 and runs the
    /// test; the file dialogs, if any, are answered with the given files.</summary>
    public static void Run(string tmc, string readings, Action<App> test, params string[] files)
    {
        Exception failure = null;
        var t = new Thread(() =>
        {
            var a = new App(files);
            try
            {
                Beside(tmc, readings);
                a.F = new Form1();
                a.F.Show();
                Application.DoEvents();
                test(a);
            }
            catch (Exception e) { failure = e; }
            finally
            {
                a.timer.Stop();
                if (a.F != null) a.F.ProgramAbort = true;
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            }
        });
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        t.Join();
        if (failure != null) throw new Exception(failure.Message, failure);
    }

    /// <summary>Starts Form1 as Program.Main does, with no files beside the program, answers the
    /// file dialogs with the given files; true when the program ends within 20 seconds.</summary>
    public static bool Ends(params string[] files)
    {
        var t = new Thread(() =>
        {
            var a = new App(files);
            Beside(null, null);
            a.F = new Form1();
            Application.Run(a.F);
            a.timer.Stop();
        }) { IsBackground = true };
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        return t.Join(20000);
    }

    void Answer(object sender, EventArgs e)
    {
        // Mono's file dialog: the file name box and the Open button.
        OpenFileDialog dialog = F == null ? null : F.CommonDialogOpen;
        if (dialog != null && Files.Count > 0 && Get<Form>(dialog, "form").Visible)
        {
            string file = Files.Dequeue();
            if (file == null)
                Get<Button>(dialog, "cancelButton").PerformClick();
            else
            {
                Get<ComboBox>(dialog, "fileNameComboBox").Text = file;
                Get<Button>(dialog, "openSaveButton").PerformClick();
            }
        }
        foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
        {
            string b = Answers.Count > 0 ? Answers.Dequeue() : "OK";
            Asked.Add(b);
            Controls(box).OfType<Button>().First(x => x.Text == b).PerformClick();
        }
    }

    public static IEnumerable<Control> Controls(Control c)
    {
        foreach (Control k in c.Controls)
        {
            yield return k;
            foreach (Control g in Controls(k)) yield return g;
        }
    }

    public static T Get<T>(object o, string name)
    {
        Type t = o.GetType();
        while (t.GetField(name, All) == null) t = t.BaseType;
        return (T)t.GetField(name, All).GetValue(o);
    }

    public T Get<T>(string name) { return Get<T>(F, name); }
    public string Text(string control) { return Get<Control>(control).Text; }
    public void Click(string button) { Get<Button>(button).PerformClick(); Application.DoEvents(); }
    public void Set(string control, string text) { Get<Control>(control).Text = text; Application.DoEvents(); }
    public void Tick(string box, bool on) { Get<CheckBox>(box).Checked = on; Application.DoEvents(); }

    public static object Call(object o, string method, params object[] args)
    {
        try { return o.GetType().GetMethod(method, All).Invoke(o, args); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    public object Call(string method, params object[] args) { return Call(F, method, args); }

    /// <summary>A pixel of the form's picture (the box is at 580-868, 50-338).</summary>
    public Color Px(int x, int y) { return Get<Bitmap>("b1").GetPixel(x, y); }

    /// <summary>A TMC file with one EASTBOUND segment per length, codes 110+04511 on, ids 1 on.</summary>
    public static string Tmc(params double[] lengths)
    {
        var s = new StringBuilder("tmc,road,direction,intersection,state,county,zip,start_latitude,start_longitude,end_latitude,end_longitude,miles,road_order\n");
        double lon = -77;
        for (int i = 0; i < lengths.Length; i++, lon += lengths[i - 1] / 55)
            s.AppendFormat("110+0451{0},I-64,EASTBOUND,Exit {0},VA,York,23000,37.0,{1},37.0,{2},{3},{0}\n", i + 1, lon, lon + lengths[i] / 55, lengths[i]);
        return s.ToString();
    }

    /// <summary>A readings file with quarter-hour readings from 2015-01-05 on; speed(day, hour,
    /// minute, segment) gives each speed (null leaves the reading out); reference speed 65.</summary>
    public static string Readings(int days, int segments, Func<int, int, int, int, double?> speed)
    {
        var s = new StringBuilder("tmc_code,measurement_tstamp,speed,reference_speed\n");
        for (int d = 0; d < days; d++)
            for (int h = 0; h < 24; h++)
                for (int m = 0; m < 60; m += 15)
                    for (int j = 1; j <= segments; j++)
                    {
                        double? v = speed(d, h, m, j);
                        if (v != null)
                            s.AppendFormat("110+0451{0},2015-01-{1:00} {2:00}:{3:00}:00,{4:0.0},65\n", j, 5 + d, h, m, v);
                    }
        return s.ToString();
    }

    /// <summary>Three segments of 1, 0.5 and 1.5 miles, two days; on the first the middle
    /// segment runs at 20 mph from 07:00 to 08:45, all else at 60.</summary>
    public static void Jam(Action<App> test)
    {
        Run(Tmc(1, .5, 1.5), Readings(2, 3, (d, h, m, j) => d == 0 && j == 2 && h >= 7 && h < 9 ? 20 : 60), test);
    }
}
