/*
 * Builds the side-menu entries and the user header, either from a fixed built-in list or from a
 * given list. It also updates the unread badge on the notification entry and handles logout. Both
 * Load overloads append to Menus without clearing it, so each should run once per instance.
 * LoadNotificationCounter needs an entry with function key "NOTIM" to be present already, and
 * Logout needs Page to be set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiveRel.Pages;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiveRel.ViewModels
{
    public class MenuPageViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Used only by Logout, to push the login page modally; it must be assigned before Logout
        /// is called.
        /// </summary>
        public ContentPage Page { get; set; }

        private string _displayName;
        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                this.SetProperty(ref this._displayName, value);
            }
        }

        private string _postOfficeName;
        public string PostOfficeName
        {
            get
            {
                return this._postOfficeName;
            }
            set
            {
                this.SetProperty(ref this._postOfficeName, value);
            }
        }

        public ObservableCollection<MenuItemViewModel> Menus { get; set; }

        public bool IsLoaded { get; set; }

        public MenuPageViewModel()
        {
            this.Menus = new ObservableCollection<MenuItemViewModel>();
        }

        /// <summary>
        /// Appends 20 fixed entries in display order, whose Ids cover 0 to 19 once each. The order
        /// is not sorted by Id.
        /// </summary>
        public void Load()
        {
            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Dashboard BI",
                Image = "BarChart48.png",
                Id = 9,
                FunctionKey = "DASH"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Dashboard Report",
                Image = "PieChart48.png",
                Id = 18,
                FunctionKey = "DASHR"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Trang chủ",
                Image = "home.png",
                Id = 0,
                FunctionKey = "MAIN"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Duyệt đề nghị tạm ứng",
                Image = "TransportVan48.png",
                Id = 15,
                FunctionKey = "DUTU"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Đề nghị tạm ứng",
                Image = "TransportVan48.png",
                Id = 16,
                FunctionKey = "DNTUM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Tạm ứng",
                Image = "TransportVan48.png",
                Id = 14,
                FunctionKey = "XTTTU"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Nhập bưu phẩm",
                Image = "MessageMail48.png",
                Id = 1,
                FunctionKey = "QIPM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Gửi bưu phẩm",
                Image = "TransportVan48.png",
                Id = 4,
                FunctionKey = "GCTM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Nhận bưu phẩm",
                Image = "TransportVan48.png",
                Id = 5,
                FunctionKey = "NCTM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Vận đơn tại bưu cục",
                Image = "TransportVan48.png",
                Id = 6,
                FunctionKey = "PGBC"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Phát bưu phẩm",
                Image = "Send48.png",
                Id = 2,
                FunctionKey = "PBPM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Phát bưu phẩm (ĐH)",
                Image = "Send48.png",
                Id = 19,
                FunctionKey = "PBPDHM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Quản lý bưu phẩm",
                Image = "TransportVan48.png",
                Id = 7,
                FunctionKey = "QLBP"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Tra cứu hành trình",
                Image = "TransportVan48.png",
                Id = 3,
                FunctionKey = "TCHT"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Import dữ liệu",
                Image = "TransportVan48.png",
                Id = 8,
                FunctionKey = "IMPM"
            });

            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Xem thông tin bưu phẩm",
                Image = "TransportVan48.png",
                Id = 10,
                FunctionKey = "XTTM"
            });
            // This entry's FunctionKey is the one LoadNotificationCounter searches for; without
            // it, badge updates are skipped.
            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Thông báo",
                Image = "TransportVan48.png",
                Id = 12,
                FunctionKey = "NOTIM"
            });
            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Báo cáo",
                Image = "TransportVan48.png",
                Id = 11,
                FunctionKey = "RPTM"
            });
            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Gạch nợ",
                Image = "TransportVan48.png",
                Id = 13,
                FunctionKey = "CRCOD"
            });
            this.Menus.Add(new MenuItemViewModel
            {
                Title = "Thông tin nhân viên",
                Image = "UserInfor48.png",
                Id = 17,
                FunctionKey = "TTNVM"
            });
            this.IsLoaded = true;
        }

        /// <summary>
        /// Copies Title, Image, Id and FunctionKey into new objects, so the caller's items are not
        /// shared; Count is not copied and starts unset. An empty list adds nothing but still marks
        /// the menu loaded.
        /// </summary>
        public void Load(List<MenuItemViewModel> menus)
        {
            foreach (var menu in menus)
            {
                this.Menus.Add(new MenuItemViewModel
                {
                    Title = menu.Title,
                    Image = menu.Image,
                    Id = menu.Id,
                    FunctionKey = menu.FunctionKey
                });
            }
            this.IsLoaded = true;
        }

        /// <summary>
        /// Awaited without a caller able to await it. If the request fails or no "NOTIM" entry
        /// exists, the badge is left as it was.
        /// </summary>
        public async void LoadNotificationCounter()
        {
            var response = await App.Controller.GetNewNotificationMenuCountAsync();
            if (!response.IsError)
            {
                var count = response.Data;
                var notiMenu = this.Menus.FirstOrDefault(o => o.FunctionKey == "NOTIM");
                if (notiMenu != null)
                {
                    if (count > 0)
                    {
                        var oldCount = notiMenu.Count;
                        // Writes only when the text differs: with a count of 3, an old value of
                        // "3" is kept and an old value of "2" becomes "3".
                        if (string.IsNullOrEmpty(oldCount) || oldCount != count.ToString())
                        {
                            notiMenu.Count = count.ToString();
                        }
                    }
                    else
                    {
                        // A count of zero or below clears the badge text.
                        notiMenu.Count = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the stored login and the menu list on App before showing the login page. The
        /// modal push is not awaited, so the method returns before navigation finishes.
        /// </summary>
        public void Logout(Func<bool> callback)
        {
            CenterController.UserLogin = new LoginDataContract();
            App.MENUS = new List<MenuItemViewModel>();
            Page.Navigation.PushModalAsync(new LoginPage(callback));
        }
    }
}
