using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MiveRel.Portable.Commons;

namespace MiveRel.ViewModels
{
    public class ListExtendedViewModel : BaseItemViewModel
    {
        public ObservableCollection<string> Datas { get; set; }

        private string _keyword;
        public string Keywork
        {
            get
            {
                return _keyword;
            }
            set
            {
                SetProperty(ref _keyword, value);
            }
        }

        /// <summary>
        /// Pairs the accent-free, lower-cased text with the original item so search can ignore
        /// Vietnamese accents and case; two items that differ only by those are both kept.
        /// </summary>
        List<KeyValuePair<string, string>> _searchData = new List<KeyValuePair<string, string>>();

        public ListExtendedViewModel()
        {
            Datas = new ObservableCollection<string>();
        }

        public void LoadData(List<string> data)
        {
            // A second load replaces the first rather than adding the items again.
            Datas.Clear();
            _searchData.Clear();
            foreach (var item in data)
            {
                Datas.Add(item);
                _searchData.Add(new KeyValuePair<string, string>(StringUtil.RemoveSign4VietnameseString(item).ToLower(), item));
            }
        }

        public void Search()
        {
            string keyCompile = StringUtil.RemoveSign4VietnameseString(Keywork).ToLower();
            // Substring match on the normalized keys; an empty keyword matches every item.
            var results = _searchData.Where(o => o.Key.Contains(keyCompile)).ToList();
            Datas.Clear();
            foreach (var item in results)
            {
                Datas.Add(item.Value);
            }
        }
    }
}
