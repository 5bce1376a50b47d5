/*
 * One side-menu entry: a numeric id, an image file name, a title, a function key and a count text.
 */
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;

namespace MiveRel.ViewModels
{
    /// <summary>
    /// Each setter stores its value through the base class's SetProperty.
    /// </summary>
    public class MenuItemViewModel : BaseItemViewModel
    {
        private int _id;
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this.SetProperty(ref this._id, value);
            }
        }

        private string _image;
        public string Image
        {
            get
            {
                return this._image;
            }
            set
            {
                this.SetProperty(ref this._image, value);
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return this._title;
            }
            set
            {
                this.SetProperty(ref this._title, value);
            }
        }

        /// <summary>
        /// The menu looks entries up by this key rather than by Id; the notification counter finds
        /// its entry through "NOTIM".
        /// </summary>
        private string _functionKey;
        public string FunctionKey
        {
            get
            {
                return this._functionKey;
            }
            set
            {
                this.SetProperty(ref this._functionKey, value);
            }
        }

        /// <summary>
        /// Kept as text: the menu writes the unread count here as a string, or an empty string when
        /// there is nothing new.
        /// </summary>
        private string _count;
        public string Count
        {
            get
            {
                return this._count;
            }
            set
            {
                this.SetProperty(ref this._count, value);
            }
        }

        public MenuItemViewModel()
        {
        }
    }
}
