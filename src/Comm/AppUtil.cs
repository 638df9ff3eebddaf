/*
 * Shows message boxes and short coloured tips, and appends each message shown to a daily log file.
 * A box is logged first and then blocks until the user answers. A tip is moved to the UI thread,
 * logged and shown as a window that closes itself. AppLog takes a lock for each write and creates
 * the logs folder each time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Brivono.Algorithm.Comm
{
    /// <summary>
    /// 提示与对话框
    /// </summary>
    public static class AppUtil
    {
        public const string Caption = "慧眼";

        public static void ShowInfoTip(string text)
        {
            // The tip colour marks the kind of message: blue for info, green for success, red for
            // error.
            ShowTip(text, Color.FromArgb(80, 160, 255));
        }

        public static void ShowSuccessTip(string text)
        {
            ShowTip(text, Color.FromArgb(110, 190, 40));
        }

        public static void ShowErrorTip(string text)
        {
            ShowTip(text, Color.FromArgb(230, 80, 80));
        }

        public static void ShowInfoBox(string text)
        {
            AppLog.Info(text);
            MessageBox.Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowErrorBox(string text)
        {
            AppLog.Error(text);
            MessageBox.Show(text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static bool ShowAskBox(string text)
        {
            AppLog.Info(text);
            // Returns true only when the user answers Yes.
            return MessageBox.Show(text, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// A borderless label window near the top of the screen that closes itself after 1.5 s
        /// and takes no focus.
        /// </summary>
        private static void ShowTip(string text, Color color)
        {
            // A tip asked for on a worker thread is shown by the UI thread, which runs its timer.
            Form main = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            // The first open form's thread is taken as the UI thread; with no open form, the tip
            // is shown on the calling thread.
            if (main != null && main.InvokeRequired)
            {
                // BeginInvoke lets the worker return at once; the call re-enters ShowTip on the UI
                // thread, where InvokeRequired is false.
                main.BeginInvoke((Action)(() => ShowTip(text, color)));
                return;
            }
            AppLog.Info(text);
            var tip = new TipForm();
            tip.Text = text;
            tip.BackColor = color;
            // Show, not ShowDialog, so the caller carries on; several tips can be open at once in
            // the same place.
            tip.Show();
        }

        private class TipForm : Form
        {
            /// <summary>
            /// A Windows Forms timer ticks on the form's own thread, so Close runs where the form
            /// lives.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 1500 };

            public TipForm()
            {
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                TopMost = true;
                StartPosition = FormStartPosition.Manual;
                ForeColor = Color.White;
                Font = new Font("微软雅黑", 12F);
                timer.Tick += (s, e) => Close();
            }

            protected override bool ShowWithoutActivation => true;

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                Size size = TextRenderer.MeasureText(Text, Font);
                Rectangle screen = Screen.PrimaryScreen.WorkingArea;
                // Example: text measuring 200x30 on a 1920-wide work area at left 0 gives a 240x50
                // window at left 840, 80 px below the top.
                Bounds = new Rectangle(screen.Left + (screen.Width - size.Width - 40) / 2, screen.Top + 80, size.Width + 40, size.Height + 20);
                timer.Start();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            protected override void OnFormClosed(FormClosedEventArgs e)
            {
                // The timer belongs to this form and is disposed when the form closes.
                timer.Dispose();
                base.OnFormClosed(e);
            }
        }
    }

    /// <summary>
    /// 日志：按日期写入工作目录下 logs/yyyy-MM-dd.log
    /// </summary>
    public static class AppLog
    {
        private static readonly object locker = new object();

        public static string LogFile
        {
            // The date is read on each write, so entries after midnight go to the next day's file;
            // the path is relative to the working directory.
            get { return "logs/" + DateTime.Now.ToString("yyyy-MM-dd") + ".log"; }
        }

        public static void Info(string msg)
        {
            Write("INFO", msg);
        }

        public static void Error(string msg)
        {
            Write("ERROR", msg);
        }

        private static void Write(string level, string msg)
        {
            // The lock keeps lines written by different threads from interleaving in the same
            // file.
            lock (locker)
            {
                try
                {
                    Directory.CreateDirectory("logs");
                    // An IOException, such as a file held open by another process, is swallowed
                    // and that line is lost; other exception types still propagate.
                    File.AppendAllText(LogFile, DateTime.Now.ToString("HH:mm:ss.fff") + " [" + level + "] " + msg + Environment.NewLine);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
