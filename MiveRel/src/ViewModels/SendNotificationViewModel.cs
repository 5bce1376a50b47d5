/*
 * Reuses the received-notification view model for sent notifications by replacing only
 * LoadNotificationPreview, which calls GetAllSendNotificationAsync. It uses the inherited page
 * index, page size and end-of-list flag. Paging, the empty-state flag, the busy popup and error
 * reporting follow the same steps as the base method, but every item is shown without the warning
 * image.
 */
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class SendNotificationViewModel : ReceiveNotificationViewModel
    {
        /// <summary>
        /// A refresh here resets only the list and paging state; NotificationCount and
        /// HasNewNotification keep their values.
        /// </summary>
        public override async void LoadNotificationPreview(bool isRefresh = false, bool isLoadMore = false)
        {
            if (isRefresh)
            {
                PreviewList.Clear();
                _isEndedList = false;
                _currentPageIndex = -1;
            }

            // After a short or empty page has ended the list, calls return with no request until a
            // refresh.
            if (_isEndedList)
            {
                return;
            }

            // Advanced before the request; an error steps it back for the next load-more.
            _currentPageIndex++;

            IsBusy = true;
            IsNoItemInList = false;

            var dataResult = await App.Controller.GetAllSendNotificationAsync(_currentPageIndex, _pageSize);

            Device.BeginInvokeOnMainThread(() =>
            {
                
                if (!dataResult.IsError)
                {
                    var notificationList = dataResult.Data;
                    if (notificationList != null && notificationList.Count > 0)
                    {
                        // Fewer items than the page size, such as 5 of 20, marks this as the last
                        // page.
                        if (notificationList.Count < _pageSize)
                        {
                            _isEndedList = true;
                        }

                        foreach (var notificationItem in notificationList)
                        {
                            // WarningImage is set to an empty string for each item.
                            var notificationViewModel = new NotificationItemViewModel()
                            {
                                Avatar = notificationItem.Avatar,
                                LText1 = notificationItem.LText1,
                                LText2 = notificationItem.LText2,
                                LText3 = notificationItem.LText3,
                                RText1 = notificationItem.RText1,
                                RText2 = notificationItem.RText2,
                                DocumentID = notificationItem.DocumentID,
                                WarningImage = ""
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

                        // A null or empty page ends the list. IsNoItemInList is raised only on a
                        // first load or a refresh, not on load-more.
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

                // Hides the loading popup after whichever branch ran.
                IsBusy = false;
            });
            
        }
    }

}
