/*
 * Free-text filter control: an Entry whose DataContext sets enabled state and default text, whose
 * value is the raw text, and whose validation fails only when a required field is null or empty.
 */
using API.Models;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FEntry : Entry, IFBaseControl
    {
        private API.Models.ConfigFilterDetailModel _dataContext;
        public View Instance
        {
            get
            {
                return this;
            }
        }

        public ConfigFilterDetailModel DataContext
        {
            get { return _dataContext; }
            set
            {
                // Reference check; a new model applies its read-only state again, but an empty
                // default keeps the current text, and assigning null throws.
                if (_dataContext != value)
                {
                    _dataContext = value;
                    IsEnabled = !_dataContext.IsReadOnly;

                    if (!string.IsNullOrEmpty(_dataContext.DefaultValueName))
                    {
                        Text = _dataContext.DefaultValueName;
                    }
                }
            }
        }

        public object GetValue()
        {
            return Text;
        }

        public void SetValue(object value)
        {
            // Non-string values are ignored, and null throws at GetType.
            if(value.GetType() == typeof(string))
            {
                string date = (string)value;
                Text = date;
            }
        }

        public ValidateData Validate()
        {
            var valid = new ValidateData();
            // Only null or empty counts as missing, so text of just spaces passes.
            if(DataContext.IsRequired && string.IsNullOrEmpty(Text))
            {
                valid.IsError = true;
                valid.Message = string.Format("{0} không được để trống!", DataContext.LabelName);
                return valid;
            }
            return valid;
        }
    }
}
