/*
 * Date filter control on the Xamarin DatePicker: the DataContext setter sets enabled state from
 * IsReadOnly and seeds Date from DefaultValueName, GetValue returns the picked DateTime, and
 * SetValue accepts only a DateTime.
 */
using API.Models;
using System;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FDateTimePicker : DatePicker, IFBaseControl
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
            set {
                // Reference check; assigning null throws when IsReadOnly is read.
                if(_dataContext != value)
                {
                    _dataContext = value;
                    IsEnabled = !_dataContext.IsReadOnly;

                    if (!string.IsNullOrEmpty(_dataContext.DefaultValueName))
                    {
                        // Parsed with the current culture; text it cannot read throws out of the
                        // setter.
                        Date = DateTime.Parse(_dataContext.DefaultValueName);
                    }
                }
            }
        }

        public virtual object GetValue()
        {
            return Date;
        }

        public void SetValue(object value)
        {
            // Values of any other type are ignored; null throws at GetType.
            if(value.GetType() == typeof(DateTime))
            {
                DateTime date = (DateTime)value;
                Date = date;
            }
        }

        /// <summary>
        /// Always passes, since a DatePicker always holds a date and IsRequired is not checked.
        /// </summary>
        public ValidateData Validate()
        {
            var valid = new ValidateData();
            return valid;
        }
    }
}
