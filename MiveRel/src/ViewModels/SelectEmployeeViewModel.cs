/*
 * Backs an employee picker: it loads post offices into a name-to-ID dictionary, and picking a post
 * office reloads that office's employees into a second dictionary keyed by display text. The views
 * see only the dictionary keys, as string lists. A picked string comes back through
 * UpdateDataFromExtendedList, which sets PostOffice or Employee. LoadPostOfficeService must finish
 * before a post office is set, because LoadEmployees looks the chosen name up in the post office
 * dictionary. GetEmployeeId turns the selected display text back into its ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using API.Models;
using MiveRel.Commons;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;

namespace MiveRel.ViewModels
{
    public class SelectEmployeeViewModel : BaseItemViewModel
    {
        /// <summary>
        /// Maps post office name to ID. A repeated name makes Add throw; the load's catch reports
        /// it through ErrorNotify and keeps the entries added before it.
        /// </summary>
        private Dictionary<string, string> _postOfficesDic = new Dictionary<string, string>();
        private Dictionary<string, string> _employeesDic = new Dictionary<string, string>();
        /// <summary>
        /// Set only after a successful post office load; a failed load leaves it unchanged.
        /// </summary>
        public bool IsLoaded { get; set; }

        public List<string> PostOffices
        {
            get { return _postOfficesDic.Keys.ToList(); }
        }

        public List<string> Employees
        {
            get { return _employeesDic.Keys.ToList(); }
        }

        private string _postOffice;
        public string PostOffice
        {
            get { return _postOffice; }
            set
            {
                // set new value
                if (SetProperty(ref _postOffice, value) &&
                    !string.IsNullOrEmpty(_postOffice))
                {
                    // Reached only when the value really changed and is non-empty. The reload is
                    // started without being awaited, so the setter returns before the employees
                    // arrive.
                    LoadEmployees();
                }
            }
        }

        private string _employee;
        public string Employee
        {
            get { return _employee; }
            set
            {
                SetProperty(ref _employee, value);
            }
        }
        public async Task LoadPostOfficeService()
        {
            try
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
                var dataResponse = await App.Controller.LoadPostOfficeAsync();
                if (!dataResponse.IsError)
                {
                    var data = dataResponse.Data;
                    foreach (var item in data)
                    {
                        _postOfficesDic.Add(item.PostOfficeName, item.PostOfficeID);
                    }

                    IsLoaded = true;
                } 
                else
                {
                    ErrorNotify(this, dataResponse.Message);
                }
            }
            catch (System.Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }
            finally
            {
                CommonHelper.HideLoadingPopup();
            }
        }

        public string GetEmployeeId()
        {
            // Employee is blanked by LoadEmployees, and every key holds a dash, so the lookup then
            // misses and string.Empty is returned. For example, key "12-An" returns "12".
            if (Employee != null && _employeesDic.ContainsKey(Employee))
            {
                return _employeesDic[Employee];
            }

            return string.Empty;
        }
        public async Task LoadEmployees()
        {
            try
            {
                CommonHelper.ShowLoadingPopup("Đang tải...");
                _employeesDic.Clear();
                // Through the property, so the page stops showing the cleared employee too.
                this.Employee = string.Empty;
                // Throws KeyNotFoundException if PostOffice is not a loaded name; the catch
                // reports it and the employee list stays empty.
                var dataResponse = await App.Controller.LoadEmployeeAsync(_postOfficesDic[this.PostOffice]);
                if (!dataResponse.IsError)
                {
                    var data = dataResponse.Data;
                    foreach (var item in data)
                    {
                        // The display text joins ID and name: ID 12 with name An gives "12-An",
                        // mapped to "12". Equal names under different IDs stay distinct keys.
                        _employeesDic.Add($"{item.EmployeeID}-{item.EmployeeName}", item.EmployeeID);
                    }
                }
                else
                {
                    ErrorNotify(this, dataResponse.Message);
                }
            }
            catch (System.Exception ex)
            {
                ErrorNotify(this, ex.Message);
            }
            finally
            {
                CommonHelper.HideLoadingPopup();
            }
        }

        public ExtendedListData GetDataExtendedList(ExtendedList listType)
        {
            ExtendedListData result = new ExtendedListData();

            // Any other list type returns the object with Data and Type left at their defaults.
            switch (listType)
            {
                case ExtendedList.PostOfficeReceive:
                    result.Data = PostOffices;
                    result.Type = ExtendedType.POSTOFFICE_RECEIVE_TYPE;
                    break;
                case ExtendedList.EmployeeList:
                    result.Data = Employees;
                    result.Type = ExtendedType.EMPLOYEE_TYPE;
                    break;
            }

            return result;
        }

        public void UpdateDataFromExtendedList(string data, ExtendedList listType)
        {
            // Other list types are ignored; setting PostOffice here starts the employee reload.
            switch (listType)
            {
                case ExtendedList.PostOfficeReceive:
                    PostOffice = data;
                    break;
                case ExtendedList.EmployeeList:
                    Employee = data;
                    break;
            }
        }
    }
}
