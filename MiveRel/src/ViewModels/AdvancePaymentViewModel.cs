/*
 * Keeps a paged, keyword-filtered list of advance payment previews. _currentPageIndex starts at -1
 * and is incremented before each request, so the first request asks for page 0. A page shorter
 * than _pageSize marks the end, and later calls do nothing until a refresh. For example, with a
 * page size of 20, pages of 20 and then 7 items end the list. A failed request decrements the
 * index again, so the next call retries the same page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;

using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Commons;

namespace MiveRel.ViewModels
{
	public class AdvancePaymentViewModel : BaseItemViewModel
	{
		#region property
		private bool _isNoItemInList;
		private bool _isBusy;
		private string _keyWord;
		public string PostOfficeId { get; set; }
		public bool IsLoaded { get; set; }


		public bool IsNoItemInList
		{
			get { return _isNoItemInList; }
			set
			{
				SetProperty(ref _isNoItemInList, value);
			}
		}
		#endregion

		public ObservableCollection<AdvancePaymentModel> PreviewList { get; set; }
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
		public string KeyWord
		{
			get { return _keyWord; }
			set
			{
				SetProperty(ref _keyWord, value);

			}
		}

		private int _currentPageIndex { get; set; }
		private int _pageSize { get; set; }
		private bool _isEndedList { get; set; }

		#region constructor
		public AdvancePaymentViewModel()
		{
			PreviewList = new ObservableCollection<AdvancePaymentModel>();
			IsLoaded = false;
			_currentPageIndex = -1;
			_pageSize = GlobalParameter.PAGE_SIZE;
			KeyWord = string.Empty;
			_isEndedList = false;
		}
		#endregion
		#region method
		public void LoadData()
		{
			LoadSendMailerPreview(true);
		}
		/// <summary>
		/// A refresh clears the list and resets paging. A load-more appends the next page and
		/// leaves IsNoItemInList unchanged on an empty page or an error.
		/// </summary>
		public async void LoadSendMailerPreview(bool isRefresh = false, bool isLoadMore = false)
		{
			if (isRefresh)
			{
				PreviewList.Clear();
				_isEndedList = false;
				_currentPageIndex = -1;
			}
			if (!_isEndedList)
			{
				_currentPageIndex++;
				IsBusy = true;
				IsNoItemInList = false;
				DataResponse<List<AdvancePaymentModel>> dataResult = await App.Controller.GetAllAdvancePaymentPreviewAsync(KeyWord, _currentPageIndex, _pageSize);
				// Results are applied on the main thread because PreviewList and the flags are
				// bound to the UI.
				Device.BeginInvokeOnMainThread(() =>
				{
					if (!dataResult.IsError)
					{
						List<AdvancePaymentModel> pmList = dataResult.Data;
						if (pmList != null && pmList.Count > 0)
						{
							if (pmList.Count < _pageSize)
							{
								_isEndedList = true;
							}
							foreach (var pm in pmList)
							{
								PreviewList.Add(pm);
							}
							IsLoaded = true;
							if (!isLoadMore)
							{
								IsNoItemInList = false;
							}
						}
						else
						{
							if (!isLoadMore)
							{
								IsNoItemInList = true;
							}
							_isEndedList = true;
						}
					}
					else
					{
						if (!isLoadMore)
						{
							IsNoItemInList = true;
						}
						// Undoes the earlier increment so the failed page is requested again.
						_currentPageIndex--;
						ErrorNotify(this, dataResult.Message);
					}
					IsBusy = false;
				});
			}
		}
		#endregion
	}

}
