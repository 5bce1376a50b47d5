/*
 * Opens the filter form from list pages and checks it against the stub server's filter
 * configuration: the labelled controls it builds, the dates they start on, how picking a province
 * reloads the district combobox, and the server's message when a page has no configuration. xUnit
 * creates a new AppDriver for each test.
 */
using API.Models;
using MiveRel.FilterControls;
using MiveRel.Pages;
using Stubs;
using Xamarin.Forms;
using Xunit;

namespace MiveRel.Tests
{
    /// <summary>
    /// Job 24: "Lọc" on a list page opens the filter form the server configures for that page.
    /// </summary>
    public class FilterTests : IDisposable
    {
        private readonly AppDriver _app = new AppDriver();

        public void Dispose()
        {
            _app.Dispose();
        }

        private FilterPage OpenFilter(int menuId)
        {
            _app.OpenMenu(menuId);
            // The "Lọc" item is looked up on the last page of the detail navigation stack, the
            // list page the menu just opened.
            _app.Toolbar("Lọc", _app.Root.Detail.Navigation.NavigationStack.Last());
            return Assert.IsType<FilterPage>(_app.Top);
        }

        /// <summary>
        /// Taps the combobox's tap layer; returns the names the list page offers.
        /// </summary>
        private List<string> OpenCombobox(FCombox box)
        {
            // The last view inside the combobox that has a gesture recognizer is taken as its tap
            // layer.
            _app.Tap(_app.Views<View>(box).Last(v => v.GestureRecognizers.Any()));
            Assert.IsType<ListFilterPage>(_app.Top);
            return _app.Rows(null).Cast<string>().ToList();
        }

        [Fact]
        public void Filter_ShowsThePagesControls_AndAProvinceNarrowsTheDistricts()
        {
            // A province-01 district inserted at index 3, so the narrowed list has to be picked
            // out rather than taken as a leading run.
            _app.Server.Data.Districts.Insert(3, new DistrictCBX { DistrictID = "003", DistrictName = "Quận Ba Dinh", ProvinceID = "01" });
            _app.Login();
            var filter = OpenFilter(1);
            // Null texts and the "▼" arrows are left out, leaving one label per control.
            Assert.Equal(new[] { "Tỉnh/TP", "Quận/Huyện", "Từ ngày", "Đến ngày", "Số bưu phẩm" }, _app.Views<Label>(filter).Select(l => l.Text).Where(t => t != null && t != "▼"));
            Assert.All(_app.Views<FDatePicker>(filter), d => Assert.Equal(DateTime.Today, d.Date));
            var boxes = _app.Views<FCombox>(filter);

            var store = _app.Server.Data;
            Assert.Equal(store.Provinces.Select(p => p.ProvinceName), OpenCombobox(boxes[0]));
            // Row 1 is the province whose id is "01"; the value and the district list load
            // asynchronously, hence the waits.
            _app.TapRow(null, 1);
            _app.WaitFor(() => ((IFBaseControl)boxes[0]).GetValue().Equals("01"));
            Assert.Same(filter, _app.Top);
            _app.WaitFor(() => boxes[1].DataSourceList.Any());
            Assert.Equal(store.Districts.Where(d => d.ProvinceID == "01").Select(d => d.DistrictName), OpenCombobox(boxes[1]));

            filter = OpenFilter(2);
            // Menu 2's form has a single checkbox, switched on.
            Assert.True(_app.Views<FCheckBox>(filter).Single().IsToggled);
        }

        [Fact]
        public void Filter_WithoutAServerConfiguration_ShowsTheServersMessage()
        {
            // Without the PBPDHM configuration, menu 19's form has no controls and shows the
            // server's message.
            _app.Server.Data.FilterConfigs.RemoveAll(c => c.FunctionID == "PBPDHM");
            _app.Login();
            var filter = OpenFilter(19);
            Assert.Contains(AppDriver.Error("Không tìm thấy cấu hình lọc PBPDHM/PhatBuuPhamDH"), _app.Alerts);
            Assert.Empty(_app.Views<View>(filter).OfType<IFBaseControl>());
        }
    }
}
