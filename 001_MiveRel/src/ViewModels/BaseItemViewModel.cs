using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MiveRel.ViewModels
{
	public class BaseItemViewModel : INotifyPropertyChanged
	{
		#region Constract

		public event ProcessDataErrorDelegate ProcessDataError;
		public event ProcessDataNotifyDelegate ProcessDataNotify;
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Publish Methods 

		public delegate void ProcessDataErrorDelegate(object sender, string error);
		public delegate void ProcessDataNotifyDelegate(object sender, string message);
		#endregion

		#region INotifyPropertyChanged

		/// <summary>
		/// Called from a setter, CallerMemberName supplies that property's name.
		/// </summary>
		protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName]String propertyName = null)
		{
			// Equal values return false without raising PropertyChanged; object.Equals treats two
			// nulls as equal.
			if (object.Equals(storage, value))
			{
				return false;
			}

			storage = value;
			NotifyPropertyChanged(propertyName);
			return true;
		}

		protected void NotifyPropertyChanged([CallerMemberName]String propertyName = "")
		{
			if (PropertyChanged != null)
			{
				PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		protected void ErrorNotify(object sender, String message)
		{
			// With no subscriber the error is dropped; the given sender is passed on, not this.
			if (ProcessDataError != null)
			{
				ProcessDataError.Invoke(sender, message);
			}
		}

		protected void CompleteNotify(object sender, String message)
		{
			if (ProcessDataNotify != null)
			{
				ProcessDataNotify.Invoke(sender, message);
			}
		}
		#endregion
	}
}
