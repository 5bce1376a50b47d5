/*
 * Loads a filter configuration through App.Controller and shows a loading popup while the request
 * runs. LoadFilterConfig sets IsBusy, whose setter shows or hides the popup, and reports failures
 * through ErrorNotify instead of throwing.
 */
using API.Models;
using System;
using System.Threading.Tasks;
using MiveRel.Commons;

namespace MiveRel.ViewModels
{
    public class FilterViewModel : BaseItemViewModel
    {
        private bool _isBusy;

        public bool IsLoaded { get; set; }

        /// <summary>
        /// Hides the base IsBusy, so every assignment also shows or hides the popup, even when the
        /// value does not change.
        /// </summary>
        public new bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (value)
                {
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                }
                else
                {
                    CommonHelper.HideLoadingPopup();
                }

                SetProperty(ref _isBusy, value);
            }
        }

        public async Task<ConfigFilterModel> LoadFilterConfig(string functionId, string filterName)
        {
            IsBusy = true;
            ConfigFilterModel result = null;
            try
            {

                var respone = await App.Controller.GetFilterConfilterAsync(functionId, filterName);
                if (!respone.IsError)
                {
                    result = respone.Data;
                }
                else
                {
                    ErrorNotify(this, respone.Message);
                }
            }
            catch (Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }

            // Reached on both success and error because the catch swallows exceptions; after any
            // error the result stays null.
            IsBusy = false;
            return result;
        }
    }
}
