/*
 * Builds a window that holds a FormMarkRender filling the form and gives it two laser points, one
 * found and one not. Once the form has been shown, it loads an image into the control. The image
 * is the first command-line argument, or a bitmap this program generates and writes to the temp
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Brivono.Algorithm.Chip;
using Brivono.Algorithm.PCB;
using HalconDotNet;

namespace MarkRenderExample
{
    /// <summary>
    /// FormMarkRender作为控件的示例：显示一张图像（参数给出的文件，或生成的图）和两个激光点；
    /// 右键菜单切换填充/原比例，以及Label、像素、激光坐标的显示；滚轮缩放，左键拖动平移。
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // With no argument, MakeImage writes the sample bitmap and its path is used instead.
            string file = args.Length > 0 ? args[0] : MakeImage();

            var render = new FormMarkRender { Dock = DockStyle.Fill };
            render.LaserPoints = new List<LaserPoint>
            {
                new LaserPoint { LabelX = 1, LabelY = 1, MatchRow = 120, MatchColumn = 160, PhysicRow = 12.5, PhysicColumn = 16.0, IsFound = true },
                new LaserPoint { LabelX = 2, LabelY = 1, MatchRow = 360, MatchColumn = 480, PhysicRow = 36.5, PhysicColumn = 48.0, IsFound = false },
            };

            var form = new Form { Text = "FormMarkRender 示例", Size = new Size(800, 600) };
            form.Controls.Add(render);
            // 窗口显示后再设置图像，使其按控件大小等比例显示
            form.Shown += (s, e) =>
            {
                // IsFirst is set again right before the image is loaded, so the first display is
                // fitted to the control's real size after layout.
                render.IsFirst = true;
                render.SetHImage(new HImage(file), false, false);
            };
            Application.Run(form);
        }

        /// <summary>
        /// 生成一张640x480的示例图（灰底、两个圆点）
        /// </summary>
        static string MakeImage()
        {
            // The same temp file name is used each time, so every run overwrites the previous
            // sample image.
            string file = Path.Combine(Path.GetTempPath(), "markrender_example.bmp");
            using (var bmp = new Bitmap(640, 480))
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.DimGray);
                // Each 40x40 ellipse centres on a laser point: 140+20=160 and 100+20=120 gives
                // column 160, row 120; the second gives column 480, row 360.
                g.FillEllipse(Brushes.Black, 140, 100, 40, 40);
                g.FillEllipse(Brushes.Black, 460, 340, 40, 40);
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Bmp);
            }
            return file;
        }
    }
}
