/*
 * Starts the application's entry point through the Ui helper and waits for the main settings
 * window. It then checks that window's product list and title against the shipped profile, closes
 * the window, and confirms the shutdown entry in the log.
 */
using System.Linq;
using System.Windows.Forms;
using Brivono.Algorithm.Comm;
using Brivono.Algorithm.SolidWelding.UI;
using Xunit;

namespace SolidWelding.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_with_shipped_settings_opens_main_window_listing_the_profile()
        {
            Work.New();
            Ui.Post(() => typeof(FSettingNew).Assembly.EntryPoint.Invoke(null, null));
            // The entry point is only posted, so the test polls OpenForms until the window
            // appears.
            Ui.WaitFor(() => Application.OpenForms.OfType<FSettingNew>().Any());
            var f = Ui.Run(() => Application.OpenForms.OfType<FSettingNew>().First());

            Ui.Run(() =>
            {
                var list = Ui.Field<ListBox>(f, "tvProduct");
                Assert.Equal(new object[] { "1-SW0603-(在检)-(模板)-(建档)" }, list.Items.Cast<object>().ToArray());
                Assert.Equal(0, list.SelectedIndex);
                Assert.Equal("慧眼固焊检测-当前在检料型：SW0603 ,料型ID：1——当前建档料型：SW0603,料型ID：1", f.Text);
            });

            Work.Close(f);
            // The test waits for the window to disappear before it reads the log.
            Ui.WaitFor(() => !Application.OpenForms.OfType<FSettingNew>().Any());
            Assert.Contains("程序被关闭！", Work.Log);
        }
    }
}
