/*
 * Shows one notification's detail with its comment thread and posts new comments to that thread.
 * The constructor fixes which document is loaded and whether it is viewed as received. LoadData
 * fetches the document through App.Controller and either fills every field or, on reload, appends
 * only the comments beyond those already held. AddComment posts the text, sets _isAfterComment and
 * then triggers a reload, so that reload adds the new comment without playing the notification
 * sound. Server-reported errors and thrown exceptions both go to ErrorNotify.
 */
using System;
using API.Models;
using System.Collections.ObjectModel;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class NotificationDetailViewModel : BaseItemViewModel
    {
        private string _documentId;
        private bool _isReceiveView;
        /// <summary>
        /// Set by AddComment after a successful post, so the next reload that finds new comments
        /// treats them as the user's own and skips the sound. That reload clears it again.
        /// </summary>
        private bool _isAfterComment;
        /// <summary>
        /// Appended to in place rather than replaced, which lets a reload compare its count against
        /// the server's list.
        /// </summary>
        public ObservableCollection<NotiCommentModel> Comments { get; set; }

        private string _comment;
        public string Comment
        {
            get { return _comment; }
            set { SetProperty(ref _comment, value); }
        }

        private string _subject;
        public string Subject
        {
            get { return _subject; }
            set { SetProperty(ref _subject, value); }
        }

        private string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                SetProperty(ref _message, value);
            }
        }

        private string _expiryDate;
        public string ExpiryDate
        {
            get { return _expiryDate; }
            set { SetProperty(ref _expiryDate, value); }
        }

        private string _imageSource;
        public string ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        private bool _isNoItemInList;
        public bool IsNoItemInList
        {
            get { return _isNoItemInList; }
            set { SetProperty(ref _isNoItemInList, value); }
        }

        private int _listHeight;
        public int ListHeight
        {
            get { return _listHeight; }
            set { SetProperty(ref _listHeight, value); }
        }

        public NotificationDetailViewModel(string documentId, bool isReceiveView)
        {
            _documentId = documentId;
            _isReceiveView = isReceiveView;
            Comments = new ObservableCollection<NotiCommentModel>();
        }

        /// <summary>
        /// isReload switches between a full fill and an append-only refresh. isBackground
        /// suppresses the loading popup for refreshes that should not block the screen.
        /// </summary>
        public async void LoadData(bool isReload = false, bool isBackground = false)
        {
            if (!isBackground)
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
            }
            try
            {
                DataResponse<NotificationModel> res = await App.Controller.LoadNotificationDetailAsync(_documentId, _isReceiveView);
                if (!res.IsError)
                {
                    var dataObject = res.Data;

                    // A first load copies the header fields and every comment into the collection.
                    if (isReload == false)
                    {
                        Subject = dataObject.Subject;
                        Message = dataObject.Message;
                        ExpiryDate = dataObject.DueDate.ToString("dd/MM/yyyy");
                        ImageSource = dataObject.Picture;
                        foreach (var noti in dataObject.ListComments)
                        {
                            Comments.Add(noti);
                        }
                    }
                    else
                    {
                        // A reload treats the server list as the held comments plus new entries at
                        // the end. With 3 held and 5 returned, indices 3 and 4 are appended and
                        // the header fields are left as they are.
                        int countNew = dataObject.ListComments.Count;
                        int countOld = Comments.Count;
                        if (countOld != countNew)
                        {
                            for (int i = countOld; i < countNew; i++)
                            {
                                Comments.Add(dataObject.ListComments[i]);
                            }
                            // This runs whenever the counts differ, even when the server returns
                            // fewer comments than are held and nothing is appended. The sound
                            // plays unless the change follows this user's own post, in which case
                            // the flag is consumed instead.
                            if (_isAfterComment)
                            {
                                _isAfterComment = false;
                            }
                            else
                            {
                                DependencyService.Get<IAudio>().PlayMp3File("notification");
                            }
                        }
                    }

                    // Both the empty flag and the height use the server's count, not
                    // Comments.Count.
                    IsNoItemInList = dataObject.ListComments.Count == 0;

                    // The height grows by one item height per comment. With no comments the
                    // product is 0, and the next line substitutes a 20-unit minimum.
                    ListHeight = GlobalParameter.LIST_NOTIFICATION_ITEM_HEIGHT * dataObject.ListComments.Count;
                    ListHeight = ListHeight == 0 ? 20 : ListHeight;
                }
                else
                {
                    ErrorNotify(this, res.Message);
                }
            }
            catch (Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }
            // The popup is hidden only if this call showed it.
            if (!isBackground)
            {
                CommonHelper.HideLoadingPopup();
            }
        }

        /// <summary>
        /// Builds a comment for this document stamped with the local time and posts it. On success
        /// it reloads in append mode and clears the entry text.
        /// </summary>
        public async void AddComment()
        {
            CommonHelper.ShowLoadingPopup("Đang tải...");
            try
            {
                var notComment = new NotiCommentModel();
                notComment.DocumentID = _documentId;
                notComment.CommentTime = DateTime.Now;
                notComment.Comment = Comment;

                DataResponse<string> res = await App.Controller.PostCommentNotificationAsync(notComment);

                if (!res.IsError)
                {
                    // Set before the reload so that reload does not play the sound for this
                    // comment.
                    _isAfterComment = true;
                    // Not awaited because LoadData is async void, so Comment is cleared while the
                    // reload is still in flight.
                    LoadData(isReload: true);
                    Comment = string.Empty;
                }
                else
                {
                    ErrorNotify(this, res.Message);
                }
            }
            catch (Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }
            CommonHelper.HideLoadingPopup();
        }
    }
}
