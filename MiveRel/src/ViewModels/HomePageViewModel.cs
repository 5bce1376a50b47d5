/*
 * Passes each dashboard summary request for a type to its matching App.Controller method and
 * returns the DataResponse unchanged.
 */
using API.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiveRel.Portable.Commons;

namespace MiveRel.ViewModels
{
    public class HomePageViewModel
    {
        /// <summary>
        /// Nothing here checks IsError or catches exceptions, so callers must inspect the response
        /// and handle failures themselves.
        /// </summary>
        public async Task<DataResponse<List<DBItemInfo>>> LoadDashboardSummaryAsync(string type)
        {
            var result = await App.Controller.LoadSumariesAsync(type);
            return result;
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadDashboardMailerDeliveriesAsync(string type)
        {
            var result = await App.Controller.LoadMailerDeliverySumariesAsync(type);
            return result;
        }

        public async Task<DataResponse<List<DBItemInfo>>> LoadDashboardQuickInputQuantityAsync(string type)
        {
            var result = await App.Controller.LoadQuickInputQuantitySumariesAsync(type);
            return result;
        }

        /// <summary>
        /// Uses the same pass-through pattern as the loaders above; only the controller method
        /// differs, and the type string is not validated here.
        /// </summary>
        public async Task<DataResponse<List<DBItemInfo>>> LoadDashboardQuickInputAmountAsync(string type)
        {
            var result = await App.Controller.LoadQuickInputAmountSumariesAsync(type);
            return result;
        }
    }
}
