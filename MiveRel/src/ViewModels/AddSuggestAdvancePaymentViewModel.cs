/*
 * Backs the form for proposing an advance payment. LoadPRTypeService fetches the payment types and
 * fills _PRTypeDic, which maps each display name to its ID. PRTypes exposes those names to an
 * extended picker list, and UpdateDataFromExtendedList writes the chosen name back into PRTypeID.
 * CreateSuggestAdvancePayment turns that name back into an ID and posts it with the amount, return
 * time and description. Creation therefore needs the types to be loaded first, so that PRTypeID is
 * a known key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Xamarin.Forms;

namespace MiveRel.ViewModels
{
	public class AddSuggestAdvancePaymentViewModel : BaseItemViewModel
	{
		private string _PRTypeID;
		private decimal _TotalAmt;
		private string _Description;
		/// <summary>
		/// Keys are display names and values are IDs. Add throws on a repeated name, so a second
		/// load of the same list lands in the catch and is reported through ErrorNotify.
		/// </summary>
		private Dictionary<string, string> _PRTypeDic = new Dictionary<string, string>();
		/// <summary>
		/// Defaults to the time the view model was constructed.
		/// </summary>
		private DateTime _TimeToReturn = DateTime.Now;

		public bool IsLoaded { get; set; }
		public List<string> PRTypes
		{
			get
			{
				return _PRTypeDic.Keys.ToList();
			}
		}
		/// <summary>
		/// Holds the selected type's display name, not its ID; CreateSuggestAdvancePayment looks the ID up in
		/// _PRTypeDic.
		/// </summary>
		public string PRTypeID
		{
			get { return _PRTypeID; }
			set
			{
				SetProperty(ref _PRTypeID, value);
			}
		}
		public decimal TotalAmt
		{
			get
			{
				return _TotalAmt;
			}
			set
			{
				SetProperty(ref _TotalAmt, value);
			}
		}
		public DateTime TimeToReturn
		{
			get
			{
				return _TimeToReturn;
			}
			set
			{
				SetProperty(ref _TimeToReturn, value);
			}
		}
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				SetProperty(ref _Description, value);
			}
		}
		public AddSuggestAdvancePaymentViewModel()
		{

		}
		public async Task LoadPRTypeService()
		{
			CommonHelper.ShowLoadingPopup("Đang tải...");
			try
			{
				DataResponse<List<ValueListCBX>> dataResult = await App.Controller.LoadPRTypesSGAPAsync();
				if (!dataResult.IsError)
				{
					List<ValueListCBX> PRTypeList = dataResult.Data;

					foreach (var pr in PRTypeList)
					{
						_PRTypeDic.Add(pr.Name, pr.ID);
					}
					// Preselects the first type so the picker never starts empty after a
					// successful load.
					if (PRTypeList.Any())
					{
						PRTypeID = PRTypeList.First().Name;
					}
					IsLoaded = true;
				}
				else
				{
					ErrorNotify(this, dataResult.Message);
				}
			}
			catch (Exception ex)
			{
				ErrorNotify(this, ex.Message);
			}
			// Runs after success, a reported error or a caught exception, because the catch does
			// not rethrow.
			CommonHelper.HideLoadingPopup();
		}
		public ExtendedListData GetDataExtendedList(ExtendedList listType)
		{
			var dataResult = new ExtendedListData();
			// Only PRTYPES is filled; any other list type returns an ExtendedListData with nothing
			// set.
			switch (listType)
			{
				case ExtendedList.PRTYPES:
					dataResult.Data = this.PRTypes;
					dataResult.Type = ExtendedType.PRTYPE_TYPE;
					break;
				default:
					break;
			}
			return dataResult;
		}
		public void UpdateDataFromExtendedList(string data, ExtendedList listType)
		{
			// Selections coming from other lists are ignored.
			if (listType != ExtendedList.PRTYPES) return;
			this.PRTypeID = data;
		}
		public async void CreateSuggestAdvancePayment()
		{
			CommonHelper.ShowLoadingPopup("Đang tải...");
			// The indexer throws KeyNotFoundException when PRTypeID is not a name that
			// LoadPRTypeService loaded.
			var sendData = new AddSGAdvancePaymentModel()
			{
				PRTypeID = this._PRTypeDic[PRTypeID],
				TotalAmt = TotalAmt,
				TimeToReturn = TimeToReturn,
				Description = Description
			};
			DataResponse<string> dataResult = await App.Controller.PostSaveSGAdvancePaymentAsync(sendData);

			CommonHelper.HideLoadingPopup();
			if (!dataResult.IsError)
			{
				CompleteNotify(this, dataResult.Message);
			}
			else
			{
				ErrorNotify(this, dataResult.Message);
			}
		}

	}
}
