// Stands in for the company's REST server (GlobalParameter.HOST): its data, kept in memory and
// loaded at start from data.json beside the program.
using System.Globalization;
using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiveRel.Server
{
    /// <summary>
    /// An error the server answers with: IsError set, the message shown to the user as it is.
    /// </summary>
    public class ApiError : Exception
    {
        public ApiError(string message, string code = null) : base(message)
        {
            Code = code;
        }

        public string Code { get; }
    }

    public class User
    {
        public string UserId { get; set; }
        public string Password { get; set; }
        public string Fullname { get; set; }
        public string PostOfficeID { get; set; }
        public string EmployeeID { get; set; }
        public string UserGroupID { get; set; }
        public string UserGroupName { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string GenderName { get; set; }
        public string Avatar { get; set; }
        public string DashBoardLink { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsKTCODUser { get; set; }
        public List<string> Rights { get; set; } = new List<string>();
    }

    public class Customer : CustomerDataContract
    {
        public string PostOfficeID { get; set; }
    }

    /// <summary>
    /// One price list: the price of the first weight step (grams) the parcel fits in, and past the
    /// last step StepPrice for each started StepWeight.
    /// </summary>
    public class PriceRow
    {
        public string PriceMatrixID { get; set; }
        public string ServiceTypeID { get; set; }
        public string Zone { get; set; }
        public List<decimal[]> Prices { get; set; }
        public decimal StepWeight { get; set; }
        public decimal StepPrice { get; set; }
    }

    public class Fees
    {
        public decimal FuelFeePercent { get; set; }
        public decimal VATPercent { get; set; }
        public decimal CODPercent { get; set; }
    }

    /// <summary>
    /// A parcel and where it stands. Status is an id of MailerStatuses: 0 entered, 1 accepted,
    /// 2 at a post office, 3 in a bag to the hub, 4 in a bag to a post office, 5 out for delivery,
    /// 6 delivered, 7 returned, 8 delivery failed, 9 refused.
    /// </summary>
    public class Parcel
    {
        public Mailer Mailer { get; set; }
        public string Status { get; set; }
        public DateTime LastChange { get; set; }
        public string ToPostOfficeID { get; set; }
        public string BagID { get; set; }
        public string DeliveryEmployeeID { get; set; }
        public string FromEmployeeID { get; set; }
        public bool IsAccepted { get; set; }
        public string DocumentID { get; set; }
        public DateTime? DocumentDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public string DeliveryTo { get; set; }
        public string ReasonNoteID { get; set; }
        public string DeliveryNotes { get; set; }
        public string Picture { get; set; }
        public string SignPicture { get; set; }
        public bool CODConfirmed { get; set; }
        public string CODReceiptBy { get; set; }
        public string CODSignPicture { get; set; }
        public List<MailerServiceModel> MailerService { get; set; } = new List<MailerServiceModel>();
        public List<MailerCODModel> MailerCOD { get; set; } = new List<MailerCODModel>();
        public List<MailerCODDetailModel> MailerCODDetail { get; set; } = new List<MailerCODDetailModel>();
        public List<MailerForwardModel> MailerForward { get; set; } = new List<MailerForwardModel>();
        public List<MailerDeliveryDetailInfoModel> Attempts { get; set; } = new List<MailerDeliveryDetailInfoModel>();
        public List<TrackingModelDetail> History { get; set; } = new List<TrackingModelDetail>();

        [JsonIgnore]
        public string ID => Mailer.MailerID;
    }

    public class Advance
    {
        public string DocumentID { get; set; }
        public DateTime DocumentDate { get; set; }
        public string UserID { get; set; }
        public decimal TotalAmt { get; set; }
        public string Description { get; set; }
        public bool IsReturnDocument { get; set; }
    }

    /// <summary>
    /// A request for an advance payment; Status W waiting, A approved, R rejected.
    /// </summary>
    public class AdvanceRequest : AddSGAdvancePaymentModel
    {
        public string DocumentID { get; set; }
        public DateTime DocumentDate { get; set; }
        public string UserID { get; set; }
        public string Status { get; set; }
        public string ApprovedBy { get; set; }
    }

    public partial class Store
    {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        #region Seed
        /// <summary>
        /// Every date of the seed is moved by (today - SeedDate) when it is loaded, so the data
        /// always falls in the app's "last days" windows.
        /// </summary>
        public DateTime SeedDate { get; set; }
        public string HubPostOfficeID { get; set; }
        public List<User> Users { get; set; }
        public List<CountryCBX> Countries { get; set; }
        public List<ProvinceCBX> Provinces { get; set; }
        public List<DistrictCBX> Districts { get; set; }
        public List<WardCBX> Wards { get; set; }
        public Dictionary<string, double[]> WardLocations { get; set; }
        public List<PostOfficeDataContract> PostOffices { get; set; }
        public List<EmployeeCBX> Employees { get; set; }
        public List<Customer> Customers { get; set; }
        public List<ServiceTypesDataContract> ServiceTypes { get; set; }
        public List<MailerTypeDataContract> MailerTypes { get; set; }
        public List<ProductTypeCBX> ProductTypes { get; set; }
        public List<ServiceCBX> Services { get; set; }
        public List<ValueListCBX> CODTypes { get; set; }
        public List<ValueListCBX> CashPayments { get; set; }
        public List<ValueListCBX> PRTypes { get; set; }
        public List<ValueListCBX> Providers { get; set; }
        public List<ValueListCBX> MailerStatuses { get; set; }
        public List<StatusDataContract> DeliveryStatuses { get; set; }
        public List<ReasonDataContract> Reasons { get; set; }
        public List<PriceRow> PriceTable { get; set; }
        public Fees Fees { get; set; }
        public Dictionary<string, string> DocPrefixes { get; set; }
        public Dictionary<string, long> Counters { get; set; }
        public List<Parcel> Parcels { get; set; }
        public List<NotificationModel> Notifications { get; set; }
        public HashSet<string> Reads { get; set; }
        public List<Advance> Advances { get; set; }
        public List<AdvanceRequest> AdvanceRequests { get; set; }
        public List<TrackingM> Trackings { get; set; }
        public Dictionary<string, string> PushDevices { get; set; }
        public List<string> RegisteredDevices { get; set; }
        public List<ConfigFilterModel> FilterConfigs { get; set; }
        #endregion

        /// <summary>
        /// The signed-in user: the stand-in serves one phone, so the last good login is the session.
        /// </summary>
        [JsonIgnore]
        public User Current { get; set; }

        /// <summary>
        /// Uploaded files by their stored name.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        public static Store Load(string path = null)
        {
            path = path ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            var root = JObject.Parse(File.ReadAllText(path));
            var now = DateTime.Now;
            var shift = now.Date - root.Value<DateTime>("SeedDate").Date;
            foreach (var value in root.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.Date))
            {
                // The seed day's hours are scaled into the part of today that has passed, so its
                // events keep their order and day and none lies later than the server's start.
                var date = (DateTime)value.Value + shift;
                value.Value = date.Date == now.Date ? date.Date + date.TimeOfDay * (now.TimeOfDay / TimeSpan.FromDays(1)) : date;
            }
            var store = root.ToObject<Store>();
            foreach (var parcel in store.Parcels)
            {
                store.Init(parcel);
            }
            return store;
        }

        /// <summary>
        /// Prices a seeded parcel that comes without its amounts and gives it its first history line.
        /// </summary>
        private void Init(Parcel p)
        {
            if (p.Mailer.Amount == 0)
            {
                Price(p.Mailer, p.MailerService, p.MailerCODDetail, p.MailerForward);
            }
            if (p.LastChange == default(DateTime))
            {
                p.LastChange = p.Mailer.AcceptDate;
            }
            if (p.History.Count == 0)
            {
                p.History.Add(HistoryLine("1", p.Mailer.PostOfficeAcceptID, p.Mailer.AcceptDate, null));
                if (p.Status != "0" && p.Status != "1")
                {
                    p.History.Add(HistoryLine(p.Status, p.Mailer.CurrentPostOfficeID, p.LastChange, null));
                }
            }
        }

        #region Helpers
        /// <summary>
        /// A request with no live login is answered "Unauthorized", the text the app reads to bring
        /// its login page back (NotificationPage).
        /// </summary>
        public User Me => Current ?? throw new ApiError("Unauthorized", "NOT_LOGIN");

        public static ApiError Fail(string message) => new ApiError(message);

        public static void FailIf(bool condition, string message, string code = null)
        {
            if (condition)
            {
                throw new ApiError(message, code);
            }
        }

        public string NextId(string prefix)
        {
            string id;
            do
            {
                Counters[prefix] = Counters.GetValueOrDefault(prefix) + 1;
                id = prefix + Counters[prefix].ToString("D8", Inv);
            }
            while (Parcels.Any(p => p.ID == id));
            return id;
        }

        public Parcel Find(string mailerId) =>
            Parcels.FirstOrDefault(p => string.Equals(p.ID, mailerId?.Trim(), StringComparison.OrdinalIgnoreCase))
            ?? throw Fail($"Không tìm thấy bưu phẩm {mailerId}");

        public PostOfficeCBX Office(string id) => PostOffices.FirstOrDefault(o => o.PostOfficeID == id);
        public string OfficeName(string id) => Office(id)?.PostOfficeName ?? id;
        public string ProvinceName(string id) => Provinces.FirstOrDefault(o => o.ProvinceID == id)?.ProvinceName;
        public string EmployeeName(string id) => Employees.FirstOrDefault(o => o.EmployeeID == id)?.EmployeeName;
        public string StatusName(string id) => MailerStatuses.FirstOrDefault(o => o.ID == id)?.Name ?? id;
        public string UserName(string id) => Users.FirstOrDefault(o => o.UserId == id)?.Fullname ?? id;

        public string Address(Mailer m)
        {
            var parts = new[]
            {
                m.DetailAddress,
                Wards.FirstOrDefault(w => w.WardID == m.ReceiveWardID)?.WardName,
                Districts.FirstOrDefault(d => d.DistrictID == m.ReceiveDistrictID)?.DistrictName,
                ProvinceName(m.ReceiveProvinceID)
            };
            return string.Join(", ", parts.Where(s => !string.IsNullOrWhiteSpace(s)));
        }

        public static string Money(decimal value) => value.ToString("#,0", Inv);

        public static bool Has(string search, params string[] fields) =>
            string.IsNullOrWhiteSpace(search) || fields.Any(f => f != null && f.IndexOf(search.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);

        public static bool InDays(DateTime? date, DateTime? from, DateTime? to) =>
            date.HasValue && (from == null || date.Value.Date >= from.Value.Date) && (to == null || date.Value.Date <= to.Value.Date);

        public TrackingModelDetail HistoryLine(string status, string postOfficeId, DateTime when, string notes) => new TrackingModelDetail
        {
            DateChange = when,
            StatusID = status,
            StatusName = StatusName(status),
            PostOfficeName = OfficeName(postOfficeId),
            ProvinceName = ProvinceName(Office(postOfficeId)?.ProvinceID),
            UserGroupID = Current?.UserId,
            Notes = notes,
            LText1 = StatusName(status),
            LText2 = $"{when.ToString("dd/MM/yyyy HH:mm", Inv)} - {OfficeName(postOfficeId)}"
        };

        /// <summary>
        /// Moves a parcel to a new state and writes the change into its history.
        /// </summary>
        public void Move(Parcel p, string status, string postOfficeId, string notes = null)
        {
            p.Status = status;
            p.LastChange = DateTime.Now;
            p.Mailer.CurrentPostOfficeID = postOfficeId ?? p.Mailer.CurrentPostOfficeID;
            p.History.Add(HistoryLine(status, p.Mailer.CurrentPostOfficeID, p.LastChange, notes));
        }

        /// <summary>
        /// The period a dashboard or report type names, as [from, to).
        /// </summary>
        public static (DateTime From, DateTime To) Period(string type)
        {
            var d = DateTime.Today;
            var week = d.AddDays(-(((int)d.DayOfWeek + 6) % 7));
            var month = new DateTime(d.Year, d.Month, 1);
            var quarter = new DateTime(d.Year, (d.Month - 1) / 3 * 3 + 1, 1);
            var year = new DateTime(d.Year, 1, 1);
            switch ((type ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "day": case "today": return (d, d.AddDays(1));
                case "yesterday": return (d.AddDays(-1), d);
                case "week": return (week, week.AddDays(7));
                case "lastweek": return (week.AddDays(-7), week);
                case "month": return (month, month.AddMonths(1));
                case "lastmonth": return (month.AddMonths(-1), month);
                case "quarter": return (quarter, quarter.AddMonths(3));
                case "lastquarter": return (quarter.AddMonths(-3), quarter);
                case "year": return (year, year.AddYears(1));
                case "lastyear": return (year.AddYears(-1), year);
                default: throw Fail($"Thời gian '{type}' không hợp lệ");
            }
        }

        /// <summary>
        /// The window a Home period names, as [from, to): the lists its tiles open ask for today,
        /// or the last 7 days, month or 3 months up to today (DeliveryPageViewModel, MailerManagementViewModel).
        /// </summary>
        public static (DateTime From, DateTime To) Window(string type)
        {
            var d = DateTime.Today;
            switch ((type ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "week": return (d.AddDays(-7), d.AddDays(1));
                case "month": return (d.AddMonths(-1), d.AddDays(1));
                case "quarter": return (d.AddMonths(-3), d.AddDays(1));
                default: return Period(type);
            }
        }

        /// <summary>
        /// A copy of an object as another model: properties of the same name are carried over.
        /// </summary>
        public static T Copy<T>(object source) => JObject.FromObject(source).ToObject<T>();
        #endregion
    }
}
