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
        /// Maps the accent-free, lower-cased text to the original item so search can ignore
        /// Vietnamese accents and case.
        /// </summary>
        Dictionary<string, string> _searchData = new Dictionary<string, string>();

        public ListExtendedViewModel()
        {
            Datas = new ObservableCollection<string>();
        }

        public void LoadData(List<string> data)
        {
            foreach (var item in data)
            {
                Datas.Add(item);
                // Dictionary.Add throws on a duplicate key, so two items that differ only by
                // accents or case cannot both be loaded.
                _searchData.Add(StringUtil.RemoveSign4VietnameseString(item).ToLower(), item);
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
