/*
 * Holds a list of MailerCODDetailItemVM entries, together with a keyword string, a busy flag tied
 * to the loading popup, and an empty-list flag. Nothing in this class fills PreviewList.
 * GetCODDetail gathers the model behind each listed entry.
 */
using API.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MiveRel.Commons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.ViewModels
{
    public class SelectCODSPCViewModel : BaseItemViewModel
    {
        public bool IsLoaded { get; set; }
        private bool _isNoItemInList;
        public bool IsNoItemInList
        {
            get
            {
                return _isNoItemInList;
            }
            set
            {
                SetProperty(ref _isNoItemInList, value);
            }
        }

        private bool _isBusy;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // Shows or hides the loading popup on each assignment, whether or not the value
                // changes, before raising the property change.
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

        private string _keyWord;
        public string KeyWord
        {
            get
            {
                return _keyWord;
            }
            set
            {
                SetProperty(ref _keyWord, value);
            }
        }

        public ObservableCollection<MailerCODDetailItemVM> PreviewList { get; set; }

        public SelectCODSPCViewModel()
        {
            PreviewList = new ObservableCollection<MailerCODDetailItemVM>();
            IsLoaded = false;
            // KeyWord starts as an empty string, so bindings never see null at first.
            KeyWord = string.Empty;
        }

        /// <summary>
        /// Builds a new list with each entry's MCODDetail in PreviewList order. An empty
        /// PreviewList returns an empty list, not null.
        /// </summary>
        public List<MailerCODDetailModel> GetCODDetail()
        {
            var list = new List<MailerCODDetailModel>();

            foreach (var item in this.PreviewList)
            {
                list.Add(item.MCODDetail);
            }

            return list;
        }
    }

}
