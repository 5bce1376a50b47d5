using System.Collections.Generic;
using MiveRel.Portable.Commons;
using Xamarin.Forms;

namespace MiveRel.ViewModels {
    /// <summary>
    /// This class defines the view model of file picker page.
    /// </summary>
    public class FilePickerPageViewModel {
        /// <summary>
        /// Description: Constructor of FilePickerPageViewModel.
        /// </summary>
        public FilePickerPageViewModel() {
            FileItems = new System.Collections.ObjectModel.ObservableCollection<FileItemViewModel>();
        }

        /// <summary>
        /// Description: Defines the file items to be managed.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FileItemViewModel> FileItems {
            get;
            set;
        }

        /// <summary>
        /// Description: Load the file picker items from the specified path and fill them into the file pick list.
        /// </summary>
        public void LoadFileItems(IEnumerable<string> directories, IEnumerable<string> files, bool isRoot) {
            // Clearing first makes each load replace the previous listing, and keeps the same
            // collection that the page is bound to.
            FileItems.Clear();

            if(!isRoot) {
                // The up-one-level entry has a null path and is marked as a folder. It is added
                // first so it always sits above the folders.
                FileItemViewModel fivm = new FileItemViewModel(null, true) {
                    Name = "...",
                    TypeBGColor = Color.FromHex(GlobalParameter.ON_SCHEDULE_NEW_LIGHT_HEX)
                };

                FileItems.Add(fivm);
            }

            // Folders come before files, each in the order given. Neither list is sorted or
            // deduplicated, and both must be non-null.
            foreach(string dir in directories) {
                FileItems.Add(new FileItemViewModel(dir, true));
            }

            foreach(string file in files) {
                FileItems.Add(new FileItemViewModel(file, false));
            }
        }
    }
}
