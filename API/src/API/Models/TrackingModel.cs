/*
 * Holds the data for one tracked mail item: its identifiers, service and charge details, current
 * status and location, and delivery outcome, plus the entries in HistoryDetail. Both classes are
 * plain property bags with no logic, so whatever fills them is responsible for keeping related
 * fields such as StatusID and CurrentStatusID consistent.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace API.Models
{
	public class TrackingModel
	{
		public string MailerID { get; set; }
		public string ProviderID { get; set; }
		public string SenderName { get; set; }
		public string PostOfficeAcceptID { get; set; }
		public string UserGroupID { get; set; }
		public decimal Amount { get; set; }
		public string ServiceTypeName { get; set; }
		public string ServiceTypeID { get; set; }
		public string ExtraService { get; set; }
		public string CODType { get; set; }
		public decimal Weight { get; set; }
		public string MailerDescription { get; set; }
		public string StatusID { get; set; }
		public string CurrentStatusID { get; set; }
		public string CurrentStatus { get; set; }
		public bool IsReturn { get; set; }
		public string CurrentPostOfficeID { get; set; }
		public string DeliveryTo { get; set; }
		public string DeliveryStatus { get; set; }
		/// <summary>
		/// Nullable, so an item that has not been delivered can carry no date. This differs from
		/// DateChange in each history entry, which is a plain DateTime and holds DateTime.MinValue
		/// when unset.
		/// </summary>
		public DateTime? DeliveryDate { get; set; }
		public string PostOfficeDelivery { get; set; }
		/// <summary>
		/// Not initialized here, so it stays null until assigned; readers should check it before
		/// iterating.
		/// </summary>
		public List<TrackingModelDetail> HistoryDetail { get; set; }
	}
	public class TrackingModelDetail
	{
		public string PostOfficeName { get; set; }
		public string ProvinceName { get; set; }
		public DateTime DateChange { get; set; }
		public string DocumentID { get; set; }
		public string UserGroupID { get; set; }
		public string StatusID { get; set; }
		public string StatusName { get; set; }
		public string Notes { get; set; }
		public string IconLink { get; set; }
		public string LText1 { get; set; }
		public string LText2 { get; set; }
	}

}
