/*
 * Imports an Excel workbook in two server round trips and shows the preview. Import checks that
 * FilePath ends in ".xlsx", then UploadFileAsync sends the file's bytes through App.Controller and
 * gets back a file name. Import then asks the controller for a preview of that name and fills
 * PreviewList with the returned rows. IsBusy drives the loading popup and also stops a second
 * import from starting while one is running. Every failure is reported through ErrorNotify rather
 * than thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;

namespace MiveRel.ViewModels
{
    public class ImportViewModel : BaseItemViewModel
    {
        private bool _isBusy;
        public ObservableCollection<MailerCurrentModel> PreviewList { get; set; }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                // Every assignment shows or hides the loading popup, so each path that sets true
                // must later set false or the popup stays on screen.
                if (value)
                    CommonHelper.ShowLoadingPopup("Đang tải...");
                else
                    CommonHelper.HideLoadingPopup();

                SetProperty(ref _isBusy, value);
            }
        }

        private string _filePath;
        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                SetProperty(ref _filePath, value);
            }
        }
        public ImportViewModel()
        {
            PreviewList = new ObservableCollection<MailerCurrentModel>();
        }

        /// <summary>
        /// This is async void, so callers cannot await it. The catch below is what keeps an
        /// exception from escaping, and it also resets IsBusy.
        /// </summary>
        public async void Import()
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                var isFileValid = CheckFile();
                if (isFileValid)
                {
                    // The list is cleared before uploading, so a failed upload or preview leaves
                    // it empty instead of showing the previous file's rows.
                    PreviewList.Clear();
                    using (var fileStream = System.IO.File.OpenRead(FilePath))
                    {
                        //upload file
                        string fileName = await UploadFileAsync(fileStream);

                        // An empty name means UploadFileAsync has already reported the error, so
                        // nothing more is shown here and control falls through to reset IsBusy.
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            //get preview data
                            var responsePreview = await App.Controller.GetProcessImportAsync(fileName);

                            if (!responsePreview.IsError)
                            {
                                if (responsePreview.Data != null)
                                {
                                    foreach (var item in responsePreview.Data)
                                    {
                                        PreviewList.Add(item);
                                    }
                                }
                            }
                            else
                            {
                                ErrorNotify(this, responsePreview.Message);
                            }
                        }

                    }
                }
                else
                {
                    ErrorNotify(this, "File không hợp lệ! Vui lòng chọn file excel(.xlsx)");
                }
               
                IsBusy = false;
            }
            catch (Exception ex)
            {
                ErrorNotify(this, ex.Message);
                IsBusy = false;
            }

        }

        private bool CheckFile()
        {
            bool result = false;
            // The text after the last '.' must equal "xlsx" exactly and is case-sensitive. For
            // example, "a.b.xlsx" splits into three parts and passes, "a.XLSX" fails, and "xlsx"
            // alone gives one part and fails. A null FilePath throws, and Import's catch handles
            // that.
            string[] arrayFileName = this.FilePath.Split('.');
            if(arrayFileName.Length > 1)
            {
                if(arrayFileName[arrayFileName.Length - 1] == "xlsx")
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the whole stream into memory and posts it. Returns the name the server assigned,
        /// or an empty string after notifying the error.
        /// </summary>
        private async Task<string> UploadFileAsync(Stream streamData)
        {
            string fileName = string.Empty;

            var data = CommonHelper.ConvertStreamToArray(streamData);

            //upload file
            var res_upload = await App.Controller.PostImportFileAsync(data);

            if (!res_upload.IsError)
            {
                fileName = res_upload.Data;
            }
            else
            {
                ErrorNotify(this, res_upload.Message);
            }

            return fileName;
        }
    }
}
