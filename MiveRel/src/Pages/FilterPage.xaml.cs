/*
 * Builds a filter form at runtime from a filter configuration that the view model loads for a
 * function id and filter name. On first appearance, BuildControlHelper turns each configuration
 * detail into a control, which is kept in controlLists and added to MainStackLayout. Controls that
 * are not comboboxes get a label beside them. When a control raises SelectionChanged, the combobox
 * whose ParentControl names it is cleared and reloaded. Errors from the view model or the helper
 * are shown as a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MiveRel.Portable.Commons;
using MiveRel.ViewModels;
using MiveRel.Commons;
using Xamarin.Forms;
using MiveRel.FilterControls;
using API.Models;

namespace MiveRel.Pages
{
    public partial class FilterPage : ContentPage
    {
        public bool IsExpended { get; set; }

        /// <summary>
        /// Kept until OnAppearing, because the form is built there and not in the constructor.
        /// </summary>
        string _functionId = null;

        string _filterName = null;

        FilterViewModel _viewModel = new FilterViewModel();

        /// <summary>
        /// Holds one entry per configuration detail, in configuration order; it is searched for
        /// dependent comboboxes and read to collect values.
        /// </summary>
        List<IFBaseControl> controlLists = new List<IFBaseControl>();

        public FilterPage(string functionId, string filterName)
        {
            InitializeComponent();

            _functionId = functionId;

            _filterName = filterName;
            this.Title = "";

            // Subscribed before any load starts, so errors raised while BuildFilterType runs are
            // shown on this page.
            _viewModel.ProcessDataError += _viewModel_ProcessDataError;

        }

        /// <summary>
        /// Handles the ProcessDataError event of the _viewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="error">The error.</param>
        void _viewModel_ProcessDataError(object sender, string error)
        {
            CommonHelper.ShowMessage(GlobalParameter.ERROR_CAPTION_STRING, error, this);
            this.IsExpended = false;
        }

        /// <summary>
        /// When overridden, allows application developers to customize behavior immediately prior to the <see cref="T:Xamarin.Forms.Page" /> becoming visible.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.IsExpended = false;
            // The IsLoaded guard stops a later return to the page from adding a second set of
            // controls to MainStackLayout.
            if (!_viewModel.IsLoaded)
            {
                BuildFilterType(_functionId, _filterName);
                // BuildFilterType is async void and returns at its first await, so this flag is
                // set before the configuration has arrived.
                _viewModel.IsLoaded = true;
            }
        }

        /// <summary>
        /// Builds the type of the filter.
        /// </summary>
        /// <param name="functionId">The function identifier.</param>
        /// <param name="filterName">Name of the filter.</param>
        async void BuildFilterType(string functionId, string filterName)
        {
            ConfigFilterModel data = await _viewModel.LoadFilterConfig(functionId, filterName);

            // When no configuration comes back, the page stays empty.
            if (data != null)
            {
                List<ConfigFilterDetailModel> configDetails = data.ListDetail;

                BuildControlHelper helper = new BuildControlHelper();

                helper.SelectionChanged += this.Helper_SelectionChanged;

                helper.ProcessDataError += this._viewModel_ProcessDataError;

                foreach (ConfigFilterDetailModel detail in configDetails)
                {

                    // handle comboboxes                
                    FilterPage parent = null;
                    // Only "CBX" controls receive this page as parent; every other type gets null.
                    if (detail.ControlType == "CBX")
                    {
                        parent = this;
                    }
                    IFBaseControl _control = helper.BuidControl(detail, parent);
                    this.controlLists.Add(_control);

                    if (detail.ControlType != "CBX")
                    {
                        this.MainStackLayout.Children.Add(BuildControlWithLabel(detail.LabelName, _control.Instance));
                    }
                    else
                    {
                        this.MainStackLayout.Children.Add(_control.Instance);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the control with label.
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="control">The control.</param>
        private View BuildControlWithLabel(string label, View control)
        {
            StackLayout stackLayout = new StackLayout();
            stackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackLayout.Orientation = StackOrientation.Horizontal;

            // The control fills the space that the label leaves in the row.
            control.HorizontalOptions = LayoutOptions.FillAndExpand;
            Label _label = new Label
            {
                Text = label,
                Style = (Style)Application.Current.Resources["LabelListPickerStyle"]
            };

            stackLayout.Children.Add(_label);
            stackLayout.Children.Add(control);

            return stackLayout;
        }

        private void Helper_SelectionChanged(object sender, ConfigFilterDetailModel data)
        {
			// Finds the dependent control by name. For example, if the changed control has
			// ControlName "Province", this takes the first control whose ParentControl is
			// "Province".
			var childControls = this.controlLists.FirstOrDefault(o => o.DataContext.ParentControl == data.ControlName);
            if(childControls != null)
            {
                // Clears the old value first, so a choice made under the previous parent value is
                // not kept.
                childControls.SetValue(string.Empty);
                var refLookup = childControls as IFBaseComboboxControl;
                var parentControl = sender as IFBaseControl;
                // The parent's current value becomes the key for reloading the dependent
                // combobox's reference source.
                string parentValue = parentControl.GetValue().ToString();
                refLookup.LoadReferenceSourceAsync(parentValue);
            }
			
        }

        /// <summary>
        /// Called when [save click].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnSaveClick(object sender, EventArgs e)
        {
            List<object> lstResult = new List<object>();
            foreach (var item in this.controlLists)
            {

                // Gathers one value per control, in the same order as controlLists.
                lstResult.Add(item.GetValue());
            }
        }

    }
}
