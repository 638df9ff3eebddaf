/*
 * Exercises the main settings window's profile jobs: listing, choosing the edited and the template
 * profile, export, import, upload to a platform folder, the step bar, closing and loading.
 * Profiles live as id/product.xml in the working folder and are registered by id in config.xml.
 * EditConfig and AddProfile change those files and then reload them through BLL.InitCfg before
 * Work.Main opens the window. Online points the configuration at a platform folder inside the
 * working folder and reinitialises BLL. Assertions read the list text, the saved XML, the copied
 * files, and the message boxes and log recorded by Ui and Work.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding;
using Brivono.Algorithm.SolidWelding.UI;
using Sunny.UI;
using Xunit;

namespace SolidWelding.Tests
{
    /// <summary>
    /// The main window's profile jobs, each run through FSettingNew.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>
        /// Reads, changes and rewrites config.xml, then reloads it with BLL.InitCfg, which must
        /// succeed so the window opened afterwards sees the change.
        /// </summary>
        private static void EditConfig(Action<ConfigInfo> edit)
        {
            var cfg = APSerializer.XmlDeserialize<ConfigInfo>("config.xml");
            edit(cfg);
            APSerializer.XmlSerialize(cfg, "config.xml");
            Assert.True(BLL.InitCfg());
        }

        /// <summary>
        /// A second profile made from the shipped one, with its own model and region name.
        /// </summary>
        private static void AddProfile(int id, string model)
        {
            // The copy inherits every setting of profile 1. Only the id, the model and channel 1's
            // first region name differ; the new name lets a switch to this profile show 引脚 in the
            // region tree.
            var p = APSerializer.XmlDeserialize<ProductInfo>("1/product.xml");
            p.id = id;
            p.model = model;
            p.GetPos(1).MulRegions[0][0].DefectName = "引脚";
            // The folder is named by the id, the same layout as 1/product.xml, and EditConfig then
            // registers the id in productIDs.
            Directory.CreateDirectory(id.ToString());
            APSerializer.XmlSerialize(p, id + "/product.xml");
            EditConfig(c => c.productIDs.Add(id));
        }

        private static string[] Items(FSettingNew f)
        {
            // Entries read as id-model followed by bracketed markers, as the list tests assert.
            return Ui.Field<ListBox>(f, "tvProduct").Items.Cast<string>().ToArray();
        }

        private static void Select(FSettingNew f, int index)
        {
            Ui.Field<ListBox>(f, "tvProduct").SelectedIndex = index;
        }

        /// <summary>
        /// Makes the program online with the platform store in the working folder.
        /// </summary>
        private static string Online()
        {
            // The platform store is a folder inside the working folder. Profiles are kept there
            // under their materialID, M0603 for the shipped one.
            string store = Path.Combine(Work.Dir, "platform");
            Directory.CreateDirectory(store);
            EditConfig(c => { c.isOffline = false; c.platformDir = store; });
            // BLL is reinitialised with the new settings. If InitBLL fails, its message becomes
            // the assertion message.
            Assert.True(BLL.InitBLL(out string msg, out var cams, false, BLL.IsOffline, false), msg);
            return store;
        }

        [Fact]
        public void List_marks_the_profiles_and_selection_enables_the_set_buttons()
        {
            Work.New();
            AddProfile(2, "SW0805");
            var f = Work.Main();
            Ui.Run(() =>
            {
                // Profile 1 carries three markers. SetModel moves (模板) and SetParam moves (建档).
                // Selecting the first entry leaves both set buttons disabled, and selecting the
                // second enables them.
                Assert.Equal(new[] { "1-SW0603-(在检)-(模板)-(建档)", "2-SW0805" }, Items(f));
                Assert.Equal(0, Ui.Field<ListBox>(f, "tvProduct").SelectedIndex);
                Assert.False(Ui.Field<Button>(f, "bnSetParam").Enabled);
                Assert.False(Ui.Field<Button>(f, "bnSetModel").Enabled);
                Select(f, 1);
                Assert.True(Ui.Field<Button>(f, "bnSetParam").Enabled);
                Assert.True(Ui.Field<Button>(f, "bnSetModel").Enabled);
            });
            Work.Close(f);
        }

        /// <summary>
        /// Both helpers reach a panel's render window through its private _HWin field. Shown
        /// returns the image the window holds.
        /// </summary>
        private static FormSuperRender Window(FSettingNew f, string panel) => Ui.Field<FormSuperRender>(Ui.Field<Control>(f, panel), "_HWin");

        private static HalconDotNet.HImage Shown(FSettingNew f, string panel) => Ui.Field<HalconDotNet.HImage>(Window(f, panel), "_hImage");

        /// <summary>
        /// Profile 1 has a crop image and a result shown in step 5, profile 2 neither: after the
        /// switch neither step's window keeps profile 1's image.
        /// </summary>
        [Fact]
        public void SetParam_makes_the_selected_profile_the_edited_one_and_reloads()
        {
            Work.New();
            AddProfile(2, "SW0805");
            Img.Station();
            Img.Save(Img.Chip(300, 300, 150, 150, 120), "images/12-1.bmp");
            // Opening on step index 3 shows the region step with profile 1's crop image.
            var f = Work.Main(3);
            Assert.NotNull(Ui.Run(() => Shown(f, "pnRegionSet")));
            // Maximizes the window and moves to step index 4 in one call, then returns the test
            // panel so the import and the inspection run there.
            var test = Ui.Run(() => { f.WindowState = FormWindowState.Maximized; Ui.Field<UIBreadcrumb>(f, "StepCrumb").ItemIndex = 4; return Ui.Field<PanelParamSet>(f, "pnParamSet"); });
            Ui.Run(() => { Ui.Click(test, "bnImport"); Ui.Click(test, "bnCurr"); });
            // Waiting on currResult is enough here because no earlier result exists.
            Ui.WaitFor(() => Ui.Field<ResultInfo>(test, "currResult") != null);
            // The worker object is kept so the test can show that bnSetParam replaces it.
            var oldWorker = BLL.CWP;
            Ui.Run(() =>
            {
                Select(f, 1);
                Ui.Click(f, "bnSetParam");
                // The (建档) marker moves to profile 2 while profile 1 keeps its other markers, and
                // the title names the new model and id.
                Assert.Equal(new[] { "1-SW0603-(在检)-(模板)", "2-SW0805-(建档)" }, Items(f));
                Assert.Contains("当前建档料型：SW0805,料型ID：2", f.Text);
                var regions = Ui.Field<TreeView>(test, "tvRegions");
                // Step 5's region tree now shows profile 2's region name set by AddProfile.
                Assert.StartsWith("区域1-引脚", regions.Nodes[0].Text);
                // the released result's image is forgotten: a mouse move over the window reads no image
                Assert.Null(Shown(f, "pnParamSet"));
                // A mouse move over the now empty window must pass without reading an image. The
                // pointer is placed at the window centre because the render reads Cursor.Position.
                var c = Window(f, "pnParamSet").HWin;
                Cursor.Position = c.PointToScreen(new System.Drawing.Point(c.Width / 2, c.Height / 2));
                Ui.Call(c, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, c.Width / 2, c.Height / 2, 0));
                // Returning to step index 3 must not bring back profile 1's crop image: the
                // window's pixels hold a single colour.
                Ui.Field<UIBreadcrumb>(f, "StepCrumb").ItemIndex = 3;
                Assert.Null(Shown(f, "pnRegionSet"));
                Assert.Single(Ui.Field<int[]>(Window(f, "pnRegionSet").HWin.HalconWindow, "pix").Distinct());
            });
            // config.xml records 2 as setProductID, and BLL.CWP is a new object bound to profile
            // 2.
            Assert.Equal(2, APSerializer.XmlDeserialize<ConfigInfo>("config.xml").setProductID);
            Assert.NotSame(oldWorker, BLL.CWP);
            Assert.Equal(2, BLL.CWP.CurrProduct.id);
            Work.Close(f);
        }

        [Fact]
        public void SetModel_makes_the_selected_profile_the_template()
        {
            Work.New();
            AddProfile(2, "SW0805");
            var f = Work.Main();
            Ui.Run(() =>
            {
                Select(f, 1);
                Ui.Click(f, "bnSetModel");
                // The (模板) marker moves to profile 2, and profile 1 keeps only its other two
                // markers.
                Assert.Equal(new[] { "1-SW0603-(在检)-(建档)", "2-SW0805-(模板)" }, Items(f));
            });
            Assert.Equal(2, APSerializer.XmlDeserialize<ConfigInfo>("config.xml").modelProductID);
            Assert.Contains("设置当选料型为模板料型成功，后续添加料型时按此料型内的参数复制！", Ui.Boxes);
            Work.Close(f);
        }

        [Fact]
        public void Export_copies_the_profile_folder_into_id_model()
        {
            Work.New();
            // model.dat sits in a subfolder, so the export must copy subfolders as well.
            Directory.CreateDirectory("1/Pos1");
            File.WriteAllText("1/Pos1/model.dat", "r");
            string target = Path.Combine(Work.Dir, "export");
            Directory.CreateDirectory(target);
            var f = Work.Main();
            Ui.Answer(target);
            Ui.Run(() => Ui.Click(f, "bnExport"));
            // The export folder is named id_model, here 1_SW0603.
            Assert.True(File.Exists(Path.Combine(target, "1_SW0603", "product.xml")));
            Assert.True(File.Exists(Path.Combine(target, "1_SW0603", "Pos1", "model.dat")));
            Assert.Contains("当前料型:SW0603 ,ID:1 导出成功！", Ui.Boxes);
            Work.Close(f);
        }

        /// <summary>
        /// An exported folder of another id: the files and tuning come in, the list entry's id,
        /// materialID, name and model stay.
        /// </summary>
        [Fact]
        public void Import_replaces_the_profile_files_and_keeps_its_identity()
        {
            Work.New();
            Directory.CreateDirectory("1/Pos1");
            File.WriteAllText("1/Pos1/old.bmp", "old");
            // The source folder name 3_OTHER carries id 3, unlike the selected profile 1, which
            // triggers the confirmation answered Yes.
            string source = Path.Combine(Work.Dir, "in", "3_OTHER");
            Directory.CreateDirectory(Path.Combine(source, "Pos1"));
            var p = APSerializer.XmlDeserialize<ProductInfo>("1/product.xml");
            p.id = 3;
            p.model = "OTHER";
            p.materialID = "M3";
            p.GetPos(1).CropWidth = 321;
            APSerializer.XmlSerialize(p, Path.Combine(source, "product.xml"));
            File.WriteAllText(Path.Combine(source, "Pos1", "model.dat"), "r");
            var f = Work.Main();

            Ui.Answer(source, DialogResult.Yes);
            Ui.Run(() => Ui.Click(f, "bnImport"));

            Assert.Contains("列表内选择料型ID（1）与文件夹ID（3）不一致，是否需要强制导入？)", Ui.Boxes);
            Assert.Contains("料型导入成功！", Ui.Boxes);
            var saved = APSerializer.XmlDeserialize<ProductInfo>("1/product.xml");
            // The identity fields come from the existing profile, and CropWidth 321 comes from the
            // imported one.
            Assert.Equal(new object[] { 1, "SW0603", "M0603", 321 }, new object[] { saved.id, saved.model, saved.materialID, saved.GetPos(1).CropWidth });
            Assert.True(File.Exists("1/Pos1/model.dat"));
            // old.bmp disappears, so the profile folder is replaced rather than merged.
            Assert.False(File.Exists("1/Pos1/old.bmp"));
            // The loaded configuration also holds the new value, not just the file.
            Assert.Equal(321, AppCfg.Cfg.GetProduct(1).GetPos(1).CropWidth);
            Work.Close(f);
        }

        [Fact]
        public void Import_refuses_a_folder_name_without_id_and_asks_before_another_id()
        {
            Work.New();
            string bad = Path.Combine(Work.Dir, "in", "noid");
            string other = Path.Combine(Work.Dir, "in", "3_OTHER");
            Directory.CreateDirectory(bad);
            Directory.CreateDirectory(other);
            File.Copy("1/product.xml", Path.Combine(other, "product.xml"));
            var f = Work.Main();

            // A folder name with no id gives one message box and an error log line, without asking
            // first.
            Ui.Answer(bad);
            Ui.Run(() => Ui.Click(f, "bnImport"));
            Assert.Single(Ui.Boxes);
            Assert.Contains("[ERROR]", Work.Log);

            // Answering No to the id question leaves the profile as it was and shows no success
            // box.
            Ui.Answer(other, DialogResult.No);
            Ui.Run(() => Ui.Click(f, "bnImport"));
            Assert.Equal("列表内选择料型ID（1）与文件夹ID（3）不一致，是否需要强制导入？)", Ui.Boxes.Last());
            Assert.True(File.Exists("1/product.xml"));
            Assert.DoesNotContain("料型导入成功！", Ui.Boxes);
            Work.Close(f);
        }

        [Fact]
        public void Upload_sends_product_xml_or_all_files_to_the_platform_and_reports_failure()
        {
            Work.New();
            Directory.CreateDirectory("1/Pos1");
            File.WriteAllText("1/Pos1/model.dat", "img");
            string store = Online();
            var f = Work.Main();

            // Answering No uploads only product.xml into the store folder named after materialID
            // M0603. Answering Yes below uploads every file, including Pos1/model.dat.
            Ui.Answer(DialogResult.No);
            Ui.Run(() => Ui.Click(f, "bnCommit"));
            Assert.True(File.Exists(Path.Combine(store, "M0603", "product.xml")));
            Assert.False(File.Exists(Path.Combine(store, "M0603", "Pos1", "model.dat")));
            Assert.Contains("参数上传更新成功！", Work.Log);

            Ui.Answer(DialogResult.Yes);
            Ui.Run(() => Ui.Click(f, "bnCommit"));
            Assert.Equal("img", File.ReadAllText(Path.Combine(store, "M0603", "Pos1", "model.dat")));

            // Removing the store makes the third upload fail, and the failure is reported in a
            // message box.
            Directory.Delete(store, true);
            Ui.Answer(DialogResult.No);
            Ui.Run(() => Ui.Click(f, "bnCommit"));
            Assert.Equal("参数上传更新失败！", Ui.Boxes.Last());
            Work.Close(f);
        }

        [Fact]
        public void Step_bar_click_opens_each_panel_in_the_main_cell_and_initialises_it()
        {
            Work.New();
            var f = Work.Main();
            // The name is changed after the window opened, so the trees showing it prove each
            // panel reloads the profile when its step is clicked.
            Work.Product.GetPos(1).MulRegions[0][0].DefectName = "改名";
            Ui.Run(() =>
            {
                var crumb = Ui.Field<UIBreadcrumb>(f, "StepCrumb");
                var table = Ui.Field<TableLayoutPanel>(f, "tableLayoutAll");
                string[] panels = { "pnModelSet", "pnLaserSet", null, "pnRegionSet", "pnParamSet" };
                for (int step = 4; step >= 0; step--)
                {
                    // Clicks land 10 pixels into each item, from step 4 down to step 0. Step 2 has
                    // no panel to check.
                    Ui.Call(crumb, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, step * crumb.ItemWidth + 10, 10, 0));
                    Assert.Equal(step, crumb.ItemIndex);
                    if (panels[step] == null)
                        continue;
                    var pn = Ui.Field<Control>(f, panels[step]);
                    Assert.True(pn.Visible);
                    // Each opened panel sits in cell (1, 1) of tableLayoutAll and is the control
                    // found at that cell.
                    Assert.Equal(new TableLayoutPanelCellPosition(1, 1), table.GetCellPosition(pn));
                    Assert.Equal(pn, table.GetControlFromPosition(1, 1));
                }
                var paramRegions = Ui.Field<TreeView>(Ui.Field<PanelParamSet>(f, "pnParamSet"), "tvRegions");
                var drawRegions = Ui.Field<TreeView>(Ui.Field<PanelRegionSet>(f, "pnRegionSet"), "tvRegions");
                // No region file exists for the renamed region, so both trees mark it, and the
                // missing template image is logged.
                Assert.Equal("区域1-改名(文件缺失)", paramRegions.Nodes[0].Text);
                Assert.Equal("区域1-改名(文件缺失)", drawRegions.Nodes[0].Text);
            });
            Assert.Contains("模板图片不存在", Work.Log);
            Work.Close(f);
        }

        [Fact]
        public void Closing_asks_first_and_No_keeps_the_window()
        {
            Work.New();
            var f = Work.Main();
            // Answering No to the quit question keeps the window visible and logs no close
            // message. Work.Close then closes the window, and the close message appears.
            Ui.Answer(DialogResult.No);
            Ui.Run(() => f.Close());
            Assert.Equal("确定要退出程序吗？", Ui.Boxes.Single());
            Assert.True(Ui.Run(() => f.Visible));
            Assert.DoesNotContain("程序被关闭！", Work.Log);
            Work.Close(f);
            Assert.Contains("程序被关闭！", Work.Log);
        }

        [Fact]
        public void Online_step4_fetches_a_missing_crop_image_from_the_platform_and_keeps_it()
        {
            Work.New();
            string store = Online();
            // The crop image exists only in the platform store under M0603/Pos1. Opening step
            // index 3 copies it into 1/Pos1 and loads it as CropImages[0].
            Img.Save(Img.Chip(300, 300, 150, 150, 120), Path.Combine(store, "M0603", "Pos1", "smallregion_a.bmp"));
            var f = Work.Main(3);
            Assert.True(File.Exists("1/Pos1/smallregion_a.bmp"));
            Ui.Run(() => Assert.NotNull(Ui.Field<System.Collections.Generic.List<HalconDotNet.HImage>>(Ui.Field<PanelRegionSet>(f, "pnRegionSet"), "CropImages")[0]));
            Work.Close(f);
        }

        [Fact]
        public void Missing_profile_is_left_out_and_an_edited_id_without_profile_leaves_the_list_empty()
        {
            Work.New();
            // Id 9 is registered and made the edited profile without any 9/product.xml, so the
            // reload inside EditConfig logs the missing file.
            EditConfig(c => { c.productIDs.Add(9); c.setProductID = 9; });
            Assert.Contains("料型档案不存在：9/product.xml", Work.Log);
            var f = Work.Main();
            // The list ends up empty, and the window reports the empty current product in a
            // message box.
            Assert.Empty(Ui.Run(() => Items(f)));
            Assert.Contains("当前产品信息为空！", Ui.Boxes);
            Work.Close(f);
        }
    }
}
