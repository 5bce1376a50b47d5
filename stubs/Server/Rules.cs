// Stands in for the company's REST server (GlobalParameter.HOST): the rules it applies to its data.
using API.Models;
using ClosedXML.Excel;
using MiveRel.Portable.Commons;

namespace MiveRel.Server
{
    public partial class Store
    {
        #region Price
        private decimal BasePrice(string serviceTypeId, string zone, decimal weight, out string matrixId)
        {
            var row = PriceTable.FirstOrDefault(r => r.ServiceTypeID == serviceTypeId && r.Zone == zone)
                ?? throw Fail(GlobalParameter.FAILED_CACULATOR_PRICE_STRING);
            matrixId = row.PriceMatrixID;
            var step = row.Prices.FirstOrDefault(p => weight <= p[0]);
            if (step != null)
            {
                return step[1];
            }
            var last = row.Prices[row.Prices.Count - 1];
            return last[1] + Math.Ceiling((weight - last[0]) / row.StepWeight) * row.StepPrice;
        }

        private string Zone(string fromProvinceId, string toProvinceId) => fromProvinceId == toProvinceId ? "NT" : "LT";

        private static decimal Percent(decimal value, decimal percent) => Math.Round(value * percent / 100, 0);

        /// <summary>
        /// Prices a parcel from the table by service type, weight (the larger of the real and the
        /// volumetric one, in grams) and destination, plus its extra services, COD fee, forwarding,
        /// fuel fee and VAT. The lists are filled in place.
        /// </summary>
        public void Price(Mailer m, List<MailerServiceModel> services, List<MailerCODDetailModel> cod, List<MailerForwardModel> forward)
        {
            var serviceType = ServiceTypes.FirstOrDefault(s => s.ServiceTypeID == m.ServiceTypeID)
                ?? throw Fail($"Loại dịch vụ '{m.ServiceTypeID}' không tồn tại");
            FailIf(Provinces.All(p => p.ProvinceID != m.ReceiveProvinceID), GlobalParameter.FAILED_CACULATOR_PRICE_STRING);
            if (m.RealWeight <= 0)
            {
                m.RealWeight = m.Weight;
            }
            FailIf(m.RealWeight <= 0, GlobalParameter.REQUIRE_SIZE_WEIGHT_STRING);
            m.CalWeight = serviceType.CalculateVolumetric > 0 ? Math.Round(m.Long * m.Large * m.Height * 1000 / serviceType.CalculateVolumetric, 0) : 0;
            m.Weight = Math.Max(m.RealWeight, m.CalWeight);
            m.SenderProvinceID = m.SenderProvinceID
                ?? Customers.FirstOrDefault(c => c.CustomerID == m.SenderID)?.ProvinceID
                ?? Office(m.PostOfficeAcceptID)?.ProvinceID;
            m.Price = BasePrice(m.ServiceTypeID, Zone(m.SenderProvinceID, m.ReceiveProvinceID), m.Weight, out var matrixId);
            m.PriceMatrixID = matrixId;

            foreach (var item in services ?? new List<MailerServiceModel>())
            {
                var service = Services.FirstOrDefault(s => s.ServiceID == item.ServiceID)
                    ?? throw Fail($"Dịch vụ cộng thêm '{item.ServiceID}' không tồn tại");
                item.MailerID = m.MailerID;
                item.CalculateType = service.CalculateType;
                item.SellingPrice = service.CalculateType == 1 ? Percent(m.Price, service.SellingPrice) : service.SellingPrice;
            }
            decimal codFee;
            if (cod != null && cod.Count > 0)
            {
                foreach (var item in cod)
                {
                    item.MailerID = m.MailerID;
                    // The app's COD form (AddMailerCODViewModel.CreateCOD) sends the goods value as the adjusted one.
                    item.DeclareValue = item.DeclareValue > 0 ? item.DeclareValue : item.DeclareValueAdjust;
                    item.CODPercent = item.CODPercent > 0 ? item.CODPercent : Fees.CODPercent;
                    item.CODFee = Percent(item.DeclareValue, item.CODPercent);
                }
                m.CODAmount = cod.Sum(c => c.DeclareValue);
                codFee = cod.Sum(c => c.CODFee);
            }
            else
            {
                codFee = Percent(m.CODAmount, Fees.CODPercent);
            }
            foreach (var item in forward ?? new List<MailerForwardModel>())
            {
                item.MailerID = m.MailerID;
                item.Price = BasePrice(m.ServiceTypeID, Zone(m.ReceiveProvinceID, item.ProvinceID), m.Weight, out var forwardMatrix);
                item.PriceMatrixID = forwardMatrix;
            }

            m.PriceService = (services?.Sum(s => s.SellingPrice) ?? 0) + codFee;
            m.PriceOther = forward?.Sum(f => f.Price) ?? 0;
            m.FuelFeePercent = Fees.FuelFeePercent;
            m.FuelFeeAmount = Percent(m.Price, Fees.FuelFeePercent);
            m.BefVATAmount = m.Price + m.PriceService + m.PriceOther + m.FuelFeeAmount;
            m.VATPercent = Fees.VATPercent;
            m.VATAmount = Percent(m.BefVATAmount, Fees.VATPercent);
            m.Amount = m.BefVATAmount + m.VATAmount;
            m.ExtraService = string.Join(", ", (services ?? new List<MailerServiceModel>()).Select(s => s.ServiceID));
        }

