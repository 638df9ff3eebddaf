/*
 * Drives the fifth settings step, the panel that test-inspects images, through the real main
 * window. Each test starts with Work.New and Img.Station (Station2 adds a second channel), opens
 * the window with Open, clicks the panel's private controls on the UI thread through Ui.Run, and
 * reads its private fields by name through F. An inspection started by a click finishes later, so
 * Inspect records currIndex first and waits for it to change before reading currResult. Results
 * are checked in the command dictionary, the image window, the defect table, the saved XML files,
 * and the log and message boxes recorded by Work and Ui.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding;
using Brivono.Algorithm.SolidWelding.UI;
using HalconDotNet;
using Xunit;

namespace SolidWelding.Tests
{
    /// <summary>Step 5 (test inspection) as the main window builds it.</summary>
    public class ParamSetTests
    {
        /// <summary>
        /// Set by Open and read by every helper below, so Open must run before any of them.
        /// </summary>
        private FSettingNew f;
        private PanelParamSet p;

        /// <summary>
        /// Station 1 with two channels, region 1 (rows/cols 100..200, on the part) in each, and the
        /// default images images/12-1.bmp (a dark spot in the region) and images/12-2.bmp (clean).
        /// </summary>
        private static void Station2()
        {
            // Relative paths written below land in the folder the tests later reach as Work.Dir,
            // as the pick and batch folders show. Img.Station supplies channel 1's region list,
            // whose row the defect table names 焊盘.
            Work.New();
            Img.Station();
            var pos = Work.Product.GetPos(1);
            // Two channels make each chip command carry two images, as the folder and file tests
            // assert.
            pos.ChannelCount = 2;
            // The second list in MulRegions belongs to channel 2. Its region shows as 焊盘2 once the
            // second channel tab is selected.
            pos.MulRegions.Add(new List<RegionInfo> { new RegionInfo { id = 1, DefectName = "焊盘2" } });
            // The model point (150, 150) with angle 0 is the centre of the rectangle with corners
            // (100, 100) and (200, 200) drawn below.
            pos.RegionModelRows.Add(150);
            pos.RegionModelCols.Add(150);
            pos.RegionModelAngles.Add(0);
            var region = new HRegion();
            region.GenRectangle1(100.0, 100.0, 200.0, 200.0);
            // Both channels get the same rectangle, one file each.
            region.WriteRegion("1/Pos1/region_0_1.tif");
            region.WriteRegion("1/Pos1/region_1_1.tif");
            // Only channel 1's image gets the extra point (110, 180), inside the region. After
            // bnImport and bnCurr, channel 1 therefore counts one defect under 焊盘, and channel 2
            // shows only zeros under 焊盘2.
            Img.Save(Img.Chip(300, 300, 150, 150, 120, new Point(110, 180)), "images/12-1.bmp");
            Img.Save(Img.Chip(300, 300, 150, 150, 120), "images/12-2.bmp");
        }

        /// <summary>Opens the main window on step 5, shown maximized so the image window has its size.</summary>
        private void Open()
        {
            // Step index 4 is zero-based and means the fifth step, matching the step bar's
            // ItemIndex.
            f = Work.Main(4);
            p = Ui.Field<PanelParamSet>(f, "pnParamSet");
            // Maximized so the image window has its size before ClickImage maps image coordinates
            // onto it.
            Ui.Run(() => f.WindowState = FormWindowState.Maximized);
        }

        /// <summary>
        /// Reads a private member of the panel by name through Ui.Field, so a renamed field fails
        /// at run time rather than at compile time.
        /// </summary>
        private T F<T>(string name) => Ui.Field<T>(p, name);
        private FormSuperRender Win => F<FormSuperRender>("_HWin");
        private HImage Shown => Ui.Field<HImage>(Win, "_hImage");
        /// <summary>
        /// Pending inspection commands keyed by chip number, the BigIndex taken from a file name
        /// such as 12 in 12-1.bmp.
        /// </summary>
        private Dictionary<int, ICmd> Cmds => F<Dictionary<int, ICmd>>("Cmds");

        /// <summary>Runs the action (a click) and waits for the inspection result it starts.</summary>
        private ResultInfo Inspect(Action click)
        {
            // currIndex is compared rather than currResult, because currResult can still hold the
            // previous run's result when a test inspects a second time.
            int old = Ui.Run(() => F<int>("currIndex"));
            click();
            // Returns once an inspection has finished. A click that starts none leaves currIndex
            // unchanged, so callers pass only clicks that start one.
            Ui.WaitFor(() => F<int>("currIndex") != old);
            return Ui.Run(() => F<ResultInfo>("currResult"));
        }

        /// <summary>
        /// A click (mouse down and up) on the image window at image (row, col), as X delivers it:
        /// the pointer is moved there first (FormMarkRender reads its position).
        /// </summary>
        private void ClickImage(double row, double col)
        {
            // Each pass recomputes the point and moves the pointer, so the up event finds the
            // pointer where the down event put it.
            foreach (string kind in new[] { "Down", "Up" })
                Ui.Run(() =>
                {
                    HWindowControl c = Win.HWin;
                    var pt = Ui.WindowAt(c, row, col);
                    // The render reads Cursor.Position rather than the event's coordinates, so the
                    // real pointer must sit over the point. The event args carry the same point in
                    // control coordinates.
                    Cursor.Position = c.PointToScreen(pt);
                    // OnMouseDown and OnMouseUp are protected members of Control, hence the
                    // reflection lookup with NonPublic. Invoking them raises the handlers a real
                    // click would.
                    typeof(Control).GetMethod("OnMouse" + kind, BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0) });
                });
        }

        /// <summary>Station 1 and a folder "two" of two clean chips, 13-1.bmp and 14-1.bmp; step 5 opened.</summary>
        private void TwoChips()
        {
            // Station2 is not used here, so the station keeps Img.Station's setup. Both files are
            // the same clean chip, under chip numbers 13 and 14.
            Work.New();
            Img.Station();
            Img.Save(Img.Chip(300, 300, 150, 150, 120), "two/13-1.bmp");
            Img.Save(Img.Chip(300, 300, 150, 150, 120), "two/14-1.bmp");
            Open();
        }

        /// <summary>选择文件夹 on a folder of the working folder holding two chips: both are read by the click itself.</summary>
        private void ChooseFolder(string folder)
        {
            // The answer is queued before the click because the folder dialog opens inside it.
            Ui.Answer(Path.Combine(Work.Dir, folder));
            // The count is read in the same Ui.Run as the click, so both commands must exist as
            // soon as the click returns.
            Assert.Equal(2, Ui.Run(() => { Ui.Click(p, "bnFolder"); return Cmds.Count; }));
            Assert.Contains("批量读取照片结束:2", Work.Log);
        }

        [Fact]
        public void Images_folder_and_default_folder_queue_each_chip_with_its_channel_siblings()
        {
            // Folder batch holds chips 13 and 14 with both channels, plus abc.bmp and 15-1.bmp.
            // Both extra files are rejected, so only 13 and 14 become commands.
            Station2();
            foreach (int chip in new[] { 13, 14 })
                for (int ch = 1; ch <= 2; ch++)
                    Img.Save(Img.Chip(300, 300, 150, 150, 120), "batch/" + chip + "-" + ch + ".bmp");
            // a name of no known form, and a chip without its channel 2 image
            foreach (string name in new[] { "abc", "15-1" })
                Img.Save(Img.Chip(300, 300, 150, 150, 120), "batch/" + name + ".bmp");
            Open();

            ChooseFolder("batch");
            // Six counts every bmp file: 13-1, 13-2, 14-1, 14-2, abc and 15-1.
            Assert.Contains("查找到6张bmp照片", Work.Log);
            Assert.Contains("读取照片出错：abc.bmp，文件名格式有误", Work.Log);
            // Only the prefix is checked for 15-1.bmp, whose channel 2 sibling is missing.
            Assert.Contains("读取照片出错：15-1.bmp，", Work.Log);
            Ui.Run(() =>
            {
                Assert.Equal(new[] { 13, 14 }, Cmds.Keys.OrderBy(k => k).ToArray());
                // Only the distinct chip numbers are compared, so ListImgIndex may list a chip
                // more than once.
                Assert.Equal(new[] { 13, 14 }, F<List<int>>("ListImgIndex").Distinct().OrderBy(k => k));
                Assert.All(Cmds.Values, c => Assert.Equal(2, c.result.Imgs.Count));
                Assert.True(F<Button>("bnNext").Enabled);
            });

            // bnImport reads the default images folder and adds chip 12 with its two channel files
            // in channel order.
            Ui.Run(() => Ui.Click(p, "bnImport"));
            Ui.Run(() => Assert.Equal(new[] { "images/12-1.bmp", "images/12-2.bmp" }, Cmds[12].result.ImgFiles));
            Assert.Contains("导入图片成功！", Work.Log);
            Work.Close(f);
        }

        [Fact]
        public void Inspection_shows_the_channel_image_with_time_text_parts_and_defect_counts()
        {
            Station2();
            Open();
            Ui.Run(() => Ui.Click(p, "bnImport"));
            ResultInfo r = Inspect(() => Ui.Run(() => Ui.Click(p, "bnCurr")));
            Ui.Run(() =>
            {
                // Assert.Same checks reference identity, so the window must hold channel 1's image
                // object from the result itself.
                Assert.Same(r.Imgs[0], Shown);
                // The text list carries the processing time and ends with the chip number 12.
                Assert.Contains(Win.TextList, t => t.Msg.StartsWith("ProcTime:") && t.Msg.EndsWith(",BigIndex:12"));
                Assert.Same(r.SmallsByRow, Win.SmallsByRow);
                // Single requires exactly one row: channel 1's one region. Its first count column
                // holds the dark spot's 1.
                var row = F<ListView>("lvDefects").Items.Cast<ListViewItem>().Single();
                Assert.Equal("焊盘", row.Text);
                Assert.Equal("1", row.SubItems[1].Text);
                // Setting SelectedIndex in code raises the tab's change handler, which swaps both
                // the shown image and the defect table to channel 2.
                F<TabControl>("tabChannels").SelectedIndex = 1;
                Assert.Same(r.Imgs[1], Shown);
                row = F<ListView>("lvDefects").Items.Cast<ListViewItem>().Single();
                Assert.Equal("焊盘2", row.Text);
                Assert.All(row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1), s => Assert.Equal("0", s.Text));
            });

            // A click on the image re-runs the command with the product.
            r = Inspect(() => ClickImage(150, 150));
            Ui.Run(() => Assert.Same(r.Imgs[1], Shown));
            Assert.True(r.Imgs[1].IsInitialized());
            Assert.Single(r.SmallsByRow[1].SmallInfos);

            // Without result display the window turns to single-select and the run drops the command.
            Ui.Run(() => F<CheckBox>("ckShowMode").Checked = false);
            Ui.Run(() => Assert.True(Win.IsSelectSmall));
            // The returned result is ignored. Inspect is used only to wait for the run to end
            // before the command dictionary is checked.
            Inspect(() => Ui.Run(() => Ui.Click(p, "bnCurr")));
            Ui.Run(() => Assert.False(Cmds.ContainsKey(12)));
            Ui.Run(() => Assert.False(F<Button>("bnCurr").Enabled));
            Work.Close(f);
        }

        [Fact]
        public void Single_select_click_outlines_the_part_and_ctrl_click_opens_its_details()
        {
            Station2();
            Open();
            Ui.Run(() => Ui.Click(p, "bnImport"));
            Inspect(() => Ui.Run(() => Ui.Click(p, "bnCurr")));
            Ui.Run(() => F<CheckBox>("ckShowMode").Checked = false);

            // With ckShowMode off, a click at the part's centre (150, 150) outlines it, so the
            // window's pix array must then contain OrangeRed.
            ClickImage(150, 150);
            Assert.NotNull(Ui.Run(() => Shown));
            Assert.Contains(Color.OrangeRed.ToArgb(), Ui.Run(() => Ui.Field<int[]>(Win.HWin.HalconWindow, "pix")));

            string details = null;
            // The details dialog is modal and opens during the Ctrl-click, so its handler is
            // queued first. The handler joins every label text and list box item with '|' and
            // closes the dialog so the click returns.
            Ui.Answer((Action<Form>)(d =>
            {
                details = string.Join("|", Ui.All<Label>(d).Select(l => l.Text).Concat(Ui.All<ListBox>(d).SelectMany(l => l.Items.Cast<string>())));
                d.Close();
            }));
            // The key-down carrying the Control modifier is delivered before the click, so the
            // click below counts as a Ctrl-click.
            Ui.Run(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Win.HWin, new object[] { new KeyEventArgs(Keys.ControlKey | Keys.Control) }));
            ClickImage(150, 150);
            Assert.Contains("类别：黑点", details);
            Assert.Contains("通道1，区域1，缺陷0，黑点，黑白点面积:", details);
            Work.Close(f);
        }

        /// <summary>Types text into a property's row of the grid, as a user commits an edit.</summary>
        private static void Edit(PropertyGrid grid, string label, string text)
        {
            // SelectedGridItem may sit anywhere in the tree, so the walk climbs to the root before
            // searching.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            // Flattens the grid depth first, each item followed by its descendants, so labels
            // inside categories are found. First throws when no item has the label.
            IEnumerable<GridItem> All(GridItem g) => g.GridItems.Cast<GridItem>().SelectMany(c => new[] { c }.Concat(All(c)));
            GridItem item = All(root).First(i => i.Label == label);
            // The item's SetValue(object, ref string) overload is found on its runtime type and
            // commits the text, so the panel logs the change as it would for a user edit.
            item.GetType().GetMethod("SetValue", new[] { typeof(object), typeof(string).MakeByRefType() }).Invoke(item, new object[] { text, null });
        }

        [Fact]
        public void Parameters_region_tree_grid_tabs_edit_log_and_save_to_the_profile()
        {
            Station2();
            Open();
            RegionInfo region = Work.Product.GetPos(1).MulRegions[0][0];
            Ui.Run(() =>
            {
                // proGrid1 shows the very RegionInfo held by Work.Product, so grid edits change
                // the profile in memory.
                Assert.Equal("区域1-焊盘(10201)", F<TreeView>("tvRegions").Nodes[0].Text);
                Assert.Same(region, F<PropertyGrid>("proGrid1").SelectedObject);
                // After opening the second page and the second inspection-type tab, the region
                // reads InspectType.Special and proGrid2 shows it.
                F<TabControl>("uiTabControl2").SelectedIndex = 1;
                F<TabControl>("tabInsType").SelectedIndex = 1;
                Assert.Same(region, F<PropertyGrid>("proGrid2").SelectedObject);
                Assert.Equal(InspectType.Special, region.InsType);
                F<TabControl>("tabInsType").SelectedIndex = 0;
                // The first type tab is selected again before editing, so the edit goes through
                // proGrid1.
                Edit(F<PropertyGrid>("proGrid1"), "行偏移", "5");
                F<ComboBox>("cbSaveMode").SelectedIndex = 2;
                F<CheckBox>("ckMergeChannel").Checked = true;
                F<ComboBox>("cbSaveType").SelectedIndex = 2;
                F<ComboBox>("cbSaveNGMode").SelectedIndex = 1;
                Ui.Click(p, "bnSave");
            });
            // Mono's PropertyGrid hands the new value as the old one, so only the item and the new value are sure.
            Assert.Matches("参数已修改\\n.* 行偏移:从.*改为5\\n", Work.Log);
            Assert.Contains("参数保存成功！", Ui.Boxes);
            var saved = APSerializer.XmlDeserialize<ProductInfo>("1/product.xml");
            // The 5 typed under 行偏移 is stored as OffsetRow in product.xml after bnSave.
            Assert.Equal(5, saved.GetPos(1).MulRegions[0][0].OffsetRow);
            Assert.True(saved.GetPos(1).MergeChannel);
            Assert.Equal(SaveNGType.不分文件夹, saved.SaveType);
            Assert.Equal(SaveNGMode.序号_坐标, saved.SaveMode);
            // The settings are split between files: product.xml keeps the profile's merge and save
            // settings, and config.xml keeps saveMode as 2.
            Assert.Equal(2, APSerializer.XmlDeserialize<ConfigInfo>("config.xml").saveMode);
            Work.Close(f);
        }

        [Fact]
        public void Dialogs_colour_picker_defect_levels_and_colour_mix_of_the_result()
        {
            Station2();
            Open();
            // With no inspection result yet, bnCheckModels only reports the empty result in a
            // message box.
            Ui.Run(() => Ui.Click(p, "bnCheckModels"));
            Assert.Contains("处理结果或SpaceImages为空！", Ui.Boxes);

            object picker = null;
            // The handler takes the dialog's private owner field to learn which picker opened it.
            // Setting DialogResult to OK then ends the modal dialog.
            Ui.Answer((Action<Form>)(d => { picker = Ui.Field<object>(d, "owner"); d.DialogResult = DialogResult.OK; }));
            Ui.Run(() => Ui.Click(p, "bnLevel"));
            Assert.IsType<Brivono.ToolKit.WPF.ColorPicker.FColorPicker>(picker);

            var classes = new List<string>();
            // Both level dialogs are driven the same way: record the title and the class names in
            // column 1, set row 1's value in column 2 to 7, and confirm with 确定.
            foreach (string button in new[] { "bnNGLevel", "bnAIDefectLevel" })
            {
                Ui.Answer((Action<Form>)(d =>
                {
                    var grid = Ui.All<DataGridView>(d).Single();
                    classes.Add(d.Text + ":" + string.Join(",", grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value)));
                    grid.Rows[1].Cells[2].Value = 7;
                    Ui.All<Button>(d).First(b => b.Text == "确定").PerformClick();
                }));
                Ui.Run(() => Ui.Click(p, button));
            }
            Assert.Equal(new[] { "NG优先级设置:OK,黑点,黑线", "AI缺陷等级设置:OK,黑点,黑线" }, classes);
            var saved = APSerializer.XmlDeserialize<ProductInfo>("1/product.xml");
            // Row 1 of the grid maps to Defects[1]. One dialog writes 7 into Level and the other
            // into AiLevel.
            Assert.Equal(7, saved.Defects[1].Level);
            Assert.Equal(7, saved.Defects[1].AiLevel);

            Ui.Run(() => Ui.Click(p, "bnImport"));
            Inspect(() => Ui.Run(() => Ui.Click(p, "bnCurr")));
            HImage mix = null;
            Ui.Answer((Action<Form>)(d =>
            {
                // The handler reads the mixed image from the dialog's render window before closing
                // it, so the image can be sampled afterwards.
                Ui.Field<Sunny.UI.UIDoubleUpDown>(d, "numR").Value = 0;
                Ui.Field<Sunny.UI.UIDoubleUpDown>(d, "numG").Value = 0;
                mix = Ui.Field<HImage>(Ui.Field<FormSuperRender>(d, "_hWin"), "_hImage");
                d.Close();
            }));
            Ui.Run(() => Ui.Click(p, "bnCheckModels"));
            // The factors 0, 0, 1 give the blue plane: 90 on the part (210, 180, 90).
            Assert.Equal(90, Gray(mix, 170, 150));
            Work.Close(f);
        }

        private static int Gray(HImage img, int row, int col)
        {
            // Reads one byte at row * w + col from the first channel's buffer. The offset assumes
            // one byte per pixel and rows packed at width w; for a 300-wide image, (170, 150) is
            // byte 51150.
            IntPtr ptr = img.GetImagePointer1(out _, out int w, out _);
            return System.Runtime.InteropServices.Marshal.ReadByte(ptr, row * w + col);
        }

        [Fact]
        public void Standard_target_checks_the_squares_and_laser_points_and_logs_each_figure()
        {
            Work.New();
            // With 401 by 301 pixels the centre is column 200, row 150, the reference for both
            // laser offsets.
            var bmp = new Bitmap(401, 301);
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // Two rows of four 40-pixel black squares, at x 40, 120, 200 and 280, with tops at
                // y 20 and 240.
                foreach (int y in new[] { 20, 240 })
                    for (int x = 40; x < 360; x += 80)
                        g.FillRectangle(Brushes.Black, x, y, 40, 40);
                g.FillRectangle(Brushes.Red, 227, 149, 7, 3);  // centre (230, 150): 30 px right of the image centre
                g.FillRectangle(Brushes.Red, 197, 189, 7, 3);  // centre (200, 190): 40 px below it
            }
            Img.Save(bmp, "std.bmp");
            Open();
            // The file dialog's answer is queued before bnDark opens it.
            Ui.Answer(Path.Combine(Work.Dir, "std.bmp"));
            Ui.Run(() => Ui.Click(p, "bnDark"));
            Assert.NotNull(Ui.Run(() => Shown));
            Assert.Contains("棋盘格标准片：74.9375", Work.Log);   // 2997.5 / 40 px
            // Carriage returns are dropped so the line end matches under either newline
            // convention.
            Assert.Contains("激光1点偏移：30\n", Work.Log.Replace("\r", ""));
            Assert.Contains("激光2点偏移：40\n", Work.Log.Replace("\r", ""));
            Work.Close(f);
        }

        [Theory]
        [InlineData("12-2.bmp", "12-1.bmp", "12-2.bmp")]
        [InlineData("1-2-12.bmp", "1-1-12.bmp", "1-2-12.bmp")]
        public void File_names_chip_channel_and_station_channel_chip_give_the_chip_command_with_all_channels(string chosen, string ch1, string ch2)
        {
            // Either naming form, chip-channel such as 12-2.bmp or station-channel-chip such as
            // 1-2-12.bmp, is tested by choosing the channel 2 file. The command must still list
            // both channel files in channel order.
            Station2();
            foreach (string name in new[] { ch1, ch2 })
                Img.Save(Img.Chip(300, 300, 150, 150, 120), "pick/" + name);
            Open();
            string dir = Path.Combine(Work.Dir, "pick");
            Ui.Answer(Path.Combine(dir, chosen));
            Ui.Run(() => Ui.Click(p, "bnFile"));
            ResultInfo cmd = Ui.Run(() => Cmds[12].result);
            // Expected paths join folder and name with '/', the form the command stores.
            Assert.Equal(new[] { dir + "/" + ch1, dir + "/" + ch2 }, cmd.ImgFiles);
            Assert.Equal(2, cmd.Imgs.Count(i => i.IsInitialized()));
            Assert.Equal(12, cmd.BigIndex);
            Assert.Equal(1, (int)cmd.Pos);
            // CmdIndex joins TEST and the chip number with '|'.
            Assert.Equal("TEST|12", cmd.CmdIndex);
            Assert.Equal(new[] { 12 }, Ui.Run(() => F<List<int>>("ListImgIndex")));
            Work.Close(f);
        }

        [Fact]
        public void Navigation_enables_next_current_and_previous_by_the_position_in_the_image_list()
        {
            TwoChips();
            // Concatenates the Enabled flags of bnNext, bnCurr and bnPre as 1 or 0. After each
            // click the loop appends nImgIndex.
            string State() => Ui.Run(() => string.Concat(new[] { "bnNext", "bnCurr", "bnPre" }.Select(b => F<Button>(b).Enabled ? "1" : "0")));
            ChooseFolder("two");
            var states = new List<string> { State() };
            foreach (string button in new[] { "bnNext", "bnNext", "bnCurr", "bnPre" })
            {
                Inspect(() => Ui.Run(() => Ui.Click(p, button)));
                states.Add(State() + Ui.Run(() => F<int>("nImgIndex")));
            }
            // After the folder read only next is on (100). The first next inspects index 0 with
            // next and current on (1100). The second next reaches index 1, the last image, so next
            // goes off and previous on (0111). Current stays there, and previous returns to index
            // 0 (1100).
            Assert.Equal(new[] { "100", "1100", "0111", "0111", "1100" }, states);
            Work.Close(f);
        }

        [Fact]
        public void Batch_read_reads_the_chosen_folder_again_and_next_walks_it_from_the_first()
        {
            TwoChips();
            // Before any folder is chosen, bnReadImgs finds nothing and logs it.
            Ui.Run(() => Ui.Click(p, "bnReadImgs"));
            Assert.Contains("未查找到照片！", Work.Log);
            ChooseFolder("two");
            // Keeps the chip number of the first image listed. The two nexts walk to the end of
            // the two-image list.
            int first = Inspect(() => Ui.Run(() => Ui.Click(p, "bnNext"))).BigIndex;
            Inspect(() => Ui.Run(() => Ui.Click(p, "bnNext")));
            // bnReadImgs reads the chosen folder again with no dialog answer queued, rebuilding
            // two commands, and the end-of-read log line appears a second time.
            Assert.Equal(2, Ui.Run(() => { Ui.Click(p, "bnReadImgs"); return Cmds.Count; }));
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(Work.Log, "批量读取照片结束:2").Count);
            ClickImage(150, 150);   // no image listed yet to run again
            // After the re-read, next starts from the first image again.
            Assert.Equal(first, Inspect(() => Ui.Run(() => Ui.Click(p, "bnNext"))).BigIndex);
            Work.Close(f);
        }

        [Fact]
        public void Defect_table_counts_failed_checks_per_region_and_type_over_all_parts_in_red_bold()
        {
            Station2();
            // A second region, 引脚, is added to channel 1, so the table gets two rows.
            Work.Product.GetPos(1).MulRegions[0].Add(new RegionInfo { id = 2, DefectName = "引脚" });
            Open();
            Ui.Run(() => Ui.Click(p, "bnImport"));
            ResultInfo r = Inspect(() => Ui.Run(() => Ui.Click(p, "bnCurr")));
            // Region 0 fails type 0 on two parts, region 1 fails type 18 on one part; channel 2 fails are not counted.
            SmallInfo Part(params (int region, int type)[] fails)
            {
                // Builds one part's RegionResult as [channel][region][check type], 2 by 2 by 19,
                // where true passes. Channel 1 fails only the listed (region, type) pairs; channel
                // 2 passes everything except region 0 type 5, a failure that must not be counted.
                var s = new SmallInfo();
                for (int ch = 0; ch < 2; ch++)
                    s.RegionResult.Add(Enumerable.Range(0, 2).Select(g => Enumerable.Range(0, 19).Select(t => ch == 1 || !fails.Contains((g, t))).ToList()).ToList());
                s.RegionResult[1][0][5] = false;
                return s;
            }
            // Chip 12 with parts on rows 1 and 2. Region 0 type 0 fails on two parts and region 1
            // type 18 on one, giving 2 and 1 in the table.
            var crafted = new ResultInfo
            {
                Imgs = r.Imgs,
                BigIndex = 12,
                SmallsByRow = new Dictionary<int, SmallInfoMap>
                {
                    { 1, new SmallInfoMap { SmallInfos = { Part((0, 0)), Part() } } },
                    { 2, new SmallInfoMap { SmallInfos = { Part((0, 0), (1, 18)) } } },
                },
            };
            // InspectDone is called directly with the crafted result, so the table reflects
            // exactly these counts.
            Ui.Run(() => Cmds[12].InspectDone(99, crafted));
            Ui.Run(() =>
            {
                var rows = F<ListView>("lvDefects").Items.Cast<ListViewItem>().ToList();
                Assert.Equal(new[] { "焊盘", "引脚" }, rows.Select(i => i.Text));
                // Each row has 19 count columns after the name: region 0 reads 2 and then eighteen
                // zeros, region 1 reads eighteen zeros and then 1.
                Assert.Equal("2" + new string('0', 18), string.Concat(rows[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(c => c.Text)));
                Assert.Equal(new string('0', 18) + "1", string.Concat(rows[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(c => c.Text)));
                // Nonzero counts are red and bold, while a zero cell stays black and regular.
                foreach (var c in new[] { rows[0].SubItems[1], rows[1].SubItems[19] })
                    Assert.True(c.ForeColor == Color.Red && c.Font.Bold);
                Assert.True(rows[1].SubItems[1].ForeColor == Color.Black && !rows[1].SubItems[1].Font.Bold);
            });
            Work.Close(f);
        }

        [Fact]
        public void Default_images_report_a_missing_folder_too_few_files_and_no_channel_1_file()
        {
            Station2();
            // Deleting 12-1.bmp leaves the default folder with only channel 2's file.
            File.Delete("images/12-1.bmp");
            Open();
            // Each click reads AppCfg.Cfg.singleImgPath at that moment. Folder none does not
            // exist, and images holds one file for two channels.
            foreach (string folder in new[] { "none", "images" })
            {
                AppCfg.Cfg.singleImgPath = folder;
                Ui.Run(() => Ui.Click(p, "bnImport"));
            }
            // A second file, 12-3.bmp, makes the file count sufficient but still gives no channel
            // 1 file.
            Img.Save(Img.Chip(300, 300, 150, 150, 120), "images/12-3.bmp");
            Ui.Run(() => Ui.Click(p, "bnImport"));
            // The message boxes appear in click order, and none of the three reads leaves a
            // command.
            Assert.Equal(new[] { "路径:none不存在！", "图片数目少于通道数:1", "图片通道序号有误" }, Ui.Boxes);
            Assert.Empty(Ui.Run(() => Cmds));
            Work.Close(f);
        }
    }
}
