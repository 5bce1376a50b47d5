/*
 * Decimal filter field: an Entry with a numeric keyboard that keeps the text as typed or given by
 * DefaultValueName and turns it into a decimal only when GetValue reads it.
 */
using API.Models;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FEntryDecimal : Entry, IFBaseControl
    {

        private API.Models.ConfigFilterDetailModel _dataContext;
        public View Instance
        {
            get
            {
                return this;
            }
        }

        public FEntryDecimal()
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
                        // Stored as text without parsing; it becomes a value only if GetValue can
                        // parse it later.
                        Text = _dataContext.DefaultValueName;
                    }
                }
            }
        }

        public object GetValue()
        {
            // Empty text, or text that is not a number in the current culture, gives no value, so
            // an optional empty field reads as null.
            decimal value;
            // The decimal is boxed, so callers get an object holding a decimal, or null.
            return decimal.TryParse(Text, out value) ? value : null;
        }

        public void SetValue(object value)
        {
            // The type must be exactly decimal: an int 5 is ignored, and null throws at GetType.
            if (value.GetType() == typeof(decimal))
            {
                // Written with the current culture, the same one TryParse reads with, so 2.5m
                // round-trips through the text.
                string valueConvert = value.ToString();
                Text = valueConvert;
            }
        }

        public ValidateData Validate()
        {
            var valid = new ValidateData();
            // Checks only emptiness, so "abc" passes here while GetValue returns null for it.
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
