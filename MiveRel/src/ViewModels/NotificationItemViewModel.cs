/*
 * Holds display data for one notification list row. ID, DocumentID, Avatar and the LText and RText
 * strings are plain properties. Only WarningImage raises change notifications, so it alone updates
 * a bound row after it is set.
 */
namespace MiveRel.ViewModels
{
    public class NotificationItemViewModel : BaseItemViewModel
    {
        public int ID { get; set; }
        public string DocumentID { get; set; }
        public string Avatar { get; set; }
        public string LText1 { get; set; }
        public string LText2 { get; set; }
        public string LText3 { get; set; }
        public string RText1 { get; set; }
        public string RText2 { get; set; }

        private string _warningImage;
        public string WarningImage
        {
            get { return _warningImage; }
            set { SetProperty(ref _warningImage, value); }
        }

        public NotificationItemViewModel() { }
    }
}
