/*
 * Shows a dashboard of four tile sections (summary, delivery, mailer-input quantity and
 * mailer-input amount), each with a picker that chooses a filter type and a grid that shows the
 * figures for that filter. The constructor attaches the pickers' selection handlers before
 * LoadData fills the pickers and selects their first entry, so those selections start the first
 * load of every section. A selection or a refresh maps the picker index to a query value, asks the
 * view model for that section's data, wraps each returned row in an ItemInfo tagged with its
 * section and filter, and rebuilds the section's grid as three-column tiles. Tapping a tile reads
 * its ItemInfo back from the tile's binding context and pushes either QuickInputPage or
 * DeliveryPage, while a flag blocks a second push until the first one finishes.
 */
using API.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Set while a tile tap is pushing a page, so repeated taps during the awaited push are
        /// ignored; every path of the tap handler that sets it also clears it again.
        /// </summary>
        bool _isNavigate { get; set; }
        /// <summary>
        /// Display names shown in all four pickers; a picker's selected index is used to read the
        /// matching entry of _buildDataQuery, so the two lists must line up position by position.
        /// </summary>
        List<string> _buildData = GlobalParameter.FILTER_TYPES_NAME;

        /// <summary>
        /// Query values sent to the view model, chosen by the same index as the name the user
        /// picked from _buildData.
        /// </summary>
        List<string> _buildDataQuery = GlobalParameter.FILTER_TYPES_VALUE;

        /// <summary>
        /// One view model instance serves the loads of all four sections.
        /// </summary>
        HomePageViewModel _viewModel = new HomePageViewModel();

        public HomePage()
        {
            InitializeComponent();

            // Handlers are attached before LoadData sets SelectedIndex, so that assignment raises
            // SelectedIndexChanged and loads each section for the first entry; attaching them
            // afterwards would leave the grids empty until the user changes a picker or refreshes.
            StatisticsPicker.SelectedIndexChanged += StatisticsPicker_SelectedIndexChanged;
            DeliveryPicker.SelectedIndexChanged += DeliveryPicker_SelectedIndexChanged;
            MailerInputPicker.SelectedIndexChanged += MailerInputPicker_SelectedIndexChanged;
            CostPicker.SelectedIndexChanged += CostPicker_SelectedIndexChanged;

            LoadData();
        }

        void CostPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The cost picker drives the amount figures, which are drawn into CostGrid. A
                // SelectedIndex of -1 (no selection) or one past the end of _buildDataQuery throws
                // here, and the exception is shown in the message dialog instead of starting a
                // load.
                var i = CostPicker.SelectedIndex;
                LoadMailerInputAmount(_buildDataQuery[i]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }

        void MailerInputPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The mailer-input picker drives the quantity figures, which
                // LoadMailerInputQuantity draws into MailerInputGrid.
                var i = MailerInputPicker.SelectedIndex;
                LoadMailerInputQuantity(_buildDataQuery[i]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }

        void DeliveryPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                var i = DeliveryPicker.SelectedIndex;
                LoadDelivery(_buildDataQuery[i]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }

        void StatisticsPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Only index errors reach this catch; errors inside the load itself are swallowed
                // by the load method.
                var i = StatisticsPicker.SelectedIndex;
                LoadStatistics(_buildDataQuery[i]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }

        void LoadData()
        {
            // Each name is added to all four pickers, so every picker shares one index space with
            // _buildDataQuery.
            foreach(var item in _buildData)
            {
                StatisticsPicker.Items.Add(item);
                MailerInputPicker.Items.Add(item);
                CostPicker.Items.Add(item);
                DeliveryPicker.Items.Add(item);
            }

            // The pickers start with no selection, so each assignment changes the index and fires
            // its handler; together these four lines start four concurrent loads.
            StatisticsPicker.SelectedIndex = 0;
            MailerInputPicker.SelectedIndex = 0;
            CostPicker.SelectedIndex = 0;
            DeliveryPicker.SelectedIndex = 0;
        }

        /// <summary>
        /// Replaces the content of a section grid with a three-column tile layout, one tile per
        /// item. mainGrid is expected to hold at most the single grid this method added on its
        /// previous call, and only that first child is removed before the new grid is added.
        /// </summary>
        void ShowResultData(Grid mainGrid, Color colorGrid, List<ItemInfo> itemList)
        {
            //Remove child control
            if(mainGrid.Children.Any())
            {
                mainGrid.Children.RemoveAt(0);
            }

            //Load new controls
            var gMain = new Grid();
            // The row count is the item count divided by three, rounded up: 7 items give 7 / 3 =
            // 2, plus 1 for the remainder, so 3 rows and a height request of 300. An empty list
            // gives 0 rows and a zero-height grid.
            var rowHeight = itemList.Count / 3 + (itemList.Count % 3 == 0 ? 0 : 1);
            gMain.HeightRequest = rowHeight * 100;
            gMain.HorizontalOptions = LayoutOptions.Fill;
            gMain.VerticalOptions = LayoutOptions.Fill;

            gMain.ColumnDefinitions.Add(new ColumnDefinition());
            gMain.ColumnDefinitions.Add(new ColumnDefinition());
            gMain.ColumnDefinitions.Add(new ColumnDefinition());

            for (var i = 0; i < rowHeight; i++)
            {
                gMain.RowDefinitions.Add(new RowDefinition
                {
                    Height = new GridLength(100)
                });
            }

            for (var i = 0; i < itemList.Count; i++)
            {
                // Tiles fill row by row: item 5 lands in row 5 / 3 = 1 and column 5 % 3 = 2.
                var row = i / 3;
                var col = i % 3;

                var parent = new Grid();

                parent.SetValue(Grid.RowProperty, row);
                parent.SetValue(Grid.ColumnProperty, col);
                parent.HorizontalOptions = LayoutOptions.Fill;
                parent.VerticalOptions = LayoutOptions.Fill;
                parent.Padding = new Thickness(3);
                // The outer grid's background, showing around the 3-unit padding, gives the tile
                // its section colour; the inner grid carries the data and the tap.
                parent.BackgroundColor = colorGrid;

                var childGrid = new Grid();
                // The tap handler recovers the item from this binding context, so the recognizer
                // has to sit on this same grid.
                childGrid.BindingContext = itemList[i];

                //Grid event
                var tap = new TapGestureRecognizer();
                tap.Tapped += TaskItemGridTap_Tapped;
                childGrid.GestureRecognizers.Add(tap);

                childGrid.HorizontalOptions = LayoutOptions.Fill;
                childGrid.VerticalOptions = LayoutOptions.Fill;
                childGrid.Padding = new Thickness(3);
                childGrid.WidthRequest = 100;
                childGrid.HeightRequest = 100;
                // Row 0 holds the name in a fixed 45-unit band; row 1 sizes itself to the value
                // label.
                childGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
                childGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var editorTitle = new Label();
                editorTitle.SetValue(Grid.RowProperty, 0);
                editorTitle.VerticalOptions = LayoutOptions.Start;
                editorTitle.HorizontalOptions = LayoutOptions.Start;
                editorTitle.FontSize = 16;
                editorTitle.TextColor = Color.White;
                editorTitle.Text = itemList[i].Name;

                var editorValue = new Label();
                editorValue.SetValue(Grid.RowProperty, 1);
                editorValue.VerticalOptions = LayoutOptions.Start;
                editorValue.HorizontalOptions = LayoutOptions.Start;
                editorValue.FontSize = 24;
                editorValue.FontAttributes = FontAttributes.Bold;
                editorValue.TextColor = Color.White;
                // N0 formats the value with group separators and no decimal places, using the
                // current culture.
                editorValue.Text = itemList[i].Value.ToString("N0");

                childGrid.Children.Add(editorTitle);
                childGrid.Children.Add(editorValue);

                parent.Children.Add(childGrid);

                gMain.Children.Add(parent);
            }

            mainGrid.Children.Add(gMain);
        }

        async void TaskItemGridTap_Tapped(object sender, EventArgs e)
        {
            // A tap that arrives while an earlier push is still awaited is dropped.
            if (_isNavigate)
                return;

            try
            {
                _isNavigate = true;

                // The sender is the inner tile grid built in ShowResultData. If it is not a Grid,
                // the cast yields null and the property access throws, and the catch below then
                // shows a message and clears the flag.
                var itemModel = (sender as Grid).BindingContext as ItemInfo;

                if (itemModel == null)
                {
                    _isNavigate = false;
                    return;
                }

                // Summary tiles open DeliveryPage for the DeliveryCount key and QuickInputPage for
                // any other key. Mailer-input and quantity tiles open QuickInputPage, delivery
                // tiles open DeliveryPage, and any other section does nothing.
                switch (itemModel.DashboardSecction)
                {
                    case DashboardSection.SUMMARY:
                        if (itemModel.GroupKey == "DeliveryCount")
                        {
                            // GroupKey is emptied on a copy of the tile's item, so the list page
                            // receives no group key and the tile keeps its own for the next tap.
                            itemModel = new ItemInfo { GroupType = itemModel.GroupType, GroupName = itemModel.GroupName, Name = itemModel.Name, Value = itemModel.Value, DashboardSecction = itemModel.DashboardSecction };
                            await ProcessNavigateToList(itemModel, false);
                            break;
                        }
                        // Every other summary key gets the same copy without a group key, but
                        // opens QuickInputPage.
                        itemModel = new ItemInfo { GroupType = itemModel.GroupType, GroupName = itemModel.GroupName, Name = itemModel.Name, Value = itemModel.Value, DashboardSecction = itemModel.DashboardSecction };
                        await ProcessNavigateToList(itemModel, true);
                        break;
                    case DashboardSection.MAILERINPUT:
                    case DashboardSection.QUANTITY:
                        // These sections pass the tile's own item, so the target page receives
                        // both its GroupKey and its GroupType.
                        await ProcessNavigateToList(itemModel, true);
                        break;
                    case DashboardSection.DELIVERY:
                        await ProcessNavigateToList(itemModel, false);
                        break;
                    default:
                        break;
                }

                // Cleared only after the awaited push finishes, so the guard covers the whole
                // navigation.
                _isNavigate = false;
            }
            catch (Exception ex)
            {
                // A failed push says why and leaves the tiles tappable again.
                _isNavigate = false;
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }

        /// <summary>
        /// Pushes onto this page's navigation stack; true selects QuickInputPage and false selects
        /// DeliveryPage, and either page is built from the given item.
        /// </summary>
        async Task ProcessNavigateToList(ItemInfo item, bool isQuickInputPage)
        {
            if (isQuickInputPage)
            {
                await Navigation.PushAsync(new QuickInputPage(item));
            }
            else
            {
                await Navigation.PushAsync(new DeliveryPage(item));
            }
        }

        /// <summary>
        /// Loads delivery figures for the given query value into DeliveryGrid. Because it is async
        /// void, it returns to its caller at the first await, so the caller's try never sees
        /// failures from the fetch. Any exception from the fetch or the rendering is swallowed by
        /// the empty catch below, and the previous tiles stay in place.
        /// </summary>
        async void LoadDelivery(string type)
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            try
            {
                //Gọi lấy data
                var data = await _viewModel.LoadDashboardMailerDeliveriesAsync(type);

                List<ItemInfo> itemList = null;

                // When the response has no Data, itemList stays null and the grid is left
                // untouched; an empty Data still rebuilds the grid, but with no tiles.
                if (data.Data != null)
                {
                    itemList = new List<ItemInfo>();
                    foreach (var item in data.Data)
                    {
                        itemList.Add(new ItemInfo
                        {
                            GroupKey = item.GroupKey,
                            Name = item.Name,
                            GroupName = item.GroupName,
                            Value = item.Value,
                            DashboardSecction = DashboardSection.DELIVERY,
                            GroupType = type
                        });
                    }
                }

                if (itemList != null)
                {
                    ShowResultData(DeliveryGrid, Color.FromRgb(4, 180, 49), itemList);
                }

            }
            catch (Exception)
            {
            }

            // Reached both on success and after a swallowed exception, so the popup is hidden
            // either way.
            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Follows the same pattern as LoadDelivery for the amount figures: tiles are tagged
        /// MAILERINPUT and drawn into CostGrid, so tapping them opens QuickInputPage.
        /// </summary>
        async void LoadMailerInputAmount(string type)
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            try
            {
                //Gọi lấy data
                var data = await _viewModel.LoadDashboardQuickInputAmountAsync(type);

                List<ItemInfo> itemList = null;

                if (data.Data != null)
                {
                    itemList = new List<ItemInfo>();
                    foreach (var item in data.Data)
                    {
                        itemList.Add(new ItemInfo
                        {
                            GroupKey = item.GroupKey,
                            Name = item.Name,
                            GroupName = item.GroupName,
                            Value = item.Value,
                            DashboardSecction = DashboardSection.MAILERINPUT,
                            GroupType = type
                        });
                    }
                }

                if (itemList != null)
                {
                    ShowResultData(CostGrid, Color.FromRgb(8, 138, 133), itemList);
                }

            }
            catch (Exception)
            {
            }

            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Follows the same pattern for the quantity figures, which are tagged QUANTITY and drawn
        /// into MailerInputGrid; tapping them opens QuickInputPage.
        /// </summary>
        async void LoadMailerInputQuantity(string type)
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            try
            {
                //Gọi lấy data
                var data = await _viewModel.LoadDashboardQuickInputQuantityAsync(type);

                List<ItemInfo> itemList = null;

                if (data.Data != null)
                {
                    itemList = new List<ItemInfo>();
                    foreach (var item in data.Data)
                    {
                        itemList.Add(new ItemInfo
                        {
                            GroupKey = item.GroupKey,
                            Name = item.Name,
                            GroupName = item.GroupName,
                            Value = item.Value,
                            DashboardSecction = DashboardSection.QUANTITY,
                            GroupType = type
                        });
                    }
                }

                if (itemList != null)
                {
                    ShowResultData(MailerInputGrid, Color.FromRgb(242, 112, 15), itemList);
                }

            }
            catch (Exception)
            {
            }

            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Follows the same pattern for the summary figures, which are tagged SUMMARY and drawn
        /// into StatisticsGrid; the tap handler routes these tiles by GroupKey.
        /// </summary>
        async void LoadStatistics(string type)
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");

            try
            {
                //Gọi lấy data
                var data = await _viewModel.LoadDashboardSummaryAsync(type);

                List<ItemInfo> itemList = null;

                if (data.Data != null)
                {
                    itemList = new List<ItemInfo>();
                    foreach (var item in data.Data)
                    {
                        // GroupType keeps the query value the figures were loaded with, and it
                        // travels with the tapped item to the list page.
                        itemList.Add(new ItemInfo
                        {
                            GroupKey = item.GroupKey,
                            Name = item.Name,
                            GroupName = item.GroupName,
                            Value = item.Value,
                            DashboardSecction = DashboardSection.SUMMARY,
                            GroupType = type
                        });
                    }
                }

                if (itemList != null)
                {
                    ShowResultData(StatisticsGrid, Color.FromRgb(0, 156, 204), itemList);
                }

            }
            catch (Exception)
            {
            }

            CommonHelper.HideLoadingPopup();
        }

        /// <summary>
        /// Reloads all four sections from the pickers' current selections. Each call sits in its
        /// own try, so an index error for one picker is reported without stopping the others. The
        /// loads are not awaited, so they run side by side, and each one shows and hides the
        /// loading popup on its own.
        /// </summary>
        void OnRefreshClick(object sender, EventArgs e)
        {
            try
            {
                LoadStatistics(_buildDataQuery[StatisticsPicker.SelectedIndex]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }

            try
            {
                LoadDelivery(_buildDataQuery[DeliveryPicker.SelectedIndex]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }

            try
            {
                LoadMailerInputQuantity(_buildDataQuery[MailerInputPicker.SelectedIndex]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }

            try
            {
                LoadMailerInputAmount(_buildDataQuery[CostPicker.SelectedIndex]);
            }
            catch (Exception ex)
            {
                CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, ex.Message, this);
            }
        }
    }
}
