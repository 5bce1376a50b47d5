/*
 * The page keeps one piece of state, _currentPath, which LoadFolder sets before handing that
 * folder's subfolders and files to FilePickerPageViewModel. A tap then either calls LoadFolder
 * again or ends the page. The view model builds the rows, and the page only binds each row's
 * DocType, TypeBGColor and Name.
 */
using System;
using System.IO;
using MiveRel.ViewModels;
using Xamarin.Forms;

namespace MiveRel.Pages
{
    /// <summary>
    /// Browses the device's documents folder: a tap on a folder opens it, "..." goes back up, and a
    /// tap on a file raises FileSelected with its path and closes the page.
    /// </summary>
    public class FilePickerPage : ContentPage
    {
        #region Fields

        public delegate void FileSelectedDelegate(object sender, string path);
        public event FileSelectedDelegate FileSelected;

        private FilePickerPageViewModel _viewModel = new FilePickerPageViewModel();
        /// <summary>
        /// SpecialFolderOption.Create makes the folder if it is missing, so the first LoadFolder
        /// call lists a folder that exists.
        /// </summary>
        private string _rootPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        private string _currentPath;
        #endregion

        public FilePickerPage()
        {
            Title = "Chọn file";

            var listView = new ListView
            {
                ItemTemplate = new DataTemplate(() =>
                {
                    var typeLabel = new Label { WidthRequest = 30, TextColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                    typeLabel.SetBinding(Label.TextProperty, "DocType");
                    typeLabel.SetBinding(VisualElement.BackgroundColorProperty, "TypeBGColor");
                    var nameLabel = new Label { VerticalTextAlignment = TextAlignment.Center };
                    nameLabel.SetBinding(Label.TextProperty, "Name");
                    return new ViewCell
                    {
                        View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(10, 5), Children = { typeLabel, nameLabel } }
                    };
                })
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "FileItems");
            listView.ItemTapped += FileItems_ItemTapped;
            Content = listView;

            BindingContext = _viewModel;
            LoadFolder(_rootPath);
        }

        private void LoadFolder(string path)
        {
            _currentPath = path;
            // The third argument tells the view model whether this is the start folder, found by a
            // plain string comparison with _rootPath.
            _viewModel.LoadFileItems(Directory.GetDirectories(path), Directory.GetFiles(path), path == _rootPath);
        }

        private async void FileItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Rows of any other type are ignored.
            var item = e.Item as FileItemViewModel;
            if (item == null)
                return;

            if (item.IsFolder)
            {
                // The "..." entry has no path: it opens the parent folder.
                LoadFolder(item.Path ?? Path.GetDirectoryName(_currentPath));
                return;
            }

            // The picker leaves the navigation stack first and only then raises FileSelected, so
            // handlers run after the picker is gone.
            await Navigation.PopAsync();
            FileSelected?.Invoke(this, item.Path);
        }
    }
}
