/*
 * A filter field that shows a label, an entry and an arrow, and lists names loaded from a service
 * adapter picked by CBXName. Tapping the field pushes a ListFilterPage with those names, and the
 * picked name goes into the entry and raises SelectionChangedCBX. GetValue maps the shown name
 * back to its id through the loaded dictionary. Setting DataContext builds the layout, and the
 * control loads its own list only when it has no ParentControl; otherwise its list stays empty
 * until LoadReferenceSourceAsync or LoadCBXDataSourceAsync runs. PageContext must be set before
 * the first tap.
 */
using API.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveRel.FilterControls;
using MiveRel.FilterControls.Adapters;
using MiveRel.Pages;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FCombox : StackLayout, IFBaseControl, IFBaseComboboxControl
    {
        /// <summary>
        /// Returned by GetValue when the entry text is not a loaded name.
        /// </summary>
        private string _idValue = string.Empty;
        /// <summary>
        /// Maps each shown name (key) to its id (value), and is replaced as a whole on each load.
        /// </summary>
        Dictionary<string, string> _dataDic = new Dictionary<string, string>();
        /// <summary>
        /// Created with the control so the DataContext setter can write default text before
        /// BuildControl places the entry in the layout.
        /// </summary>
        private Entry _entry = new Entry();
        public FCombox()
        {

            HorizontalOptions = LayoutOptions.FillAndExpand;
            Orientation = StackOrientation.Vertical;
        }
        /// <summary>
        /// Appends to Children on each call, so it relies on being run once per control; it is
        /// async void, so the DataContext setter does not wait for the list to load.
        /// </summary>
        public async void BuildControl()
        {
            var label = new Label();
            label.Text = DataContext.LabelName;
            label.Style = (Style)Application.Current.Resources["LabelListPickerStyle"];
            Children.Add(label);

            Grid grid = new Grid();
            grid.HorizontalOptions = LayoutOptions.FillAndExpand;
            StackLayout stack = new StackLayout();
            stack.HorizontalOptions = LayoutOptions.FillAndExpand;
            stack.Orientation = StackOrientation.Horizontal;
            _entry.Style = (Style)Application.Current.Resources["ContentCBXStyle"];
            _entry.Text = DataContext.DefaultValueName;
            stack.Children.Add(_entry);

            Label arrowDown = new Label();
            arrowDown.Style = (Style)Application.Current.Resources["ArrowExtendedStyle"];
            stack.Children.Add(arrowDown);

            // Added to the same grid cell after the entry stack, so it lies on top and takes the
            // tap that opens the list instead of letting the entry get focus.
            StackLayout layout = new StackLayout();
            layout.HorizontalOptions = LayoutOptions.FillAndExpand;
            layout.BackgroundColor = Color.Transparent;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
            layout.GestureRecognizers.Add(tapGestureRecognizer);

            grid.Children.Add(stack);
            grid.Children.Add(layout);

            Children.Add(grid);

            if (string.IsNullOrEmpty(DataContext.ParentControl))
                await LoadCBXDataSourceAsync();
        }

        public event SelectionChangedHandler SelectionChangedCBX;

        public event ProcessErrorHandler ProcessError;

        /// <summary>
        /// Built anew on each read in dictionary order, so the list page gets the names loaded at
        /// tap time.
        /// </summary>
        public List<string> DataSourceList => _dataDic.Keys.ToList();

        public FilterPage PageContext { get; set; }

        #region IFBaseControl
        private API.Models.ConfigFilterDetailModel _dataContext;
        public API.Models.ConfigFilterDetailModel DataContext
        {
            get { return _dataContext; }
            set
            {
                // Reference comparison; assigning null throws when IsReadOnly is read.
                if (_dataContext != value)
                {
                    _dataContext = value;
                    IsEnabled = !_dataContext.IsReadOnly;
                    if (!string.IsNullOrEmpty(_dataContext.DefaultValueName))
                    {
                        _entry.Text = _dataContext.DefaultValueName;
                    }
                    // Runs only when a different model is assigned, and is not awaited.
                    BuildControl();
                }
            }
        }

        /// <summary>
        /// Example: with the dictionary holding "A" → "7" and the entry showing "A", the result is
        /// "7"; text that is not a key gives _idValue.
        /// </summary>
        public object GetValue()
        {
            var id = _idValue;
            if (_entry.Text != null && _dataDic.ContainsKey(_entry.Text))
            {
                id = _dataDic[_entry.Text];
            }
            return id;
        }

        /// <summary>
        /// Sets the shown name, not the id; a non-string value makes the cast throw, and GetValue
        /// returns an id only if this text is a loaded key.
        /// </summary>
        public void SetValue(object value)
        {
            _entry.Text = (string)value;
        }

        public View Instance
        {
            get
            {
                return this;
            }
        }
        #endregion

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Flag kept on the page so a second tap cannot push another list page; a null
            // PageContext throws here.
            if (PageContext.IsExpended)
                return;

            PageContext.IsExpended = true;
            var listPage = new ListFilterPage(DataContext.CBXTitle, DataSourceList);
            // A new page is made on each tap, so each handler belongs to one list page.
            listPage.ItemSelected += ListPage_ItemSelected;
            await PageContext.Navigation.PushAsync(listPage);
        }

        private void ListPage_ItemSelected(object sender, string itemSelected)
        {
            _entry.Text = itemSelected;

            // Passes the model, not the picked text; a listener reads the new id through GetValue.
            if (SelectionChangedCBX != null)
                SelectionChangedCBX(this, DataContext);
        }

        /// <summary>
        /// Sets Param on a fresh adapter before loading, so the adapter can narrow the list by it;
        /// when CBXName has no adapter the old dictionary is kept.
        /// </summary>
        public async Task LoadReferenceSourceAsync(string param)
        {
            var adapter = GetAdapter();
            if (adapter != null)
            {
                adapter.Param = param;
                adapter.ProcessDataError += Instance_ProcessDataError;
                _dataDic = await adapter.LoadCBXDataAsync();
            }
        }

        /// <summary>
        /// Loads without setting Param on the adapter; BuildControl calls it for a combobox with no
        /// ParentControl.
        /// </summary>
        public async Task LoadCBXDataSourceAsync(string param = null)
        {
            var adapter = GetAdapter();
            if (adapter != null)
            {
                adapter.ProcessDataError += Instance_ProcessDataError;
                _dataDic = await adapter.LoadCBXDataAsync();
            }
        }

        /// <summary>
        /// Forwards the adapter as sender rather than this control.
        /// </summary>
        private void Instance_ProcessDataError(object sender, string error)
        {
            if (ProcessError != null)
                ProcessError(sender, error);
        }

        /// <summary>
        /// Gives null for any CBXName other than Country, Province and District, and both load
        /// methods then skip loading.
        /// </summary>
        private ServiceAdapter GetAdapter()
        {
            ServiceAdapter service = null;
            switch (DataContext.CBXName)
            {
                case FComboboxType.FCBX_COUNTRY: //Country
                    service = new CountryCBXServiceAdapter();
                    break;
                case FComboboxType.FCBX_PROVINCE: //Province
                    service = new ProvinceCBXServiceAdapter();
                    break;
                case FComboboxType.FCBX_DISTRICT: //District
                    service = new DistrictCBXServiceAdapter();
                    break;
                default:
                    break;
            }

            return service;
        }

        public delegate void SelectionChangedHandler(object sender, ConfigFilterDetailModel data);
        public delegate void ProcessErrorHandler(object sender, string message);

        public ValidateData Validate()
        {
            var valid = new ValidateData();
            // Checks only that the entry is not empty, not that its text is a loaded name; the
            // message is built from LabelName.
            if (DataContext.IsRequired && string.IsNullOrEmpty(_entry.Text))
            {
                valid.IsError = true;
                valid.Message = string.Format("{0} không được để trống!", DataContext.LabelName);
                return valid;
            }
            return valid;
        }
    }
}