        private Mailer ToMailer(QuickInputModel q)
        {
            var m = Copy<Mailer>(q);
            m.SenderID = q.CustomerID;
            return m;
        }

        public QuickInputModel PriceQuickInput(QuickInputModel q)
        {
            var m = ToMailer(q);
            Price(m, q.MailerService, q.MailerCODDetail, null);
            Newtonsoft.Json.JsonConvert.PopulateObject(Newtonsoft.Json.JsonConvert.SerializeObject(m), q);
            return q;
        }
        #endregion

        #region Parcels entered and edited
        /// <summary>
        /// Stores a new parcel (quick input or an import row) after checking it and pricing it.
        /// </summary>
        public Parcel AddParcel(QuickInputModel q, string inputType)
        {
            var user = Me;
            q.MailerID = (q.MailerID ?? string.Empty).Trim().ToUpperInvariant();
            FailIf(q.MailerID.Length == 0, GlobalParameter.MAILER_NO_NULL_MESSAGE_STRING);
            FailIf(!q.MailerID.All(c => (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')), GlobalParameter.MAILER_WRONG_FORMAT_MESSAGE_STRING);
            FailIf(Parcels.Any(p => p.ID == q.MailerID), $"Số vận đơn {q.MailerID} đã tồn tại");
            var customer = Customers.FirstOrDefault(c => c.CustomerID == q.CustomerID) ?? throw Fail($"Khách hàng '{q.CustomerID}' không tồn tại");
            FailIf(MailerTypes.All(t => t.MailerTypeID != q.MailerTypeID), $"Loại bưu phẩm '{q.MailerTypeID}' không tồn tại");
            q.PostOfficeAcceptID = string.IsNullOrEmpty(q.PostOfficeAcceptID) ? user.PostOfficeID : q.PostOfficeAcceptID;
            var m = ToMailer(q);
            Price(m, q.MailerService, q.MailerCODDetail, null);
            FailIf(ServiceTypes.First(s => s.ServiceTypeID == q.ServiceTypeID).IsCODService && q.MailerCODDetail.Count == 0, GlobalParameter.COD_REQUIRE_ERROR_STRING);
            m.AcceptDate = q.AcceptDate == default(DateTime) ? DateTime.Now : q.AcceptDate;
            m.AcceptTime = m.AcceptDate;
            m.SenderName = customer.CustomerName;
            m.CurrentPostOfficeID = q.PostOfficeAcceptID;
            m.EmployeeID = user.EmployeeID;
            m.UserGroupID = user.UserId;
            m.InputType = inputType;
            m.Quantity = 1;
            var parcel = new Parcel
            {
                Mailer = m,
                Status = "0",
                LastChange = m.AcceptDate,
                MailerService = q.MailerService,
                MailerCODDetail = q.MailerCODDetail
            };
            Parcels.Add(parcel);
            parcel.History.Add(HistoryLine("0", m.PostOfficeAcceptID, m.AcceptDate, null));
            return parcel;
        }

        private bool Editable(Parcel p) => (p.Status == "0" || p.Status == "1") && p.Mailer.PostOfficeAcceptID == Current?.PostOfficeID;

        public MailerModel MailerModel(Parcel p) => new MailerModel
        {
            Mailer = p.Mailer,
            IsEditable = Editable(p),
            MailerService = p.MailerService,
            MailerCOD = p.MailerCOD,
            MailerCODDetail = p.MailerCODDetail,
            MailerForward = p.MailerForward
        };

        public MailerModel PriceMailer(MailerModel model)
        {
            Price(model.Mailer ?? throw Fail(GlobalParameter.CAN_NOT_PARSE_DATA_ERROR_STRING), model.MailerService, model.MailerCODDetail, model.MailerForward);
            return model;
        }

        /// <summary>
        /// Saves an edited parcel of the user's post office that has not left it, re-priced; it is
        /// then accepted.
        /// </summary>
        public string UpdateMailer(MailerModel model)
        {
            var p = Find(model.Mailer?.MailerID);
            FailIf(!Editable(p), $"Bưu phẩm {p.ID} không được phép sửa");
            var m = model.Mailer;
            m.MailerID = p.ID;
            m.AcceptDate = p.Mailer.AcceptDate;
            m.AcceptTime = p.Mailer.AcceptTime;
            m.PostOfficeAcceptID = p.Mailer.PostOfficeAcceptID;
            m.CurrentPostOfficeID = p.Mailer.CurrentPostOfficeID;
            m.UserGroupID = p.Mailer.UserGroupID;
            m.InputType = p.Mailer.InputType;
            m.SenderID = m.SenderID ?? p.Mailer.SenderID;
            m.SenderName = Customers.FirstOrDefault(c => c.CustomerID == m.SenderID)?.CustomerName ?? p.Mailer.SenderName;
            var services = model.MailerService ?? new List<MailerServiceModel>();
            var cod = model.MailerCODDetail ?? new List<MailerCODDetailModel>();
            var forward = model.MailerForward ?? new List<MailerForwardModel>();
            Price(m, services, cod, forward);
            p.Mailer = m;
            p.MailerService = services;
            p.MailerCODDetail = cod;
            p.MailerCOD = model.MailerCOD ?? new List<MailerCODModel>();
            p.MailerForward = forward;
            Move(p, "1", null, "Cập nhật thông tin bưu phẩm");
            return $"Đã cập nhật bưu phẩm {p.ID}";
        }
        #endregion

        #region Lists
        public MailerCurrentModel Row(Parcel p) => new MailerCurrentModel
        {
            MailerID = p.ID,
            AcceptDate = p.Mailer.AcceptDate,
            ProvineID = p.Mailer.ReceiveProvinceID,
            SenderID = p.Mailer.SenderID,
            MailerDescription = p.Mailer.MailerDescription,
            Quantity = Math.Max(1, p.Mailer.Quantity),
            Weight = p.Mailer.Weight,
            LText1 = p.ID,
            LText1Color = p.Mailer.CODAmount > 0 ? GlobalParameter.DOCUMENT_P_BG_HEX : GlobalParameter.DOCUMENT_W_BG_HEX,
            LText2 = $"{p.Mailer.ReceiverName} - {p.Mailer.ReceiverPhone}",
            LText3 = Address(p.Mailer),
            RText1 = Money(p.Mailer.Amount),
            RText1Color = GlobalParameter.DOCUMENT_E_BG_HEX,
            RText2 = StatusName(p.Status),
            IsAllowCreateSP = p.Status == "0" || p.Status == "1"
        };

        public bool Matches(Parcel p, string search) =>
            Has(search, p.ID, p.Mailer.MailerDescription, p.Mailer.ReceiverName, p.Mailer.ReceiverPhone, p.Mailer.SenderName, p.Mailer.DetailAddress);

        /// <summary>
        /// Parcels at the user's post office still to be bagged: entered or accepted ones, and those
        /// received here on their way to another province.
        /// </summary>
        public IEnumerable<Parcel> ToSend(User u) => Parcels.Where(p => p.Mailer.CurrentPostOfficeID == u.PostOfficeID
            && (p.Status == "0" || p.Status == "1" || (p.Status == "2" && p.Mailer.ReceiveProvinceID != Office(u.PostOfficeID)?.ProvinceID)));

        public IEnumerable<Parcel> ToReceive(User u) => Parcels.Where(p => (p.Status == "3" || p.Status == "4") && p.ToPostOfficeID == u.PostOfficeID);

        /// <summary>
        /// Parcels waiting at the user's post office for a delivery employee: received here, or
        /// entered here for its own province.
        /// </summary>
        public IEnumerable<Parcel> AtOffice(User u) => Parcels.Where(p => p.Mailer.CurrentPostOfficeID == u.PostOfficeID
            && (p.Status == "2" || p.Status == "0" || p.Status == "1") && p.Mailer.ReceiveProvinceID == Office(u.PostOfficeID)?.ProvinceID);

        public IEnumerable<Parcel> DeliveryBook(User u) => Parcels.Where(p => p.DeliveryEmployeeID != null && p.DeliveryEmployeeID == u.EmployeeID
            && (p.Status == "5" || p.Status == "6" || p.Status == "7" || p.Status == "8" || p.Status == "9"));

        public IEnumerable<Parcel> CODToHandIn(User u) => DeliveryBook(u).Where(p => p.Status == "6" && p.Mailer.CODAmount > 0 && !p.CODConfirmed);

        public DeliveryList Delivery(Parcel p, DeliveryList row)
        {
            row.MailerID = p.ID;
            row.DocumentID = p.DocumentID;
            row.DocumentDate = p.DocumentDate ?? p.LastChange;
            row.MailerDescription = p.Mailer.MailerDescription;
            row.DeliveryPhone = p.Mailer.ReceiverPhone;
            row.DeliveryAddress = Address(p.Mailer);
            row.StatusID = p.Status;
            row.StatusName = StatusName(p.Status);
            row.FromEmployeeID = p.FromEmployeeID;
            row.FromEmployeeName = EmployeeName(p.FromEmployeeID);
            row.CODAmount = p.Mailer.CODAmount;
            row.Amount = p.Mailer.Amount;
            row.TotalReceipt = p.Mailer.TotalReceipt;
            row.CODType = p.Mailer.CODType;
            row.IsAccepted = p.IsAccepted;
            row.IsEditAble = p.Status == "5" || p.Status == "8";
            return row;
        }
        #endregion

        #region Moving parcels
        /// <summary>
        /// Checks that every listed parcel is among those the user may act on, then applies the
        /// change to each; nothing changes when one of them is not.
        /// </summary>
        public string MoveAll(IEnumerable<string> mailerIds, IEnumerable<Parcel> allowed, Action<Parcel> change, string done)
        {
            var ids = (mailerIds ?? Enumerable.Empty<string>()).Where(id => !string.IsNullOrWhiteSpace(id)).ToList();
            FailIf(ids.Count == 0, "Vui lòng chọn ít nhất 1 bưu phẩm");
            var set = allowed.ToList();
            var parcels = ids.Select(id => set.FirstOrDefault(p => string.Equals(p.ID, id, StringComparison.OrdinalIgnoreCase))
                ?? throw Fail($"Bưu phẩm {id} không thể thực hiện thao tác này")).ToList();
            parcels.ForEach(change);
            return string.Format(done, parcels.Count);
        }

        public EmployeeCBX EmployeeOf(string employeeId, string postOfficeId) =>
            Employees.FirstOrDefault(e => e.EmployeeID == employeeId && e.PostOfficeID == postOfficeId)
            ?? throw Fail(GlobalParameter.EMPLOYEE_INPUT_ERROR_STRING);

        public void HandTo(Parcel p, string employeeId, string fromEmployeeId)
        {
            p.DeliveryEmployeeID = employeeId;
            p.FromEmployeeID = fromEmployeeId;
            p.IsAccepted = false;
            p.DocumentID = NextId("PB");
            p.DocumentDate = DateTime.Now;
            Move(p, "5", null, $"Giao nhân viên {EmployeeName(employeeId)}");
        }

        public Parcel InBook(string mailerId)
        {
            var p = Find(mailerId);
            FailIf(!DeliveryBook(Me).Contains(p), $"Bưu phẩm {p.ID} không có trong bảng kê phát của bạn");
            return p;
        }

        public DeliveryModel DeliveryModel(Parcel p)
        {
            var m = p.Mailer;
            var model = Copy<DeliveryModel>(Delivery(p, new DeliveryList()));
            model.No = 1;
            model.DeliveryDate = p.DeliveryDate ?? DateTime.Now;
            model.DeliveryTo = p.DeliveryTo ?? m.ReceiverName;
            model.ReasonNoteID = p.ReasonNoteID;
            model.Status = p.Status;
            model.DeliveryNotes = p.DeliveryNotes;
            model.Picture = p.Picture;
            model.SignPicture = p.SignPicture;
            model.ReceiveProvinceID = m.ReceiveProvinceID;
            model.ReceiveProvinceName = ProvinceName(m.ReceiveProvinceID);
            model.ReceiveDistrictID = m.ReceiveDistrictID;
            model.ReceiveDistrictName = Districts.FirstOrDefault(d => d.DistrictID == m.ReceiveDistrictID)?.DistrictName;
            model.ReceiveWardID = m.ReceiveWardID;
            model.ReceiveWardName = Wards.FirstOrDefault(w => w.WardID == m.ReceiveWardID)?.WardName;
            model.DetailAddress = m.DetailAddress;
            model.IsEditable = p.Status == "5" || p.Status == "8";
            model.IsFirst = p.Attempts.Count > 0;
            model.DeliveryDate1 = model.DeliveryTime1 = p.Attempts.ElementAtOrDefault(0)?.DeliveryDate;
            model.DeliveryNotes1 = p.Attempts.ElementAtOrDefault(0)?.DeliveryNotes;
            model.IsDeliverySecondTimes = p.Attempts.Count > 1;
            model.DeliveryDate2 = model.DeliveryTime2 = p.Attempts.ElementAtOrDefault(1)?.DeliveryDate;
            model.DeliveryNotes2 = p.Attempts.ElementAtOrDefault(1)?.DeliveryNotes;
            model.IsThird = p.Attempts.Count > 2;
            model.DeliveryDate3 = model.DeliveryTime3 = p.Attempts.ElementAtOrDefault(2)?.DeliveryDate;
            model.DeliveryNotes3 = p.Attempts.ElementAtOrDefault(2)?.DeliveryNotes;
            model.MailerService = p.MailerService.Select(s =>
            {
                var service = Services.FirstOrDefault(x => x.ServiceID == s.ServiceID);
                return new MailerServiceDelivery { MailerID = p.ID, ServiceID = s.ServiceID, SellingPrice = s.SellingPrice, InformPrice = s.InformPrice, Description = service?.ServiceName, IsDH = service?.IsDH ?? false, IsSPC = service?.IsSPC ?? false };
            }).ToList();
            model.MailerCODDetail = p.MailerCODDetail;
            return model;
        }

        /// <summary>
        /// Records a delivery attempt of a parcel in the user's book. Delivered needs the receiver's
        /// name and collects the COD; any other outcome needs a reason. The address sent becomes the
        /// receiver's. A return ends it as returned (its chosen status may be any or none).
        /// </summary>
        public string CompleteDelivery(DeliveryModel d, bool isReturn)
        {
            var p = InBook(d.MailerID);
            FailIf(!string.IsNullOrEmpty(d.DocumentID) && d.DocumentID != p.DocumentID, $"Bảng kê {d.DocumentID} không chứa bưu phẩm {p.ID}");
            FailIf(p.Status != "5" && p.Status != "8" && !(isReturn && p.Status == "9"), $"Bưu phẩm {p.ID} đã kết thúc phát ({StatusName(p.Status)})");
            var chosen = DeliveryStatuses.FirstOrDefault(s => s.ID == d.Status || s.Name == d.Status)?.ID;
            FailIf(chosen == null && !isReturn, GlobalParameter.REQUIRE_STATUS_STRING);
            FailIf(chosen == "6" && string.IsNullOrWhiteSpace(d.DeliveryTo), GlobalParameter.REQUIRE_DELEVERY_TO_STRING);
            FailIf(chosen != "6" && !isReturn && Reasons.All(r => r.ID != d.ReasonNoteID), "Vui lòng chọn lý do");
            var status = isReturn ? "7" : chosen;
            p.IsAccepted = true;
            p.DeliveryTo = d.DeliveryTo;
            p.ReasonNoteID = d.ReasonNoteID;
            p.DeliveryNotes = d.DeliveryNotes;
            p.Picture = d.Picture ?? p.Picture;
            p.SignPicture = d.SignPicture ?? p.SignPicture;
            p.DeliveryDate = DateTime.Now;
            if (!string.IsNullOrEmpty(d.ReceiveProvinceID))
            {
                (p.Mailer.ReceiveProvinceID, p.Mailer.ReceiveDistrictID, p.Mailer.ReceiveWardID, p.Mailer.DetailAddress) = (d.ReceiveProvinceID, d.ReceiveDistrictID, d.ReceiveWardID, d.DetailAddress);
            }
            if (status == "6")
            {
                // With co-inspection (a service marked IsSPC) the customer keeps only the COD items he took and pays for those.
                var spc = p.MailerService.Any(m => Services.Any(x => x.ServiceID == m.ServiceID && x.IsSPC)) && d.MailerCODDetail?.Count == p.MailerCODDetail.Count;
                for (int i = 0; spc && i < p.MailerCODDetail.Count; i++)
                {
                    p.MailerCODDetail[i].IsCustomerSelected = d.MailerCODDetail[i].IsCustomerSelected;
                }
                p.Mailer.TotalReceipt = d.TotalReceipt > 0 ? d.TotalReceipt : spc ? p.MailerCODDetail.Where(c => c.IsCustomerSelected).Sum(c => c.DeclareValue) : p.Mailer.CODAmount;
            }
            p.Attempts.Add(new MailerDeliveryDetailInfoModel
            {
                MailerID = p.ID, DocumentID = p.DocumentID, PostOfficeID = p.Mailer.CurrentPostOfficeID, No = p.Attempts.Count + 1,
                DeliveryDate = p.DeliveryDate.Value, DeliveryTo = d.DeliveryTo, ReasonNoteID = d.ReasonNoteID, Status = status,
                DeliveryNotes = d.DeliveryNotes, Picture = d.Picture, SignPicture = d.SignPicture
            });
            Move(p, status, null, status == "6" ? $"Người nhận: {d.DeliveryTo}" : Reasons.FirstOrDefault(r => r.ID == d.ReasonNoteID)?.Name ?? d.DeliveryNotes);
            return $"Đã cập nhật bưu phẩm {p.ID}: {StatusName(status)}";
        }

        /// <summary>
        /// The accountant (a COD user, checked by password) takes the COD the user collected for
        /// the listed parcels.
        /// </summary>
        public string ConfirmCOD(CashReceiptCODModel receipt)
        {
            var accountant = Users.FirstOrDefault(u => string.Equals(u.UserId, receipt.UserID?.Trim(), StringComparison.OrdinalIgnoreCase));
            FailIf(accountant == null || accountant.Password != receipt.Password, "Mã kế toán hoặc mật khẩu không đúng");
            FailIf(!accountant.IsKTCODUser, $"{accountant.Fullname} không phải kế toán thu COD");
            FailIf(string.IsNullOrEmpty(receipt.SignPicture), "Vui lòng kiểm tra chữ ký!");
            decimal total = 0;
            var message = MoveAll(receipt.ListMailer?.Select(m => m.MailerID), CODToHandIn(Me), p =>
            {
                p.CODConfirmed = true;
                p.CODReceiptBy = accountant.UserId;
                p.CODSignPicture = receipt.SignPicture;
                total += p.Mailer.TotalReceipt;
                p.History.Add(HistoryLine(p.Status, p.Mailer.CurrentPostOfficeID, DateTime.Now, $"Nộp tiền COD cho {accountant.Fullname}"));
            }, "Đã nộp tiền COD {0} bưu phẩm");
            return $"{message}, tổng {Money(total)}";
        }
        #endregion

        #region Dashboard and reports
        public List<DBItemInfo> Summary(string type)
        {
            var u = Me;
            var (from, to) = Window(type);
            bool In(DateTime? d) => d >= from && d < to;
            var accepted = Parcels.Where(p => p.Mailer.PostOfficeAcceptID == u.PostOfficeID && In(p.Mailer.AcceptDate)).ToList();
            var book = DeliveryBook(u).Where(p => In(p.DocumentDate)).ToList();
            DBItemInfo Item(string key, string name, decimal value) => new DBItemInfo { GroupKey = key, GroupName = "Tổng hợp", GroupType = type, Name = name, Value = (int)value };
            return new List<DBItemInfo>
            {
                Item("QuickInputCount", "Bưu phẩm nhận gửi", accepted.Count),
                Item("AmountTotal", "Doanh thu (nghìn đồng)", Math.Round(accepted.Sum(p => p.Mailer.Amount) / 1000)),
                Item("DeliveryCount", "Bưu phẩm phát", book.Count),
                Item("DeliveredCount", "Đã phát", book.Count(p => p.Status == "6"))
            };
        }

        public List<DBItemInfo> DeliverySummary(string type)
        {
            var (from, to) = Window(type);
            return DeliveryBook(Me).Where(p => p.DocumentDate >= from && p.DocumentDate < to).GroupBy(p => p.Status).OrderBy(g => g.Key)
                .Select(g => new DBItemInfo { GroupKey = g.Key, GroupName = "Phát", GroupType = type, Name = StatusName(g.Key), Value = g.Count() }).ToList();
        }

        public List<DBItemInfo> QuickInputSummary(string type, string viewType)
        {
            var u = Me;
            var (from, to) = Window(type);
            var amount = string.Equals(viewType, GlobalParameter.SUMARY_AMOUNT_TYPE_STRING, StringComparison.OrdinalIgnoreCase);
            if (!amount && !string.Equals(viewType, GlobalParameter.SUMARY_QUANTITY_TYPE_STRING, StringComparison.OrdinalIgnoreCase)
                && !string.Equals(viewType, GlobalParameter.SUMARY_HOME_SRCEEN_STRING, StringComparison.OrdinalIgnoreCase))
            {
                throw Fail($"Kiểu thống kê '{viewType}' không hợp lệ");
            }
            return Parcels.Where(p => p.Mailer.PostOfficeAcceptID == u.PostOfficeID && p.Mailer.AcceptDate >= from && p.Mailer.AcceptDate < to)
                .GroupBy(p => p.Mailer.ServiceTypeID).OrderBy(g => g.Key)
                .Select(g => new DBItemInfo
                {
                    GroupKey = g.Key, GroupName = viewType, GroupType = type,
                    Name = ServiceTypes.FirstOrDefault(s => s.ServiceTypeID == g.Key)?.ServiceTypeName ?? g.Key,
                    Value = amount ? (int)g.Sum(p => p.Mailer.Amount) : g.Count()
                }).ToList();
        }

        private static DateTime Bucket(DateTime d, string unit)
        {
            switch (unit)
            {
                case "week": return d.Date.AddDays(-(((int)d.DayOfWeek + 6) % 7));
                case "month": return new DateTime(d.Year, d.Month, 1);
                case "quarter": return new DateTime(d.Year, (d.Month - 1) / 3 * 3 + 1, 1);
                case "year": return new DateTime(d.Year, 1, 1);
                default: return d.Date;
            }
        }

        /// <summary>
        /// The key and name of a parcel's group at a report level: BC post office, KV province,
        /// HT the whole system, TT status, KH customer, DV service type; for the evolution report
        /// (DB) the first level is the time unit the parcel falls in.
        /// </summary>
        private (string Key, string Name) Group(Parcel p, string level, string report, string time)
        {
            var m = p.Mailer;
            if (report == "DB" && (level == "BC" || level == "KV" || level == "HT"))
            {
                var start = Bucket(m.AcceptDate, time);
                return (start.ToString("yyyy-MM-dd", Inv), start.ToString("dd/MM/yyyy", Inv));
            }
            switch (level)
            {
                case "BC": return (m.PostOfficeAcceptID, OfficeName(m.PostOfficeAcceptID));
                case "KV": var province = Office(m.PostOfficeAcceptID)?.ProvinceID; return (province, ProvinceName(province));
                case "HT": return ("HT", "Toàn hệ thống");
                case "TT": return (p.Status, StatusName(p.Status));
                case "KH": return (m.SenderID, m.SenderName ?? m.SenderID);
                case "DV": return (m.ServiceTypeID, ServiceTypes.FirstOrDefault(s => s.ServiceTypeID == m.ServiceTypeID)?.ServiceTypeName);
                default: throw Fail($"Phạm vi '{level}' không hợp lệ");
            }
        }

        /// <summary>
        /// The keys of a parcel at a level; extra services (DVDB) give one key per service.
        /// </summary>
        private IEnumerable<(string Key, string Name)> Groups(Parcel p, string level, string report, string time) =>
            level == "DVDB"
                ? p.MailerService.Select(s => (s.ServiceID, Services.FirstOrDefault(x => x.ServiceID == s.ServiceID)?.ServiceName))
                : new[] { Group(p, level, report, time) };

        /// <summary>
        /// The parcels a report covers: accepted in the period (the evolution report: the last
        /// seven time units, within the user's post office, province or everything by its scope).
        /// TON (backlog) counts those accepted before the period's end that are not finished.
        /// </summary>
        private IEnumerable<Parcel> ReportParcels(string report, string scope, string time)
        {
            var u = Me;
            if (report == "DB")
            {
                var from = Bucket(DateTime.Today, time);
                for (int i = 0; i < 6; i++)
                {
                    from = Bucket(from.AddDays(-1), time);
                }
                var province = Office(u.PostOfficeID)?.ProvinceID;
                return Parcels.Where(p => p.Mailer.AcceptDate >= from && (scope == "HT"
                    || (scope == "KV" ? Office(p.Mailer.PostOfficeAcceptID)?.ProvinceID == province : p.Mailer.PostOfficeAcceptID == u.PostOfficeID)));
            }
            var (start, end) = Period(time);
            return report == "TON"
                ? Parcels.Where(p => p.Mailer.AcceptDate < end && p.Status != "6" && p.Status != "7" && p.Status != "9")
                : Parcels.Where(p => p.Mailer.AcceptDate >= start && p.Mailer.AcceptDate < end);
        }

        private static string ReportValue(string report, List<Parcel> parcels)
        {
            var amount = parcels.Sum(p => p.Mailer.Amount);
            switch (report)
            {
                case "DT": return Money(amount);
                case "TH": return $"{parcels.Count} BP - {Money(amount)}";
                default: return parcels.Count.ToString(Inv);
            }
        }

        /// <summary>
        /// Report rows: the parcels of the report grouped at one level, after filtering by the
        /// keys of the levels above.
        /// </summary>
        public List<ReportModel> Report(string report, string time, string scope, string level, params (string Level, string Value)[] filters)
        {
            var parcels = ReportParcels(report, scope, time)
                .Where(p => filters.All(f => Groups(p, f.Level, report, time).Any(g => g.Key == f.Value)));
            return parcels.SelectMany(p => Groups(p, level, report, time).Select(g => (g, p)))
                .GroupBy(x => x.g.Key).OrderBy(x => x.Key)
                .Select(x => new ReportModel { ID = x.Key, Name = x.First().g.Name ?? x.Key, No = ReportValue(report, x.Select(y => y.p).ToList()) })
                .ToList();
        }

        /// <summary>
        /// The parcels of one key at each of two levels; an empty second key is no filter there.
        /// </summary>
        public List<ReportModelDetail> ReportMailers(string report, string time, string scope1, string value1, string scope2, string value2) =>
            ReportParcels(report, scope1, time)
                .Where(p => Groups(p, scope1, report, time).Any(g => g.Key == value1) && (value2.Length == 0 || Groups(p, scope2, report, time).Any(g => g.Key == value2)))
                .OrderByDescending(p => p.Mailer.AcceptDate)
                .Select(p => new ReportModelDetail
                {
                    ID = p.ID,
                    LText1 = $"{p.ID} - {p.Mailer.ReceiverName}",
                    LText2 = $"{StatusName(p.Status)} - {Money(p.Mailer.Amount)}"
                }).ToList();
        #endregion

        #region Import
        /// <summary>
        /// Reads the first sheet of an uploaded .xlsx: a header row naming the columns (MailerID,
        /// CustomerID, ReceiverName, ReceiverPhone, DetailAddress, ReceiveProvinceID,
        /// ReceiveDistrictID, ReceiveWardID, ServiceTypeID, MailerTypeID, Weight, MailerDescription,
        /// CODAmount), then one parcel a row. Each good row is stored as an entered parcel; a bad one
        /// comes back with its error in RText2 and is not stored.
        /// </summary>
        public List<MailerCurrentModel> Import(string name)
        {
            var u = Me;
            FailIf(!Files.TryGetValue(Path.GetFileName(name ?? string.Empty), out var data), $"Không tìm thấy file {name}");
            XLWorkbook book;
            try
            {
                book = new XLWorkbook(new MemoryStream(data));
            }
            catch (Exception)
            {
                throw Fail("File không hợp lệ! Vui lòng chọn file excel(.xlsx)");
            }
            using (book)
            {
                return ImportRows(book.Worksheets.First(), u);
            }
        }

        private List<MailerCurrentModel> ImportRows(IXLWorksheet sheet, User u)
        {
            var columns = sheet.Row(1).CellsUsed().ToDictionary(c => c.GetString().Trim(), c => c.Address.ColumnNumber, StringComparer.OrdinalIgnoreCase);
            var result = new List<MailerCurrentModel>();
            foreach (var row in sheet.RowsUsed().Where(r => r.RowNumber() > 1))
            {
                string Cell(string column) => columns.TryGetValue(column, out var i) ? row.Cell(i).GetString().Trim() : string.Empty;
                decimal Number(string column) => decimal.TryParse(Cell(column), System.Globalization.NumberStyles.Number, Inv, out var v) ? v : 0;
                var q = new QuickInputModel
                {
                    MailerID = Cell("MailerID").Length > 0 ? Cell("MailerID") : NextId("MV"),
                    CustomerID = Cell("CustomerID"),
                    ReceiverName = Cell("ReceiverName"),
                    ReceiverPhone = Cell("ReceiverPhone"),
                    DetailAddress = Cell("DetailAddress"),
                    ReceiveProvinceID = Cell("ReceiveProvinceID"),
                    ReceiveDistrictID = Cell("ReceiveDistrictID"),
                    ReceiveWardID = Cell("ReceiveWardID"),
                    ServiceTypeID = Cell("ServiceTypeID"),
                    MailerTypeID = Cell("MailerTypeID").Length > 0 ? Cell("MailerTypeID") : "HH",
                    RealWeight = Number("Weight"),
                    MailerDescription = Cell("MailerDescription"),
                    PostOfficeAcceptID = u.PostOfficeID,
                    UserID = u.UserId
                };
                var codAmount = Number("CODAmount");
                if (codAmount > 0)
                {
                    q.MailerCODDetail.Add(new MailerCODDetailModel { DeclareValue = codAmount, Quantity = 1, Contents = q.MailerDescription });
                }
                try
                {
                    result.Add(Row(AddParcel(q, "IMP")));
                }
                catch (ApiError e)
                {
                    result.Add(new MailerCurrentModel
                    {
                        MailerID = q.MailerID, LText1 = $"Dòng {row.RowNumber()}: {q.MailerID}", LText2 = q.ReceiverName,
                        LText3 = q.DetailAddress, RText2 = e.Message, RText1Color = GlobalParameter.DOCUMENT_P_BG_HEX
                    });
                }
            }
            return result;
        }
        #endregion
    }
}
