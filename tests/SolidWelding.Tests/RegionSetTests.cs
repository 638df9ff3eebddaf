/*
 * Drives step 4 of the settings window, region drawing, from end to end. Each test builds a work
 * folder and product with Work and Img, opens the window, and acts on it as a user would. It then
 * checks the panel's private fields, the image window's back buffer, the message boxes and the
 * files written. Private members are found by name through reflection. Mouse input is replayed by
 * moving the real pointer and then invoking the control's protected OnMouse handlers, and held
 * modifier keys are written straight into Mono's static key state table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding;
using Brivono.Algorithm.SolidWelding.UI;
using HalconDotNet;
using Xunit;

namespace SolidWelding.Tests
{
    /// <summary>Step 4 (region drawing) as the main window builds it.</summary>
    public class RegionSetTests
    {
        /// <summary>
        /// These flags cover public, private, instance and static members. Mouse needs them to
        /// reach the protected OnMouse handlers, and Hold needs them to reach the X11 driver's
        /// static Keyboard field.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// The window and its region panel are set by Open. F and most helpers read through p, so
        /// Open must run before any of them.
        /// </summary>
        private FSettingNew f;
        private PanelRegionSet p;

        /// <summary>
        /// Opens the main window on step 4, shown at full size and moved so that the image window
        /// starts at the screen's corner (the pointer cannot leave the screen).
        /// </summary>
        private void Open()
        {
            // Hold(Keys.None) runs before any input because the key table is static: a Shift or
            // Ctrl left set by an earlier test in the same process would otherwise reach this
            // window's handlers.
            f = Work.Main(3);
            p = Ui.Field<PanelRegionSet>(f, "pnRegionSet");
            Hold(Keys.None);
            Ui.Run(() => f.WindowState = FormWindowState.Maximized);
            // Subtracting the image window's screen origin from the form's location moves that
            // origin to screen (0, 0). For example, an origin at (40, 90) moves the form 40 left
            // and 90 up.
            Ui.Run(() => f.Location -= (Size)Win.HWin.PointToScreen(Point.Empty));
        }

        /// <summary>
        /// F looks up a private field of the panel by name. Win, Shown and Seg chain it to reach
        /// the image window, the image it shows and the current segmentation.
        /// </summary>
        private T F<T>(string name) => Ui.Field<T>(p, name);
        private FormSuperRender Win => F<FormSuperRender>("_HWin");
        private HImage Shown => Ui.Field<HImage>(Win, "_hImage");
        /// <summary>
        /// Area merges all objects of the region before measuring, so overlapping parts count once.
        /// A null region counts as 0, which Seg returns before anything has been segmented.
        /// </summary>
        private static double Area(HRegion r) => r == null ? 0 : r.Union1().Area.D;
        private double Seg => Ui.Run(() => Area(F<HRegion>("SegRegions")));

        private static int Pixel(HImage img, int row, int col)
        {
            // Only the first channel's pointer is read, indexed as row * width + col, so the
            // result is that channel's byte. In a 300-wide image, (170, 150) is offset 51150.
            IntPtr ptr = img.GetImagePointer1(out _, out int w, out _);
            return Marshal.ReadByte(ptr, row * w + col);
        }

        /// <summary>The window point showing image (row, col).</summary>
        private Point At(double row, double col) => Ui.WindowAt(Win.HWin, row, col);

        /// <summary>What the image window shows at image (row, col).</summary>
        private Color Screen(double row, double col) =>
            Ui.Run(() => Ui.Field<Bitmap>(Win.HWin.HalconWindow, "buffer").GetPixel(At(row, col).X, At(row, col).Y));

        /// <summary>
        /// A mouse event on the image window at image (row, col), as X delivers it: the pointer is
        /// moved there first (FormMarkRender reads its position), then the control's own handler runs.
        /// </summary>
        private void Mouse(string kind, MouseButtons b, double row, double col)
        {
            Ui.Run(() =>
            {
                HWindowControl c = Win.HWin;
                Point pt = At(row + 0.5, col + 0.5);   // the pixel's centre
                // The pointer moves only when it is elsewhere. A Click's Up, which follows a Down
                // at the same point, therefore produces no motion of its own.
                if (Cursor.Position != c.PointToScreen(pt))
                {
                    Cursor.Position = c.PointToScreen(pt);
                    Assert.Equal(c.PointToScreen(pt), Cursor.Position);   // a round trip: the display's motion events are in
                    Application.DoEvents();   // the pointer's own motion events go first
                }
                // The protected OnMouseDown, OnMouseMove or OnMouseUp is found on Control and
                // invoked on the control, so virtual dispatch runs its own override. The event
                // carries window coordinates, one click and a wheel delta of 0.
                typeof(Control).GetMethod("OnMouse" + kind, Any).Invoke(c, new object[] { new MouseEventArgs(b, 1, pt.X, pt.Y, 0) });
            });
        }

        private void Click(double row, double col, MouseButtons b = MouseButtons.Left)
        {
            Mouse("Down", b, row, col);
            Mouse("Up", b, row, col);
        }

        /// <summary>A left-button drag through the points (row, col).</summary>
        private void Drag(params double[] rc)
        {
            // rc holds (row, col) pairs: the press goes to the first pair, a move to each later
            // pair, and the release to the last. For example, Drag(100, 100, 120, 130) presses at
            // (100, 100), moves to (120, 130) and releases there. A single pair gives a press and
            // a release with no move.
            Mouse("Down", MouseButtons.Left, rc[0], rc[1]);
            for (int i = 2; i < rc.Length; i += 2)
                Mouse("Move", MouseButtons.Left, rc[i], rc[i + 1]);
            Mouse("Up", MouseButtons.Left, rc[rc.Length - 2], rc[rc.Length - 1]);
        }

        /// <summary>Mono's modifier key state, as a key press on the display leaves it.</summary>
        private static void Hold(Keys k)
        {
            // The static Keyboard object of Mono's X11 driver holds key_state_table. The entries
            // at Shift's and Control's virtual-key codes get 0x80, the down bit, or 0. The state
            // stays until the next Hold, so each test that holds a key sets Keys.None after its
            // drag.
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object kb = x11.GetField("Keyboard", Any).GetValue(null);
            var table = (byte[])kb.GetType().GetField("key_state_table", Any).GetValue(kb);
            table[0x10] = (byte)((k & Keys.Shift) != 0 ? 0x80 : 0);
            table[0x11] = (byte)((k & Keys.Control) != 0 ? 0x80 : 0);
        }

        /// <summary>Clicks a button of the panel, first bringing up the tab page it is on, as a user must.</summary>
        private void Press(string button)
        {
            Ui.Run(() =>
            {
                Bring(button);
                Ui.Click(p, button);
            });
        }

        private void Bring(string control)
        {
            // This walks from the control up through its parents and selects every enclosing tab
            // page, so nested tab controls all end up showing it. A control outside any tab page
            // changes nothing.
            for (Control c = F<Control>(control); c != null; c = c.Parent)
                if (c is TabPage t)
                    ((TabControl)t.Parent).SelectedTab = t;
        }

        /// <summary>Clicks a button whose handler runs a modal draw operator, and waits until it waits for the mouse.</summary>
        private void StartDraw(string button)
        {
            // The press is posted instead of run like Press, because its handler does not return
            // until the drawing is finished. WaitDraw then polls until the draw operator has
            // hooked the window, so the drags that follow reach it.
            Ui.Post(() => Press(button));
            WaitDraw();
        }

        /// <summary>
        /// Readiness is taken from the window control's private DrawHook becoming non-null. The
        /// free-region test also calls this alone, between two draws made inside one handler.
        /// </summary>
        private void WaitDraw() => Ui.WaitFor(() => Ui.Field<object>(Win.HWin, "DrawHook") != null);

        /// <summary>Sets the threshold range (area range first, as it is read on a threshold change).</summary>
        private void Threshold(int space, int down, int up, int areaDown = 10)
        {
            Ui.Run(() =>
            {
                F<ComboBox>("cbSpace").SelectedIndex = space;
                F<NumericUpDown>("txtAreaDown").Value = areaDown;
                var d = F<Sunny.UI.UIIntegerUpDown>("txtThreDown");
                // If down already equals the control's value, the value is first set to down + 1
                // so that the next line is a real change. For example, value 200 and down 200 go
                // to 201 and then to 200, so repeated Threshold(2, 200, 255) calls still cause the
                // panel to segment again.
                d.Value = down == d.Value ? down + 1 : down;
                d.Value = down;
                F<Sunny.UI.UIIntegerUpDown>("txtThreUp").Value = up;
            });
        }

        /// <summary>The station's crop image with a second, 40x30 red part at rows 20..49, cols 20..59.</summary>
        private static void TwoParts()
        {
            // Rows 20..49 and columns 20..59 give 30 x 40 = 1200 pixels centred at (34.5, 39.5).
            // These are the area and centre that the region list and save tests expect for this
            // part.
            using (var bmp = Img.Chip(300, 300, 150, 150, 120))
            {
                using (var g = Graphics.FromImage(bmp))
                    g.FillRectangle(new SolidBrush(Color.FromArgb(210, 180, 90)), 20, 20, 40, 30);
                Img.Save(bmp, "1/Pos1/smallregion_a.bmp");
            }
        }

        private static void SaveRect(string file, int r1, int c1, int r2, int c2)
        {
            var r = new HRegion();
            // GenRectangle1 includes both corners, so the region has (r2 - r1 + 1) * (c2 - c1 + 1)
            // pixels. For example, (100, 100, 119, 129) gives 20 x 30 = 600 pixels centred at
            // (109.5, 114.5).
            r.GenRectangle1(r1, c1, r2, c2);
            r.WriteRegion(file);
        }

        /// <summary>Ticks a node; the panel's 20 ms timer picks the change up.</summary>
        private void Tick(string tree, int node, string list)
        {
            Ui.Run(() => { Bring(tree); F<TreeView>(tree).Nodes[node].Checked = true; });
            // Ticking does not update the panel's list at once. This waits until the list's entry
            // for the node is true, which happens once the timer has copied the tick.
            Ui.WaitFor(() => F<List<bool>>(list)[node]);
        }

        /// <summary>
        /// In the region tree, chip regions come before regions. In the tests, node 0 is chip
        /// region 1 when one is set, and nodes 1 and 2 are regions 1 and 2.
        /// </summary>
        private void Select(int node) => Ui.Run(() => { Bring("tvRegions"); F<TreeView>("tvRegions").SelectedNode = F<TreeView>("tvRegions").Nodes[node]; });

        /// <summary>
        /// The node texts are returned in tree order, and tests compare whole arrays, so both the
        /// count and the order are checked.
        /// </summary>
        private string[] Labels(string tree) => Ui.Run(() => F<TreeView>(tree).Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

        [Fact]
        public void Loading_fills_station_combo_channel_tabs_and_shows_each_colour_space()
        {
            Work.New();
            Img.Station();
            // Station 2 is a deep copy of station 1 with two channels. Channel 1's regions are
            // cleared, channel 2 gets one region and an empty chip list, and the reference row,
            // column and angle lists each get 7 as channel 2's entry.
            var pos2 = DeepCopyHelper.DeepCopyWithXmlSerializer(Work.Product.GetPos(1));
            pos2.ChannelCount = 2;
            pos2.MulRegions[0].Clear();   // channel 1 without regions, channel 2 with one
            pos2.MulRegions.Add(new List<RegionInfo> { new RegionInfo { id = 1, DefectName = "焊盘2" } });
            pos2.MulChipRegions.Add(new List<ChipRegionInfo>());
            foreach (var l in new[] { pos2.RegionModelRows, pos2.RegionModelCols, pos2.RegionModelAngles })
                l.Add(7);
            Work.Product.Positions.Add(pos2);
            // The crop images of the two channels differ in size, 200 x 100 and 240 x 120, so the
            // shown image's size tells which channel is displayed.
            Img.Save(Img.Chip(200, 100, 50, 100, 60), "1/Pos2/smallregion_a.bmp");
            Img.Save(Img.Chip(240, 120, 60, 120, 60), "1/Pos2/smallregion_b.bmp");
            Open();
            // the crop image fills the height of the laid-out window (rows 0..299 from top to bottom)
            Assert.Equal(0, Ui.Run(() => At(0, 150).Y));
            Assert.InRange(Ui.Run(() => At(300, 150).Y), Win.HWin.Height - 5, Win.HWin.Height);
            // the first wheel step up zooms in by one level (1.0 to 0.667)
            double Span() => Ui.ImageAt(Win.HWin, 100, 0).c - Ui.ImageAt(Win.HWin, 0, 0).c;
            double span = Ui.Run(Span);
            Ui.Run(() => Ui.Call(Win.HWin, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 120)));
            Assert.InRange(Ui.Run(Span) / span, 0.66, 0.68);
            Ui.Run(() =>
            {
                Assert.Equal(new object[] { "工位1", "工位2" }, F<ComboBox>("cbPos").Items.Cast<object>());
                var space = F<ComboBox>("cbSpace");
                Assert.Equal(new object[] { "原图", "灰度", "红R", "绿G", "蓝B", "色调H", "饱和度S", "明度V" }, space.Items.Cast<object>());
                // part colour (210, 180, 90) at (170, 150): R, G, B and V are its channel values
                var expected = new int?[] { 210, null, 210, 180, 90, null, null, 210 };
                for (int i = 0; i < 8; i++)
                {
                    space.SelectedIndex = i;
                    // Assert.Same checks that the window shows the object kept in SpaceImages
                    // itself, not a converted copy of it.
                    Assert.Same(F<List<HImage>>("SpaceImages")[i], Shown);
                    Assert.Equal(i == 0 ? 3 : 1, Shown.CountChannels());
                    if (expected[i] != null)
                        Assert.Equal(expected[i], Pixel(Shown, 170, 150));
                }
                // Choosing station 2 rebuilds the channel tabs, one per channel, and shows channel
                // 1's 200 x 100 crop image.
                F<ComboBox>("cbPos").SelectedIndex = 1;
                Assert.Equal(new[] { "通道1", "通道2" }, F<TabControl>("tabChannels").TabPages.Cast<TabPage>().Select(t => t.Text));
                Shown.GetImageSize(out int w, out int h);
                Assert.Equal((200, 100), (w, h));
                var (r1, c1) = Ui.ImageAt(Win.HWin, 100, 100);
                // The ratio of rows to columns across 100 window pixels stays near 1, so the 2:1
                // image is not stretched to fit the window's shape.
                Assert.InRange((r1 - Ui.ImageAt(Win.HWin, 0, 0).r) / (c1 - Ui.ImageAt(Win.HWin, 0, 0).c), 0.99, 1.01);   // square pixels
                F<TabControl>("tabChannels").SelectedIndex = 1;
                Shown.GetImageSize(out w, out h);
                Assert.Equal((240, 120), (w, h));
                // Switching to channel 2 fills txtRow from that channel's reference row, 7, which
                // was added above.
                Assert.Equal("7", F<TextBox>("txtRow").Text);
                F<TabControl>("tabChannels").SelectedIndex = 0;
                F<CheckBox>("ckShowMatchLocal").Checked = true;   // no region node: nothing to show
                F<CheckBox>("ckShowMatchLocal").Checked = false;
                // Channel 2 is selected again so that node 0 of the region tree is its single
                // region before Select(0).
                F<TabControl>("tabChannels").SelectedIndex = 1;
            });
            Select(0);   // the region of channel 2, which station 1 does not have
            Assert.Equal(0, Ui.Run(() => F<List<int>>("currRegionIDs")[1]));
            Work.Close(f);
        }

        [Fact]
        public void Threshold_segments_the_chosen_space_within_the_area_range()
        {
            Work.New();
            Img.Station();
            Open();
            // red >= 200: the 120x120 part without its 60x30 blue inset
            Threshold(2, 200, 255);
            // The threshold gives 120 x 120 - 60 x 30 = 14400 - 1800 = 12600 pixels.
            Assert.Equal(12600, Seg);
            // blue >= 200: the inset alone
            Threshold(4, 200, 255);
            Assert.Equal(1800, Seg);
            // The lower area limit of 2000 exceeds the 1800-pixel inset, so the only part is
            // dropped and Seg reads 0.
            Threshold(4, 200, 255, areaDown: 2000);
            Assert.Equal(0, Seg);
            Work.Close(f);
        }

        /// <summary>
        /// The refine options on the red part (a 120x120 square at rows/cols 90..209 with a 60x30
        /// hole): each option, alone or with its reverse, gives the area ProcRegion describes.
        /// </summary>
        [Fact]
        public void Refine_options_change_the_segmentation_as_ProcRegion_says()
        {
            Work.New();
            Img.Station();
            Open();
            // Each case lists space-separated tokens. A bare token names a check box to tick, and
            // name=value sets that text box. For example, "ckDila txtDila=3" expects 122 x 122 -
            // 58 x 28 = 14884 - 1624 = 13260, and with ckDilaReverse it expects 13260 - 12600 =
            // 660. Smoothing is checked within 100 pixels, the other cases exactly.
            var cases = new (string options, double area, double tolerance)[]
            {
                ("", 12600, 0),
                ("ckFill", 14400, 0),                                  // hole filled
                ("ckFill ckFillReverse", 1800, 0),                     // the hole alone
                ("ckFillArea txtFill=1000", 12600, 0),                 // hole larger than the limit
                ("ckDila txtDila=3", 122 * 122 - 58 * 28, 0),
                ("ckDila ckDilaReverse txtDila=3", 122 * 122 - 58 * 28 - 12600, 0),
                ("ckEroOuter txtEroOuter=2", 116 * 116 - 1800, 0),
                ("ckEroOuter ckEroReverse txtEroOuter=2", 14400 - 116 * 116, 0),
                ("ckEroInner txtEroInner=2", 14400 - 64 * 34 + 4 * 3, 0),  // hole grown by a radius-2 disc
                ("ckEroOuter ckEroInner txtEroOuter=2 txtEroInner=2", 116 * 116 - 64 * 34 + 4 * 3, 0),
                ("ckSmooth txtSmooth=20", 14000, 100),                 // hole closed, outer corners rounded off
                ("ckSmooth ckSMReverse txtSmooth=20", 400, 100),       // the rounded-off corners
            };
            string[] boxes = { "ckSmooth", "ckSMReverse", "ckFill", "ckFillReverse", "ckFillArea", "ckDila", "ckDilaReverse", "ckEroOuter", "ckEroReverse", "ckEroInner" };
            foreach (var c in cases)
            {
                Ui.Run(() =>
                {
                    // Every listed box is set in every case, so no tick carries over from the case
                    // before. Padding with spaces matches whole names: for "ckFillReverse", a
                    // plain Contains("ckFill") would also tick ckFill.
                    foreach (var b in boxes)
                        F<CheckBox>(b).Checked = (" " + c.options + " ").Contains(" " + b + " ");
                    // Text boxes are never reset, so a value typed in one case stays for the later
                    // ones.
                    foreach (var t in c.options.Split(' ').Where(o => o.Contains("=")))
                        F<TextBox>(t.Split('=')[0]).Text = t.Split('=')[1];
                });
                // Segmenting again is what applies the options. Threshold's change on txtThreDown
                // ensures this even though every case uses 200..255.
                Threshold(2, 200, 255);
                Assert.True(Math.Abs(Seg - c.area) <= c.tolerance, c.options + ": area " + Seg);
            }
            Work.Close(f);
        }

        [Fact]
        public void Magic_wand_free_regions_and_drawn_shapes_make_the_regions()
        {
            Work.New();
            Img.Station();
            Open();
            Press("bnMagic");
            Click(170, 150);
            // The magic wand click at (170, 150) lands on the part's colour.
            Assert.Equal(12600, Seg);   // grown over the red part, not into the inset

            // two free regions ("draw another?" yes, then no)
            Ui.Answer(DialogResult.Yes, DialogResult.No);
            StartDraw("bnAnyRegion");
            // The corners (10, 10), (10, 50), (30, 50) and (30, 10) outline about 20 x 40 = 800
            // pixels. The second drag outlines about 30 x 40 = 1200 pixels, so the total of about
            // 2000 is checked within 1900..2250.
            Drag(10, 10, 10, 50, 30, 50, 30, 10);
            // Once the first prompt has been answered, WaitDraw waits for the second draw started
            // by the same handler before the next drag.
            Ui.WaitFor(() => Ui.Boxes.Count == 1);
            WaitDraw();
            Drag(250, 10, 250, 50, 280, 50, 280, 10);
            // The button is enabled again once the handler has returned, and only then are the
            // boxes and regions checked.
            Ui.WaitFor(() => F<Button>("bnAnyRegion").Enabled);
            Assert.Equal(new[] { "是否需要再画一个区域？", "是否需要再画一个区域？" }, Ui.Boxes);
            Assert.Equal(2, Ui.Run(() => F<HRegion>("SegRegions").CountObj()));
            double free = Seg;
            Assert.InRange(free, 1900, 2250);   // about 20x40 and 30x40 pixels

            // a rectangle added, then a circle cut
            StartDraw("bnDrawRegion");
            // A rectangle from (100, 100) to (120, 130) adds about 20 x 30 = 600 pixels once bnAdd
            // merges it.
            Drag(100, 100, 120, 130);
            Ui.WaitFor(() => F<Button>("bnDrawRegion").Enabled);
            Press("bnAdd");
            Assert.InRange(Seg - free, 550, 650);
            Ui.Run(() => F<RadioButton>("rdCircle").Checked = true);
            StartDraw("bnDrawRegion");
            // The circle is centred at (20, 30) inside the first free region, with radius 5, so it
            // cuts about 25 * pi = 78 pixels. The range allows a cut of 70 to 90.
            Drag(20, 30, 20, 35);
            Ui.WaitFor(() => F<Button>("bnDrawRegion").Enabled);
            Press("bnSub");
            Assert.InRange(Seg - free, 550 - 90, 650 - 70);
            Work.Close(f);
        }

        [Fact]
        public void Brush_eraser_and_mask_brush_edit_the_regions()
        {
            Work.New();
            Img.Station();
            Open();
            Threshold(2, 200, 255);
            // eraser: a radius-5 circle, then (rectangle ticked) an 11x11 square
            Press("bnReduce");
            Click(150, 100);
            Ui.Run(() => F<CheckBox>("ckRect").Checked = true);
            Click(180, 100);
            // The radius-5 circle removes 81 pixels and the 11 x 11 square removes 121.
            Assert.Equal(12600 - 81 - 121, Seg);
            // a drag with the eraser erases where it is pressed and leaves the view in place
            var view = Ui.Run(() => Ui.ImageAt(Win.HWin, 0, 0));
            // The drag presses at (180, 100), where the square was already erased. The count
            // checked later therefore drops only by the new square at (120, 100).
            Drag(180, 100, 185, 110);
            Assert.Equal(view, Ui.Run(() => Ui.ImageAt(Win.HWin, 0, 0)));
            Click(180, 100, MouseButtons.Right);
            Assert.False(Win.IsReducing);
            // the right release gave the button back: the eraser works again without the brush
            Press("bnReduce");
            Click(120, 100);
            Click(120, 100, MouseButtons.Right);
            // The total is 12600 - 81 - 121 - 121, because the click at (120, 100) erases a square
            // again while ckRect stays ticked. Its right click at the same spot removes nothing
            // more.
            Assert.Equal(12600 - 81 - 2 * 121, Seg);

            // brush: Shift + drag paints 11x11 squares where the mouse moves
            Press("bnPaint");
            Hold(Keys.Shift);
            Drag(30, 30, 30, 45, 30, 60);
            Hold(Keys.None);
            // Only the two moves paint: the squares at columns 45 and 60 are 15 apart, so they do
            // not overlap and add 2 x 121.
            Assert.Equal(12600 - 81 - 2 * 121 + 2 * 121, Seg);
            Mouse("Move", MouseButtons.None, 250, 250);   // the brush preview redraws the image: the regions stay shown
            // The painted square around row 30 spans rows 25..35, so its top edge is near row 25.
            // Column 45 lies in the square, and column 90 lies in no region nearby. Sampling three
            // rows across a fraction of a pixel allows for the rounding of window points.
            Assert.Contains(new[] { 24.8, 25, 25.2 }, r => Screen(r, 45) != Screen(r, 90));
            Click(30, 60, MouseButtons.Right);
            Assert.True(Ui.Run(() => F<Button>("bnPaint").Enabled));
            // another image (the gray space) shows without the regions kept on the red one
            Ui.Run(() => F<ComboBox>("cbSpace").SelectedIndex = 1);
            Assert.All(new[] { 24.8, 25, 25.2 }, r => Assert.Equal(Screen(r, 90), Screen(r, 45)));

            // mask brush: added where clicked, taken off the next segmentation; removed; cleared
            Press("bnReduceRegion");
            Click(180, 150);
            Threshold(2, 200, 255);
            // The mask square of 121 pixels at (180, 150) lies within the red part, so the next
            // segmentation loses exactly that much.
            Assert.Equal(12600 - 121, Seg);
            Ui.Run(() => F<RadioButton>("rbSub").Checked = true);
            Click(180, 150);
            // With rbSub checked, a click on the same spot takes the mask off, leaving an empty
            // region of area 0, not a null one. bnClearSub then sets it to null.
            Assert.Equal(0, Ui.Run(() => Area(F<HRegion>("ProcSubRegion"))));
            Click(180, 150, MouseButtons.Right);
            Assert.True(Ui.Run(() => F<Button>("bnReduceRegion").Enabled));
            Press("bnClearSub");
            Assert.Null(Ui.Run(() => F<HRegion>("ProcSubRegion")));
            Work.Close(f);
        }

        [Fact]
        public void Region_list_lists_components_shows_ticked_ones_and_takes_the_refined_set()
        {
            Work.New();
            Img.Station();
            TwoParts();
            Open();
            Threshold(2, 200, 255);
            Press("bnAddProcRegions");
            // Each label is row, column and area, with the fractional part of the centre dropped.
            // For example, the small part's centre (34.5, 39.5) shows as "34,39".
            Assert.Equal(new[] { "34,39,1200", "151,149,12600" }, Labels("tvProcRegions"));
            Color before = Screen(35, 40);
            Tick("tvProcRegions", 0, "Checks");
            // The colour at (35, 40), inside the small part, is compared before and after the
            // tick.
            Assert.NotEqual(before, Screen(35, 40));   // the ticked part is filled
            Assert.Equal(1200, Ui.Run(() => Area(F<HRegion>("PreRegion"))));
            Ui.Run(() => { F<CheckBox>("ckDila").Checked = true; F<TextBox>("txtDila").Text = "3"; });
            Press("bnProcSeleRegion");
            Press("bnAddPreRegion");
            // With ckDila and txtDila 3, refining the ticked part gives 42 x 32 = 1344 pixels.
            // Adding the refined set replaces the list and the segmentation with that single part.
            Assert.Equal(new[] { "34,39,1344" }, Labels("tvProcRegions"));
            Assert.Equal(42 * 32, Seg);
            Work.Close(f);
        }

        [Fact]
        public void Saving_writes_ticked_parts_as_chip_region_region_rectangle_and_laser_region()
        {
            Work.New();
            Img.Station();
            TwoParts();
            var pos = Work.Product.GetPos(1);
            pos.ChipCount = 1;
            // Chip region 1 of channel 1 gets a template cut from the crop at (10, 10), sized 60 x
            // 50, which covers the small part.
            pos.MulChipRegions[0].Add(new ChipRegionInfo { id = 1 });
            using (var crop = new Bitmap("1/Pos1/smallregion_a.bmp"))
                Img.Save(crop.Clone(new Rectangle(10, 10, 60, 50), crop.PixelFormat), "1/Pos1/small_a_Chip_0.shm");
            Open();
            Threshold(2, 200, 255);
            Press("bnAddProcRegions");
            Tick("tvProcRegions", 0, "Checks");
            Select(0);
            Press("bnSaveRegion");
            Assert.Equal(new[] { "芯片区域匹配成功，请保存参数！", "区域保存成功！" }, Ui.Boxes);
            // The chip region's model position is the centre of the 1200-pixel part.
            Assert.Equal((34.5, 39.5), (pos.MulChipRegions[0][0].ModelRow, pos.MulChipRegions[0][0].ModelCol));
            Select(1);
            // With ckChangeRegion ticked, lengths 20 and 30 save a 21 x 31 = 651-pixel rectangle
            // around the part's centre instead of the part itself.
            Ui.Run(() => { F<CheckBox>("ckChangeRegion").Checked = true; F<TextBox>("txtLength1").Text = "20"; F<TextBox>("txtLength2").Text = "30"; });
            Press("bnSaveRegion");
            Press("bnSaveLaser");
            Assert.Equal(new[] { "芯片区域1(1200)", "区域1-焊盘(651)" }, Labels("tvRegions"));
            var saved = new HRegion();
            saved.ReadRegion("1/Pos1/region_0_1.tif");
            saved.AreaCenter(out double row, out double col);
            Assert.Equal((35.0, 40.0), (row, col));   // 21x31 around the part's centre (34.5, 39.5)
            saved.ReadRegion("1/Pos1/laser_a.hobj");
            Assert.Equal(1200, Area(saved));
            Work.Close(f);
        }

        [Fact]
        public void Region_tree_shows_the_selected_region_on_crop_or_template_and_overlays_ticked_ones()
        {
            Work.New();
            Img.Station();
            var pos = Work.Product.GetPos(1);
            pos.ChipCount = 1;
            // Node 0 is a chip region with no file, so the region nodes are 1 and 2.
            pos.MulChipRegions[0].Add(new ChipRegionInfo { id = 1 });   // node 0, no file
            var regions = pos.MulRegions[0];
            regions.Add(DeepCopyHelper.DeepCopyWithXmlSerializer(regions[0]));
            regions[1].id = 2;
            regions[0].OffsetRow = 5;
            // The rectangle for region 1 has 20 x 30 = 600 pixels, and the one for region 2 has 10
            // x 10 = 100 pixels.
            SaveRect("1/Pos1/region_0_1.tif", 100, 100, 119, 129);
            SaveRect("1/Pos1/region_0_2.tif", 160, 160, 169, 169);
            Open();
            HRegion Kept() => Ui.Field<HRegion>(Win, "tempRegion");
            Select(2);
            Select(1);
            Assert.Same(F<List<HImage>>("CropImages")[0], Shown);
            Assert.Equal((109.5, 114.5), Ui.Run(() => { Kept().AreaCenter(out double r, out double c); return (r, c); }));
            // on the template: the model sits at (80, 80) there, at (150, 150) + the region's offset (5, 0) on the crop image
            Ui.Run(() => F<CheckBox>("ckShowMatchLocal").Checked = true);
            Assert.Equal(160, Ui.Run(() => { Shown.GetImageSize(out int w, out int h); return w; }));
            // Region 1's centre relative to the crop model at (155, 150) is (109.5 - 155, 114.5 -
            // 150) = (-45.5, -35.5). Around the template model at (80, 80), that gives (34.5,
            // 44.5).
            Assert.Equal((34.5, 44.5), Ui.Run(() => { Kept().AreaCenter(out double r, out double c); return (r, c); }));
            Ui.Run(() => F<CheckBox>("ckShowMatchLocal").Checked = false);
            Tick("tvRegions", 2, "RegionChecks");
            Assert.Equal(100, Ui.Run(() => Area(Kept())));
            Tick("tvRegions", 1, "RegionChecks");
            // Ticking region 2 and then region 1 keeps both, so 100 + 600 = 700.
            Assert.Equal(700, Ui.Run(() => Area(Kept())));
            Work.Close(f);
        }

        [Fact]
        public void Region_tree_labels_give_area_missing_file_or_closed()
        {
            Work.New();
            Img.Station();
            var pos = Work.Product.GetPos(1);
            pos.ChipCount = 3;
            for (int i = 1; i <= 3; i++)
            {
                pos.MulChipRegions[0].Add(new ChipRegionInfo { id = i, enabled = i < 3 });
                if (i > 1)
                {
                    pos.MulRegions[0].Add(DeepCopyHelper.DeepCopyWithXmlSerializer(pos.MulRegions[0][0]));
                    pos.MulRegions[0][i - 1].id = i;
                    pos.MulRegions[0][i - 1].enabled = i < 3;
                }
            }
            SaveRect("1/Pos1/chip_region_0_1.tif", 0, 0, 9, 9);
            SaveRect("1/Pos1/chip_region_0_3.tif", 0, 0, 9, 9);
            SaveRect("1/Pos1/region_0_1.tif", 0, 0, 19, 19);
            SaveRect("1/Pos1/region_0_3.tif", 0, 0, 9, 9);
            Open();
            // Enabled entries with a file show their area: 10 x 10 = 100 and 20 x 20 = 400.
            // Enabled entries with no file are reported missing. Entry 3 is disabled, so it is
            // shown as closed although its file exists.
            Assert.Equal(new[] { "芯片区域1(100)", "芯片区域2(文件缺失)", "芯片区域3(关闭)", "区域1-焊盘(400)", "区域2-焊盘(文件缺失)", "区域3-焊盘(关闭)" }, Labels("tvRegions"));
            Work.Close(f);
        }

        [Fact]
        public void Saved_region_is_read_back_region_entry_added_and_template_imported_as_crop_image()
        {
            Work.New();
            Img.Station();
            SaveRect("1/Pos1/region_0_1.tif", 100, 100, 119, 129);
            Open();
            Press("bnRead");
            // Reading back the saved rectangle from (100, 100) to (119, 129) gives 20 x 30 = 600.
            Assert.Equal(600, Seg);
            Ui.Answer(DialogResult.Yes);
            Press("bnAddRegion");
            Assert.Equal(new[] { "读取当前区域成功，可在此基础上继续修改", "当前通道已有1个区域，确定要再添加一个吗？", "新增区域id为：2", "参数保存成功！" }, Ui.Boxes);
            Assert.Equal(new[] { "区域1-焊盘(600)", "区域2-焊盘(关闭)" }, Labels("tvRegions"));
            // The second region entry is checked in product.xml itself, not only in the tree.
            Assert.Equal(2, APSerializer.XmlDeserialize<ProductInfo>("1/product.xml").GetPos(1).MulRegions[0].Count);
            Ui.Answer(DialogResult.Yes);
            Press("bnImport");
            using (var crop = new Bitmap("1/Pos1/smallregion_a.bmp"))
                Assert.Equal(new Size(160, 160), crop.Size);
            Assert.Equal(160, Ui.Run(() => { Shown.GetImageSize(out int w, out int h); return w; }));
            Work.Close(f);
        }

        [Fact]
        public void Reference_position_is_found_with_fine_or_rough_model_drawn_and_saved()
        {
            Work.New();
            Img.Station();
            Img.Save(Img.Chip(300, 300, 150, 150, 120, turn: 3), "1/Pos1/smallregion_a.bmp");   // the template's part turned by 3°
            // The contour file lists the corners of a 160 x 160 square, the size of the template.
            File.WriteAllText("1/Pos1/model_contour_0.hobj", "0,0 0,159 159,159 159,0 0,0");
            using (var tpl = new Bitmap("1/Pos1/small_a.bmp"))
                Img.Save(new Bitmap(tpl, 80, 80), "1/Pos1/smallrough.shm");   // ResizeRate 2
            Open();
            // The background colour is taken before the search, so the outline drawn later is told
            // apart from it.
            Color bg = Screen(70, 150);
            Press("bnCalCenter");
            double Value(string box) => Ui.Run(() => F<Sunny.UI.UITextBox>(box).DoubleValue);
            void Found(double tolerance)
            {
                Assert.InRange(Value("txtRow"), 149.5 - tolerance, 149.5 + tolerance);
                Assert.InRange(Value("txtCol"), 149.5 - tolerance, 149.5 + tolerance);
                Assert.InRange(Value("txtAngle") * 180 / Math.PI, 2.5, 3.5);
            }
            // The fine search must find the centre within 0.2 pixels of (149.5, 149.5) and an
            // angle between 2.5 and 3.5 degrees.
            Found(0.2);
            // the template outline moved from the model pose (80, 80) to (149.5, 149.5) and turned by 3°
            // counter-clockwise: its top edge rises from row 72 at column 110 to row 67.75 at column 190
            Assert.Contains(new[] { 71.75, 72, 72.25 }, r => Screen(r, 110) != bg);
            Assert.Contains(new[] { 67.5, 67.75, 68 }, r => Screen(r, 190) != bg);
            Ui.Run(() => F<TextBox>("txtRow").Text = "151");
            Press("bnSave");
            // Only the edited row, 151, is checked in the saved product.xml.
            Assert.Equal(151, APSerializer.XmlDeserialize<ProductInfo>("1/product.xml").GetPos(1).RegionModelRows[0]);
            AppCfg.Cfg.onlyRough = true;
            // The row is set to 0 so that Found sees the value the rough search writes, not the
            // earlier one.
            Ui.Run(() => F<TextBox>("txtRow").Text = "0");
            Press("bnCalCenter");
            // With onlyRough set, the tolerance widens to 2 pixels.
            Found(2);
            Assert.Equal(new[] { "计算成功，请保存参数！", "参数保存成功！", "计算成功，请保存参数！" }, Ui.Boxes);
            Work.Close(f);
        }

        [Fact]
        public void Self_check_reports_a_missing_reference_position_before_a_missing_region_file()
        {
            Work.New();
            Img.Station();   // reference angle 0; region 1 enabled, no file
            Work.Product.GetPos(1).RegionModelCols[0] = 0;   // column unset
            Open();
            Press("bnCheck");
            Work.Product.GetPos(1).RegionModelCols[0] = 150;   // an angle of 0 is a set reference position
            Press("bnCheck");
            SaveRect("1/Pos1/region_0_1.tif", 0, 0, 9, 9);
            Press("bnCheck");
            // The first check stops at the unset column. The second, with the column set, stops at
            // the missing file. The third passes, and its result appears only in the log, so the
            // box list has two entries.
            Assert.Equal(new[] { "通道1，重心未设置！请设置保存！", "通道1，区域1，文件不存在！请设置保存！" }, Ui.Boxes);
            Assert.Contains("自检通过！", Work.Log);
            Work.Close(f);
        }

        [Fact]
        public void Region_moves_with_ctrl_drag_roi_shapes_drag_and_profile_becomes_the_template_profile()
        {
            Work.New();
            Img.Station();
            Open();
            Threshold(2, 200, 255);
            Press("bnRegionTranslate");
            Hold(Keys.Control);
            // The drag goes from (150, 150) to (160, 170), a shift of (10, 20) while Ctrl is held.
            // The area stays 12600, and the centre moves from (151.64, 149.5) by that shift.
            Drag(150, 150, 155, 160, 160, 170);
            Hold(Keys.None);
            Click(160, 170, MouseButtons.Right);
            Assert.Equal(new[] { "请按住Ctrl并选中某区域进行移动，鼠标右键确认", "区域移动修改成功！" }, Ui.Boxes);
            var moved = Ui.Run(() => { var area = F<HRegion>("SegRegions").Union1().AreaCenter(out double r, out double c); return (area, r, c); });
            Assert.Equal((12600.0, 151.64 + 10, 149.5 + 20), (moved.area, Math.Round(moved.r, 2), moved.c));

            // a circle ROI placed at the image centre, dragged by its centre handle
            Ui.Run(() => F<RadioButton>("rdCircle").Checked = true);
            Press("bnDrawManual");
            // The ROI is dragged by its centre from (150, 150) to (100, 120), so its centre ends
            // at the pointer's pixel.
            Drag(150, 150, 120, 130, 100, 120);
            var roi = Ui.Run(() => { var area = F<HRegion>("addsubRegion").AreaCenter(out double r, out double c); return (area, r, c); });
            Assert.InRange(roi.r, 99, 100);   // the pointer's pixel
            Assert.InRange(roi.c, 119, 120);
            // A radius of 75 gives an area of about pi x 75 x 75 = 17671.
            Assert.InRange(roi.area, 17000, 18000);   // radius 75 (a quarter of the image)

            AppCfg.Cfg.modelProductID = 0;
            Press("bnSetModel");
            // Pressing bnSetModel writes 1 into config.xml after the test sets the value to 0.
            Assert.Contains("<modelProductID>1</modelProductID>", File.ReadAllText("config.xml"));
            Work.Close(f);
        }

        [Fact]
        public void Colour_mixing_previews_each_factor_change_and_model_dialogs_open_with_the_image()
        {
            Work.New();
            Img.Station();
            Open();
            int mixed = -1, red = -1;
            (double r, double c) corner = (0, 0);
            string ld = null, deform = null;
            int ldWidth = 0, deformWidth = 0;
            HImage Preview(Form d) => Ui.Field<HImage>(Ui.Field<FormSuperRender>(d, "_hWin"), "_hImage");
            // The three handlers answer the dialogs in the order the three presses open them:
            // colour mixing, then the LD model, then the deformable model.
            Ui.Answer((Action<Form>)(d =>
            {
                mixed = Pixel(Preview(d), 170, 150);
                var w = Ui.Field<FormSuperRender>(d, "_hWin").HWin;
                // This is the image point at the preview window's bottom-right corner. Values of
                // at least 299 mean the whole 300 x 300 image is visible.
                corner = Ui.ImageAt(w, w.Width, w.Height);
                Ui.Field<Sunny.UI.UIDoubleUpDown>(d, "numG").Value = 0;
                Ui.Field<Sunny.UI.UIDoubleUpDown>(d, "numB").Value = 0;
                // With green and blue weights at 0 and red at 0.5, the mix at (170, 150) becomes
                // 0.5 x 210 = 105.
                Ui.Field<Sunny.UI.UIDoubleUpDown>(d, "numR").Value = 0.5;
                red = Pixel(Preview(d), 170, 150);
                d.Close();
            }), (Action<Form>)(d =>
            {
                ld = d.Text;
                Preview(d).GetImageSize(out ldWidth, out _);
                d.Close();
            }), (Action<Form>)(d =>
            {
                deform = d.Text;
                Preview(d).GetImageSize(out deformWidth, out _);
                d.Close();
            }));
            Press("bnCustom");
            Press("bnLDModel");
            Press("bnDeformModel");
            Assert.Equal((255, 105), (mixed, red));   // 210+180+90 clipped; 0.5*210
            Assert.True(corner.r >= 299 && corner.c >= 299, "the preview shows the whole image: " + corner);
            Assert.Equal(("LD模板-工位1-通道1-区域1", 300), (ld, ldWidth));
            Assert.Equal(("形变模板-工位1-通道1-区域1", 300), (deform, deformWidth));
            Work.Close(f);
        }

        [Fact]
        public void Steps_1_and_2_show_the_template_image_of_the_edited_profile()
        {
            Work.New();
            Img.Station();
            // The window is opened on its default step here, and Width reads each step panel's
            // image window directly.
            var main = Work.Main();
            int Width(string panel) => Ui.Run(() =>
            {
                int w = 0;
                // If no image is shown, the null-conditional call leaves w at 0, so the assertion
                // fails on the width, not with an exception.
                Ui.Field<HImage>(Ui.Field<object>(Ui.Field<object>(main, panel), "_HWin"), "_hImage")?.GetImageSize(out w, out _);
                return w;
            });
            Assert.Equal(160, Width("pnModelSet"));
            // Setting the breadcrumb's ItemIndex to 1 moves to step 2.
            Ui.Run(() => Ui.Field<Sunny.UI.UIBreadcrumb>(main, "StepCrumb").ItemIndex = 1);
            Assert.Equal(160, Width("pnLaserSet"));
            Work.Close(main);
        }
    }
}
