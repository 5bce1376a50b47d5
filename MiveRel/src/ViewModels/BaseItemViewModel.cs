using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MiveRel.Portable.Commons;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services.Media;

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

		#region Picker lists, photo

		/// <summary>
		/// Puts a list from the server into a name-to-value map; on error the message is reported
		/// and false is returned.
		/// </summary>
		protected bool Fill<T, TValue>(DataResponse<List<T>> response, Dictionary<string, TValue> dic, Func<T, string> name, Func<T, TValue> value)
		{
			if (response.IsError)
			{
				ErrorNotify(this, response.Message);
				return false;
			}

			dic.Clear();
			foreach (var item in response.Data)
			{
				dic[name(item)] = value(item);
			}
			return true;
		}

		/// <summary>
		/// The name shown for an id of a name-to-id map, or an empty string.
		/// </summary>
		protected static string NameOf(Dictionary<string, string> dic, string id)
		{
			return dic.FirstOrDefault(o => o.Value == id && !string.IsNullOrEmpty(id)).Key ?? string.Empty;
		}

		/// <summary>
		/// The id of a name shown in a picker, or an empty string.
		/// </summary>
		protected static string IdOf(Dictionary<string, string> dic, string name)
		{
			return name != null && dic.ContainsKey(name) ? dic[name] : string.Empty;
		}

		/// <summary>
		/// Takes a photo with the device camera and returns its path; null when the user cancels
		/// or the camera fails, the failure being reported.
		/// </summary>
		protected async Task<string> TakePhotoAsync()
		{
			try
			{
				var mediaPicker = Resolver.Resolve<IDevice>().MediaPicker;
				var mediaFile = await mediaPicker.TakePhotoAsync(new CameraMediaStorageOptions
				{
					DefaultCamera = CameraDevice.Rear,
					MaxPixelDimension = 400
				});
				return mediaFile != null ? mediaFile.Path : null;
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception ex)
			{
				ErrorNotify(this, ex.Message);
			}
			return null;
		}
		#endregion
	}
}
