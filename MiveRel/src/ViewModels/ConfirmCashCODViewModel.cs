/*
 * Collects a user ID, a password and a signature picture to confirm a COD cash handover for a list
 * of mailers. CompleteConfirm uploads the signature file found at ImageSignPath, validates the
 * three inputs and then posts them with the mailer list to the app controller. On success it
 * deletes the local signature files. DisplaySignedPictureAndroid shows the same file on screen,
 * and Dispose deletes the files as well. IsBusy wraps the request in a loading popup, and the four
 * total properties are plain bound values for the view.
 */
using API;
using API.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
    public class ConfirmCashCODViewModel : BaseItemViewModel, IDisposable
    {
        /// <summary>
        /// Holds the URL returned by the upload. It stays empty until an upload succeeds and is
        /// sent as SignPicture.
        /// </summary>
        private string _signingImageUrl;

        /// <summary>
        /// Open only while CompleteConfirm uploads the signature file, and disposed right after
        /// that upload.
        /// </summary>
        private Stream _signatureStream;
        private string _userId;
        private bool _isBusy;
        private string _password;
        private string _signatureImage;
        /// <summary>
        /// Paths that DeleteImageSign removes. Nothing in this class adds to the list.
        /// </summary>
        private List<string> FileImage = new List<string>();
        private ImageSource _signingImageSource;
        /// <summary>
        /// Further signature paths that DeleteImageSign removes together with FileImage and
        /// ImageSignPath.
        /// </summary>
        public List<string> lstImageSignPath = new List<string>();
        private bool _isHasSigningImage;

        public ConfirmCashCODViewModel() { }

        #region Binding
        public string UserId
        {
            get { return _userId; }
            set
            {
                SetProperty(ref _userId, value);
            }
        }
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (value)
                {
                    Commons.CommonHelper.ShowLoadingPopup("Đang tải...");
                }
                else
                {
                    Commons.CommonHelper.HideLoadingPopup();
                }
                SetProperty(ref _isBusy, value);
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
            }
        }
        public string SignatureImage
        {
            get { return _signatureImage; }
            set
            {
                SetProperty(ref _signatureImage, value);
            }
        }

        public ImageSource SigningImageSource
        {
            get { return _signingImageSource; }
            set
            {
                // A null assignment is ignored, so the previous picture stays bound and no change
                // is raised.
                if (value != null)
                {
                    SetProperty(ref _signingImageSource, value);
                }
            }
        }

        public bool IsHasSigningImage
        {
            get { return _isHasSigningImage; }
            set
            {
                SetProperty(ref _isHasSigningImage, value);
            }
        }
        #endregion

        /// <summary>
        /// hiển thị hình ảnh chữ ký trên thiết bị android
        /// </summary>
        public void DisplaySignedPictureAndroid()
        {
            // If the file does not exist (or ImageSignPath is null), neither property changes, so
            // IsHasSigningImage keeps its old value.
            if (File.Exists(ImageSignPath))
            {
                SigningImageSource = ImageSource.FromFile(ImageSignPath);
                IsHasSigningImage = true;
            }
        }

        public async Task SetSigningImage()
        {
        }

        /// <summary>
        /// Chuyển stream sang mảng bytes
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private byte[] ConvertStreamToArray(Stream stream)
        {
            // The stream is rewound first so it is copied from its start even if it was already
            // read; this requires a seekable stream.
            stream.Position = 0;
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Xử lý cập nhật xác nhận trả tiền cho khách
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public async Task<bool> CompleteConfirm(List<MailerCODDelivery> data)
        {
            IsBusy = true;
            // The uploaded URL is kept between attempts, so a retry after a rejected password does
            // not upload the same picture again. A failed upload leaves it empty, so the next call
            // uploads again.
            // Without a signature file nothing is uploaded, and ValidateData reports the missing
            // signature.
            if (string.IsNullOrEmpty(this._signingImageUrl) && File.Exists(ImageSignPath))
            {
                _signatureStream = new FileStream(ImageSignPath, FileMode.Open);
                this._signingImageUrl = await UploadPictureAsync(this._signatureStream);
                _signatureStream.Dispose();
            }

            // ValidateData returns true when something is missing, so this branch runs only when
            // the URL, UserId and Password are all present.
            if (!ValidateData())
            {
                var obj = new CashReceiptCODModel();
                obj.UserID = this.UserId;
                obj.Password = this.Password;
                obj.SignPicture = this._signingImageUrl;
                obj.ListMailer = data;
                var dataResult = await App.Controller.PostConfirmCODAsync(obj);
                if (!dataResult.IsError)
                {
                    // The success path clears the busy state and deletes the signature files
                    // before it returns. Every other path reaches the shared reset below and
                    // returns false.
                    IsBusy = false;
                    DeleteImageSign();
                    return true;
                }
                else
                {
                    // The entered values and the uploaded URL stay in place, so the user can
                    // correct the password and call again.
                    ErrorNotify(this, dataResult.Message);
                }
            }
            IsBusy = false;
            return false;
        }

        /// <summary>
        /// Xoá các ảnh đã chụp
        /// </summary>
        private void DeleteImageSign()
        {
            // An exception while deleting stops the remaining deletions but is swallowed, so
            // neither the success path nor Dispose sees it.
            try
            {
                if (FileImage.Count > 0)
                {
                    foreach (string item in FileImage)
                    {
                        if (File.Exists(item))
                        {
                            File.Delete(item);
                        }
                    }
                }
                if (lstImageSignPath.Count > 0)
                {
                    foreach (var item in lstImageSignPath)
                    {
                        if (File.Exists(item))
                        {
                            File.Delete(item);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(this.ImageSignPath) && File.Exists(this.ImageSignPath))
                {
                    File.Delete(this.ImageSignPath);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Kiểm tra dữ liệu
        /// </summary>
        /// <returns></returns>
        private bool ValidateData()
        {
            // Every missing input is added to one message, so the user sees all problems in a
            // single notification. For example, with an empty URL and an empty password but a
            // UserId set, the message holds the signature line and the password line, and the
            // method returns true.
            bool IsError = false;
            string Message = string.Empty;

            if (string.IsNullOrEmpty(this._signingImageUrl))
            {
                IsError = true;
                Message = "Vui lòng kiểm tra chữ ký!\n";
            }

            if (string.IsNullOrEmpty(this.UserId))
            {
                IsError = true;
                Message += "Vui lòng nhập mã user kế toán!\n";
            }
            if (string.IsNullOrEmpty(this.Password))
            {
                IsError = true;
                Message += "Vui lòng nhập mật khẩu!";
            }
            if (!string.IsNullOrEmpty(Message))
            {
                ErrorNotify(this, Message);
            }
            return IsError;
        }

        /// <summary>
        /// Local path of the signature picture, set from outside. It is read for display, for
        /// upload and for deletion.
        /// </summary>
        public string ImageSignPath { get; set; }

        /// <summary>
        /// Upload hình ảnh đến server
        /// </summary>
        /// <param name="streamData"></param>
        /// <returns></returns>
        private async Task<string> UploadPictureAsync(Stream streamData)
        {
            // The whole stream is read into memory before it is posted.
            var imageData = Commons.CommonHelper.ConvertStreamToArray(streamData);
            var dataResult = await App.Controller.PostImageDeliveryAsync("COD", "COD", imageData);
            if (!dataResult.IsError)
            {
                // The server's Data string is used as the picture URL.
                return dataResult.Data;
            }
            else
            {
                // On failure the error is shown and an empty string is returned. ValidateData then
                // also reports the signature as missing, so the user gets two notifications.
                ErrorNotify(this, dataResult.Message);
                return string.Empty;
            }
        }

        private int _total;
        public int Total
        {
            get { return _total; }
            set
            {
                SetProperty(ref _total, value);
            }
        }

        private int _selectionTotal;
        public int SelectionTotal
        {
            get { return _selectionTotal; }
            set
            {
                SetProperty(ref _selectionTotal, value);
            }
        }

        private decimal _totalAmount;
        public decimal TotalAmount
        {
            get { return _totalAmount; }
            set
            {
                SetProperty(ref _totalAmount, value);
            }
        }

        private decimal _totalSelectionAmount;
        public decimal TotalSelectionAmount
        {
            get { return _totalSelectionAmount; }
            set
            {
                SetProperty(ref _totalSelectionAmount, value);
            }
        }

        /// <summary>
        /// Disposing only deletes the signature files from the device. The stored URL and the
        /// entered values are left unchanged.
        /// </summary>
        public void Dispose()
        {
            DeleteImageSign();
        }
    }
}
