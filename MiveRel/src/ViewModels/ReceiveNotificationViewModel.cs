/*
 * Holds the list of received notifications for a view. Pages are fetched from App.Controller,
 * wrapped as NotificationItemViewModel items and appended to PreviewList. A page index and an
 * end-of-list flag track how far loading has gone. LoadNotificationPreview handles first loads,
 * refreshes and load-more. LoadNewNotificattionCount asks for a new-notification count keyed by
 * the first listed item's ID, and plays a sound and sets a flag when that count changes. IsBusy
 * drives a loading popup and IsNoItemInList an empty-state flag; both are set around each page
 * request.
 */
using API.Models;
using System.Collections.ObjectModel;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;
using System.Linq;
using System;

namespace MiveRel.ViewModels
{
    public class ReceiveNotificationViewModel : BaseItemViewModel
    {

        public bool IsLoaded { get; set; }

        protected bool _isNoItemInList = false;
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
            // The setter shows or hides the loading popup on every assignment, even when the value
            // does not change, and only then raises the property change.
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

        private bool _hasNewNotification;
        public bool HasNewNotification
        {
            get
            {
                return _hasNewNotification;
            }
            set
            {
                SetProperty(ref _hasNewNotification, value);
            }
        }

        private int _notificationCount = 0;
        public int NotificationCount
        {
            get
            {
                return _notificationCount;
            }
            set
            {
                SetProperty(ref _notificationCount, value);
            }
        }

        public ObservableCollection<NotificationItemViewModel> PreviewList { get; set; }

        /// <summary>
        /// Paging state shared with subclasses. The page index is -1 before any load, so the first
        /// request asks for page 0. The page size comes from GlobalParameter. The end flag is set
        /// once a short or empty page has been seen.
        /// </summary>
        protected int _currentPageIndex { get; set; }
        protected int _pageSize { get; set; }
        protected bool _isEndedList { get; set; }

        public ReceiveNotificationViewModel()
        {
            PreviewList = new ObservableCollection<NotificationItemViewModel>();
            IsLoaded = false;
            _currentPageIndex = -1;
            _pageSize = GlobalParameter.PAGE_SIZE;
            _isEndedList = false;
        }

        public void LoadData()
        {
            LoadNotificationPreview();
        }

        /// <summary>
        /// Does nothing while PreviewList is empty, because the request is keyed by the first
        /// item's ID. As an async void method, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void LoadNewNotificattionCount()
        {
            var lastNotification = PreviewList.FirstOrDefault();

            if (lastNotification != null)
            {
                var savedID = lastNotification.ID;

                var updateNotifyResult = await App.Controller.GetNewNotificationCountAsync(savedID);

                if (!updateNotifyResult.IsError)
                {
                    var notificationCount = updateNotifyResult.Data;
                    // Only a positive count that differs from the stored one triggers the sound.
                    // For example, with NotificationCount at 2, a result of 3 plays it and stores
                    // 3, a second 3 does nothing, and 0 leaves 2 in place.
                    if (notificationCount > 0 && notificationCount != NotificationCount)
                    {
                        DependencyService.Get<IAudio>().PlayMp3File("notification");
                        NotificationCount = notificationCount;
                        HasNewNotification = true;

                    }
                }


            }
        }

        /// <summary>
        /// Virtual so a subclass can swap the controller call. isRefresh restarts from page 0.
        /// isLoadMore only stops an empty or failed page from setting IsNoItemInList.
        /// </summary>
        public virtual async void LoadNotificationPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                // A refresh wipes the list, the paging state and the new-notification counter, so
                // the request below fetches page 0 again.
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
                NotificationCount = 0;
                HasNewNotification = false;

            }

            // Once the end of the list is known, further calls return without a request until a
            // refresh resets the flag.
            if (_isEndedList)
            {
                return;
            }

            // The index advances before the request; a failed request steps it back, so the next
            // load asks for that page again.
            _currentPageIndex++;

            IsBusy = true;
            IsNoItemInList = false;

            var dataResult = await App.Controller.GetAllReceiveNotificationAsync(_currentPageIndex, _pageSize);

            // Results are applied through the main thread because PreviewList and the flags feed
            // the bound UI.
            Device.BeginInvokeOnMainThread(() =>
            {

                if (!dataResult.IsError)
                {
                    var notificationList = dataResult.Data;
                    if (notificationList != null && notificationList.Count > 0)
                    {
                        // A page shorter than the page size is the last one. With a page size of
                        // 20, a full page of 20 leaves loading open, while 7 items end it.
                        if (notificationList.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }

                        foreach (var notificationItem in notificationList)
                        {
                            // Unread items get the warning image; read items get an empty string.
                            var notificationViewModel = new NotificationItemViewModel()
                            {
                                ID = notificationItem.ID,
                                Avatar = notificationItem.Avatar,
                                LText1 = notificationItem.LText1,
                                LText2 = notificationItem.LText2,
                                LText3 = notificationItem.LText3,
                                RText1 = notificationItem.RText1,
                                RText2 = notificationItem.RText2,
                                DocumentID = notificationItem.DocumentID,
                                WarningImage = notificationItem.IsRead ? "" : "warning.png"
                            };

                            PreviewList.Add(notificationViewModel);
                        }

                        IsLoaded = true;

                        if (!isLoadMore)
                        {
                            IsNoItemInList = false;
                        }
                    }
                    else
                    {
                        if (!isLoadMore)
                        {
                            IsNoItemInList = true;
                        }

                        // A null or empty page also ends the list, and IsLoaded keeps its previous
                        // value.
                        _isEndedList = true;
                    }
                }
                else
                {
                    if (!isLoadMore)
                    {
                        IsNoItemInList = true;
                    }

                    _currentPageIndex--;
                    ErrorNotify(this, dataResult.Message);
                }

                // Set after whichever branch ran, so the popup is hidden once the result is
                // applied.
                IsBusy = false;
                
            });

        }

    }
}
