using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding;
using Brivono.Algorithm.SolidWelding.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolidWelding.Tests
{
    /// <summary>
    /// Runs test code on one UI thread with a message loop, answers the program's modal dialogs in
    /// the order the test queued the answers, and records what the message boxes said.
    /// </summary>
    public static class Ui
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        private static Form host;
        private static readonly Queue<object> answers = new Queue<object>();
        private static readonly HashSet<Form> answered = new HashSet<Form>();
        public static readonly List<string> Boxes = new List<string>();
        /// <summary>
        /// Exceptions that escaped the program's event handlers on the UI thread.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// The UI thread starts on first use (not in a static constructor: the thread itself uses
        /// this class's fields).
        /// </summary>
        private static Form Host
        {
            get
            {
                lock (answers)
                {
                    if (host == null)
                    {
                        var ready = new ManualResetEventSlim();
                        var thread = new Thread(() =>
                        {
                            var form = new Form { ShowInTaskbar = false };
                            IntPtr handle = form.Handle;
                            var timer = new System.Windows.Forms.Timer { Interval = 50 };
                            timer.Tick += (s, e) => AnswerDialogs();
                            timer.Start();
                            Application.ThreadException += (s, e) => Errors.Add(e.Exception);
                            host = form;
                            ready.Set();
                            // Mono ends this loop too when a nested Application.Run(form) ends
                            // (the start test runs Program.Main here), so it starts again.
                            while (true)
                                Application.Run();
                        });
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.IsBackground = true;
                        thread.Start();
                        ready.Wait();
                    }
                    return host;
                }
            }
        }

        /// <summary>
        /// Answers for the next dialogs: a DialogResult for a message box, a path for a folder or
        /// file dialog, an Action&lt;Form&gt; for the program's own dialogs. A dialog with no answer
        /// left gets OK (message box) or Cancel.
        /// </summary>
        public static void Answer(params object[] list)
        {
            lock (answers)
            {
                foreach (var a in list)
                    answers.Enqueue(a);
            }
        }

        public static T Run<T>(Func<T> f)
        {
            T result = default;
            Exception error = null;
            Host.Invoke((Action)(() =>
            {
                WinFormsContext();
                try { result = f(); }
                catch (Exception e) { error = e; }
            }));
            if (error != null)
                throw new InvalidOperationException("UI: " + error.Message, error);
            return result;
        }

        public static void Run(Action a)
        {
            Run(() => { a(); return 0; });
        }

        /// <summary>
        /// Starts work on the UI thread without waiting for it (e.g. a call that opens a window and
        /// runs until it closes).
        /// </summary>
        public static void Post(Action a)
        {
            Host.BeginInvoke((Action)(() => { WinFormsContext(); a(); }));
        }

        /// <summary>
        /// Mono drops the thread's WinForms synchronization context when a nested
        /// Application.Run ends; the program's code (and the worker it starts) relies on it.
        /// </summary>
        private static void WinFormsContext()
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        }

        public static void WaitFor(Func<bool> condition, int ms = 20000)
        {
            var sw = Stopwatch.StartNew();
            while (!Run(condition))
            {
                if (sw.ElapsedMilliseconds > ms)
                    throw new TimeoutException("condition not met in " + ms + " ms");
                Thread.Sleep(50);
            }
        }

        public static void Reset()
        {
            lock (answers)
                answers.Clear();
            Boxes.Clear();
            Errors.Clear();
        }

        private static void AnswerDialogs()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || !f.Visible || answered.Contains(f))
                    continue;
                answered.Add(f);
                object answer = null;
                lock (answers)
                {
                    if (answers.Count > 0)
                        answer = answers.Dequeue();
                }
                Type type = f.GetType();
                if (type.Name == "MessageBoxForm")
                {
                    Boxes.Add((string)type.GetField("msgbox_text", Any).GetValue(f));
                    f.DialogResult = answer is DialogResult d ? d : DialogResult.OK;
                }
                else if (type.Name == "DialogForm" && answer is string path)
                {
                    object dialog = type.GetField("owner", Any).GetValue(f);
                    if (dialog is FolderBrowserDialog folder)
                    {
                        folder.SelectedPath = path;
                        f.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        All<ComboBox>(f).First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                        All<Button>(f).First(b => b.Text == "Open").PerformClick();
                    }
                }
                else if (answer is Action<Form> act)
                {
                    act(f);
                }
                else
                {
                    f.DialogResult = DialogResult.Cancel;
                }
            }
        }

        public static IEnumerable<T> All<T>(Control c) where T : Control
        {
            foreach (Control k in c.Controls)
            {
                if (k is T t)
                    yield return t;
                foreach (var x in All<T>(k))
                    yield return x;
            }
        }

        public static T Field<T>(object o, string name)
        {
            return (T)FieldInfo(o, name).GetValue(o);
        }

        public static void SetField(object o, string name, object value)
        {
            FieldInfo(o, name).SetValue(o, value);
        }

        private static FieldInfo FieldInfo(object o, string name)
        {
            for (Type t = o.GetType(); ; t = t.BaseType)
            {
                var field = t.GetField(name, Any);
                if (field != null)
                    return field;
            }
        }

        public static object Call(object o, string method, params object[] args)
        {
            return o.GetType().GetMethod(method, Any).Invoke(o, args);
        }

        /// <summary>
        /// The image (row, col) that an image window shows at its point (x, y).
        /// </summary>
        public static (double r, double c) ImageAt(HalconDotNet.HWindowControl w, double x, double y)
        {
            return ((double r, double c))typeof(HalconDotNet.HWindow).GetMethod("WindowToImage", Any).Invoke(w.HalconWindow, new object[] { x, y });
        }

        /// <summary>
        /// The point of an image window that shows image (row, col).
        /// </summary>
        public static Point WindowAt(HalconDotNet.HWindowControl w, double row, double col)
        {
            var o = ImageAt(w, 0, 0);
            var u = ImageAt(w, 100, 100);
            return new Point((int)Math.Round((col - o.c) * 100 / (u.c - o.c)), (int)Math.Round((row - o.r) * 100 / (u.r - o.r)));
        }

        /// <summary>
        /// Clicks a button of a shown control as a user would (nothing happens when it is disabled).
        /// </summary>
        public static void Click(object o, string button)
        {
            Field<Button>(o, button).PerformClick();
        }
    }

    /// <summary>
    /// A fresh working folder per test with a copy of the shipped data/ folder (without the logs/ a
    /// start in data/ writes), made current, the settings loaded and the worker made as Program.Main does.
    /// </summary>
    public static class Work
    {
        public static string Dir;

        public static string RepoData
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (!File.Exists(Path.Combine(dir.FullName, "data", "config.xml")))
                    dir = dir.Parent;
                return Path.Combine(dir.FullName, "data");
            }
        }

        public static string New()
        {
            Ui.Reset();
            Dir = Path.Combine(Path.GetTempPath(), "sw-tests", Guid.NewGuid().ToString("N"));
            DeepCopyHelper.CopyFolder(RepoData, Dir);
            if (Directory.Exists(Path.Combine(Dir, "logs")))
                Directory.Delete(Path.Combine(Dir, "logs"), true);
            Environment.CurrentDirectory = Dir;
            Assert.True(BLL.InitCfg());
            Assert.True(BLL.InitBLL(out string msg, out List<int> cams, false, BLL.IsOffline, false), msg);
            return Dir;
        }

        public static string Log
        {
            get { return File.Exists(AppLog.LogFile) ? File.ReadAllText(AppLog.LogFile) : ""; }
        }

        public static ProductInfo Product
        {
            get { return AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID); }
        }

        /// <summary>
        /// Opens the main window as the program does and goes to a step of the step bar.
        /// </summary>
        public static FSettingNew Main(int step = -1)
        {
            return Ui.Run(() =>
            {
                var f = new FSettingNew();
                f.Show();
                if (step >= 0)
                    Ui.Field<Sunny.UI.UIBreadcrumb>(f, "StepCrumb").ItemIndex = step;
                return f;
            });
        }

        public static void Close(Form f)
        {
            Ui.Answer(DialogResult.Yes);
            Ui.Run(() => f.Close());
            Assert.True(Ui.Errors.Count == 0, string.Join("\n", Ui.Errors));
        }
    }

    /// <summary>
    /// Synthetic pictures: a dark background with a bright square part, optionally a dark spot on
    /// the part.
    /// </summary>
    public static class Img
    {
        /// <summary>A part at (row, col), turned by turn degrees counter-clockwise on screen (HALCON's sign).</summary>
        public static Bitmap Chip(int w, int h, int row, int col, int side, Point? spot = null, float turn = 0)
        {
            var bmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.FromArgb(30, 30, 40));
                g.TranslateTransform(col, row);
                g.RotateTransform(-turn);
                g.FillRectangle(new SolidBrush(Color.FromArgb(210, 180, 90)), -side / 2, -side / 2, side, side);
                g.FillRectangle(new SolidBrush(Color.FromArgb(120, 200, 230)), -side / 4, -side / 4, side / 2, side / 4);
                g.ResetTransform();
                if (spot != null)
                    g.FillEllipse(Brushes.Black, spot.Value.X - 6, spot.Value.Y - 6, 12, 12);
            }
            return bmp;
        }

        public static void Save(Bitmap bmp, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            bmp.Save(path, path.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Bmp);
        }

        /// <summary>
        /// Station 1 of profile 1 with a 300x300 crop image, its 160x160 template (also the fine
        /// model, as the stand-in reads a model file as its template image) and the model pose.
        /// </summary>
        public static void Station()
        {
            Save(Chip(300, 300, 150, 150, 120), "1/Pos1/smallregion_a.bmp");
            using (var crop = Chip(300, 300, 150, 150, 120))
            using (var tpl = crop.Clone(new Rectangle(70, 70, 160, 160), PixelFormat.Format24bppRgb))
            {
                Save(tpl, "1/Pos1/small_a.bmp");
                Save(tpl, "1/Pos1/small_a.shm");
            }
            var pos = Work.Product.GetPos(1);
            pos.ModelRows[0] = 80;
            pos.ModelCols[0] = 80;
            pos.RegionModelRows[0] = 150;
            pos.RegionModelCols[0] = 150;
        }
    }
}
