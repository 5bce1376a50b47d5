/*
 * Fetches one advance payment's detail by document ID. On error it notifies and returns null, and
 * setting IsBusy shows or hides the shared loading popup.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Commons;

namespace MiveRel.ViewModels
{
	public class AdvancePaymentDetailViewmodel : BaseItemViewModel
	{
		private bool _isBusy;
		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				if (value)
				{
					CommonHelper.ShowLoadingPopup("Đang tải...");
				}
				else
				{
					CommonHelper.HideLoadingPopup();
				}
				SetProperty(ref _isBusy, value);
			}
		}


		public async Task<AdvancePaymentModelDetail> LoadData(string documentId)
		{
			DataResponse<AdvancePaymentModelDetail> dataResult = await App.Controller.GetAdvancePaymentDetailAsync(documentId);
			if (dataResult.IsError)
			{
				ErrorNotify(this, dataResult.Message);
				return null;
			}
			return dataResult.Data;
		}
	}
}
