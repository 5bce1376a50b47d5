/*
 * Whole-number filter field: an Entry with a numeric keyboard whose text is kept as typed and
 * parsed to an int only when GetValue reads it; validation checks only that a required field is
 * not empty.
 */
using API.Models;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FEntryInt : Entry, IFBaseControl
    {

        private API.Models.ConfigFilterDetailModel _dataContext;
        public View Instance
        {
            get
            {
                return this;
            }
        }

        public FEntryInt()
        {
            Keyboard = Keyboard.Numeric;
        }
        public ConfigFilterDetailModel DataContext
        {
            get { return _dataContext; }
            set
            {
                if (_dataContext != value)
                {
                    _dataContext = value;
                    IsEnabled = !_dataContext.IsReadOnly;

                    if (!string.IsNullOrEmpty(_dataContext.DefaultValueName))
                    {
                        // Stored as text without parsing; a default such as "1.5" shows but reads
                        // back as null.
                        Text = _dataContext.DefaultValueName;
                    }
                }
            }
        }

        public object GetValue()
        {
            // Empty text, decimals such as "1.5" and values outside Int32 range give no value.
            int value;
            // Example: "42" gives a boxed int 42, and " -7 " gives -7 because leading sign and
            // surrounding spaces are allowed.
            return int.TryParse(Text, out value) ? value : null;
        }

        public void SetValue(object value)
        {
            // The type must be exactly int: a long 5 or a decimal 5m is ignored, and null throws
            // at GetType.
            if(value.GetType() == typeof(int))
            {
                string valueConvert = value.ToString();
                Text = valueConvert;
            }
        }

        public ValidateData Validate()
        {
            var valid = new ValidateData();
            // Text "1.5" passes this check, yet GetValue returns null for it.
            if (DataContext.IsRequired && string.IsNullOrEmpty(Text))
            {
                valid.IsError = true;
                valid.Message = string.Format("{0} không được để trống!", DataContext.LabelName);
                return valid;
            }
            return valid;
        }
    }
}
