/*
 * Switch-based filter control that reads its enabled state and starting toggle from its filter
 * definition and exposes the toggle as a bool value.
 */
using API.Models;
using System;
using Xamarin.Forms;

namespace MiveRel.FilterControls
{
    public class FCheckBox : Switch, IFBaseControl
	{
		private ConfigFilterDetailModel _dataContext;
		public View Instance { get { return this; } }

        public ConfigFilterDetailModel DataContext
		{
			get
			{
				return this._dataContext;
			}
			set
			{
				// Assigning the same definition again does nothing, so the current toggle is not
				// reset to the default.
				if (this._dataContext != value)
				{
					this._dataContext = value;
                    this.IsEnabled = !this._dataContext.IsReadOnly;
					if (!string.IsNullOrEmpty(this._dataContext.DefaultValueName))
					{
						// Boolean.Parse accepts only "True" or "False", in any case and with
						// surrounding whitespace; any other text throws FormatException.
						this.IsToggled = System.Boolean.Parse(this._dataContext.DefaultValueName);
					}
				}
			}
		}
		public object GetValue()
		{
			return this.IsToggled;
		}
		public void SetValue(object value)
		{
			// Values that are not a bool leave the toggle unchanged.
			if (value.GetType() == typeof(bool))
			{
				bool isToggled = (bool)value;
				this.IsToggled = isToggled;
			}
		}

		/// <summary>
		/// Performs no checks and returns a new, empty ValidateData.
		/// </summary>
		public ValidateData Validate()
		{
            ValidateData validateData = new ValidateData();
            return validateData;
        }
	}
}
