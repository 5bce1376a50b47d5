// Stands in for the company's REST server (GlobalParameter.HOST): every URL of GlobalParameter that
// the client calls, at the path it builds, answered in the DataResponse envelope.
using System.Globalization;
using System.Text;
using API.Models;
using MiveRel.Portable.Commons;
using MiveRel.Portable.Models;
using Newtonsoft.Json;
using G = MiveRel.Portable.Commons.GlobalParameter;

namespace MiveRel.Server
{
    /// <summary>
    /// One request as the handlers read it: query values, the JSON body, an uploaded file.
    /// </summary>
    public sealed class Req
    {
        private HttpRequest _request;
        private byte[] _body;

        public string FileName { get; private set; }
        public byte[] FileData { get; private set; }

        public static async Task<Req> ReadAsync(HttpRequest request)
        {
            var req = new Req { _request = request };
            if (request.HasFormContentType)
            {
                var file = (await request.ReadFormAsync()).Files.FirstOrDefault();
                if (file != null)
                {
                    using var stream = new MemoryStream();
                    await file.CopyToAsync(stream);
                    req.FileName = file.FileName;
                    req.FileData = stream.ToArray();
                }
            }
            else if (HttpMethods.IsPost(request.Method))
            {
                using var stream = new MemoryStream();
                await request.Body.CopyToAsync(stream);
                req._body = stream.ToArray();
            }
            return req;
        }

        public string Q(string name) => _request.Query[name].ToString().Trim();

        public int Int(string name, int byDefault) => int.TryParse(Q(name), out var value) ? value : byDefault;

        /// <summary>
        /// The client writes dates with the phone's culture; the stand-in runs beside it.
        /// </summary>
        public DateTime? Date(string name)
        {
            var text = Q(name);
            if (text.Length == 0)
            {
                return null;
            }
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                return date;
            }
            throw new ApiError($"Ngày '{text}' không hợp lệ");
        }

        public (DateTime? From, DateTime? To) Range()
        {
            var from = Date("fromdate");
            var to = Date("todate");
            return from > to ? (to, from) : (from, to);
        }

        public List<T> Page<T>(IEnumerable<T> items)
        {
            var size = Int("pagesize", 30);
            size = size > 0 ? size : 30;
            return items.Skip(Math.Max(0, Int("pageindex", 0)) * size).Take(size).ToList();
        }

        /// <summary>
        /// The address of a path on this server, as the phone reaches it.
        /// </summary>
        public string Link(string path) => $"{_request.Scheme}://{_request.Host}/{path}";

        public T Body<T>()
        {
            try
            {
                var value = JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(_body ?? new byte[0]));
                return value != null ? value : throw new ApiError(G.CAN_NOT_PARSE_DATA_ERROR_STRING);
            }
            catch (JsonException)
            {
                throw new ApiError(G.CAN_NOT_PARSE_DATA_ERROR_STRING);
            }
        }
    }

    public sealed class Reply
    {
        public Reply(object data, string message)
        {
            Data = data;
            Message = message;
        }

        public object Data { get; }
        public string Message { get; }
    }

    public static class Routes
    {
        private static Reply Done(string text) => new Reply(text, text);

        /// <summary>
        /// A success the app reads no text from: the pages that show any Data as what went wrong.
        /// </summary>
        private static Reply Quiet(string text) => new Reply(string.Empty, text);

        private static string PathOf(string url) => "/" + url.Split('?')[0];

        private static async Task Run(HttpContext context, Store store, Func<Req, object> handler)
        {
            var req = await Req.ReadAsync(context.Request);
            var envelope = new DataResponse<object> { Message = string.Empty };
            try
            {
                lock (store)
                {
                    var result = handler(req);
                    var reply = result as Reply;
                    envelope.Data = reply != null ? reply.Data : result;
                    envelope.Message = reply?.Message ?? G.SUCCESS_MESSAGE_STRING;
                }
            }
            catch (ApiError e)
            {
                envelope.IsError = true;
                envelope.Message = e.Message;
                envelope.ErrorCode = e.Code ?? "ERROR";
            }
            catch (Exception e)
            {
                envelope.IsError = true;
                envelope.Message = e.Message;
                envelope.ErrorCode = "SERVER_ERROR";
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(JsonConvert.SerializeObject(envelope));
        }

        public static void Map(WebApplication app, Store s)
        {
            void Get(string url, Func<Req, object> handler) => app.MapGet(PathOf(url), context => Run(context, s, handler));
            void Post(string url, Func<Req, object> handler) => app.MapPost(PathOf(url), context => Run(context, s, handler));
            string Upload(Req r, string kind, params string[] extensions)
            {
                var ext = Path.GetExtension(r.FileName ?? string.Empty).TrimStart('.').ToLowerInvariant();
                Store.FailIf(r.FileData == null || r.FileData.Length == 0, "Không nhận được file");
                Store.FailIf(!extensions.Contains(ext), $"Loại file '{ext}' không được nhận");
                var name = $"{kind}-{Guid.NewGuid():N}.{ext}";
                s.Files[name] = r.FileData;
                return name;
            }

            // An uploaded file, at the address the server hands out for it (a notification's picture).
            app.MapGet("/files/{name}", (string name) =>
            {
                lock (s)
                {
                    return s.Files.TryGetValue(name, out var data) ? Results.File(data, "application/octet-stream") : Results.NotFound();
                }
            });

            #region Sign-in and device
            Post(G.LOGIN_URL, r =>
            {
                var login = r.Body<LoginModel>();
                var office = s.PostOffices.FirstOrDefault(o => string.Equals(o.PostOfficeID, login.PostOfficeID?.Trim(), StringComparison.OrdinalIgnoreCase));
                var user = s.Users.FirstOrDefault(u => string.Equals(u.UserId, login.Username?.Trim(), StringComparison.OrdinalIgnoreCase));
                Store.FailIf(office == null, $"Bưu cục '{login.PostOfficeID}' không tồn tại");
                Store.FailIf(user == null || user.Password != login.Password, G.LOGIN_ERROR_STRING);
                Store.FailIf(user.PostOfficeID != office.PostOfficeID, $"Tài khoản {user.UserId} không thuộc bưu cục {office.PostOfficeID}");
                s.Current = user;
                return new Reply(new LoginDataContract
                {
                    Token = Guid.NewGuid().ToString("N"),
                    UserId = user.UserId,
                    Username = user.UserId,
                    Fullname = user.Fullname,
                    IsAdmin = user.IsAdmin,
                    Message = G.SUCCESS_MESSAGE_STRING,
                    ConnectionName = login.ConnectionName,
                    DashBoardLink = user.DashBoardLink,
                    Avatar = user.Avatar,
                    IsHavePushDeviceID = login.IMEI != null && s.PushDevices.ContainsKey(login.IMEI),
                    CURRENT_POST_OFFICE_ID = office.PostOfficeID,
                    CURRENT_POST_OFFICE_NAME = office.PostOfficeName,
                    CURRENT_POST_OFFICE_TYPE = office.PostOfficeID == s.HubPostOfficeID ? 1 : 0,
                    CURRENT_EMPLOYEE_ID = user.EmployeeID,
                    CURRENT_EMPLOYEE_NAME = s.EmployeeName(user.EmployeeID),
                    UserRightList = user.Rights.Select(k => new UserRight { FunctionKey = k }).ToList()
                }, G.SUCCESS_MESSAGE_STRING);
            });
            Get(G.GET_REGISTER_ID_URL, r =>
            {
                Store.FailIf(r.Q("imei").Length == 0, "Không có mã thiết bị");
                s.PushDevices[r.Q("imei")] = r.Q("pushdeviceid");
                return Done("Đã đăng ký nhận thông báo cho thiết bị");
            });
            Get(G.GET_CHECK_REGISTER_DEVICE_URL, r => s.RegisteredDevices.Contains(r.Q("deviceid")));
            #endregion

            #region Pick lists
            Get(G.GET_SERVICE_TYPES_URL, r => s.ServiceTypes);
            Get(G.GET_MAILER_TYPES_URL, r => s.MailerTypes);
            Get(G.GET_PRODUCT_TYPES_URL, r => s.ProductTypes);
            Get(G.GET_SERVICES_URL, r => s.Services);
            Get(G.GET_PR_TYPES_SGAP_URL, r => s.PRTypes);
            Get(G.GET_PROVIDER_TRACKING_URL, r => s.Providers);
            Get(G.GET_COD_TYPES_URL, r => s.CODTypes);
            Get(G.GET_CASH_PAYMENT_URL, r => s.CashPayments);
            Get(G.GET_STATUS_TYPES_URL, r => s.DeliveryStatuses);
            Get(G.GET_REASON_TYPES_URL, r => s.Reasons);
            Get(G.GET_COUNTRY_URL, r => s.Countries);
            Get(G.GET_POST_OFFICE_URL, r => s.PostOffices);
            Get(G.GET_PROVINCE_URL, r => s.Provinces.Where(p => r.Q("countryid").Length == 0 || p.CountryID == r.Q("countryid")).ToList());
            Get(G.GET_DISTRICT_URL, r => s.Districts.Where(d => d.ProvinceID == r.Q("provinceid")).ToList());
            Get(G.GET_WARD_URL, r => s.Wards.Where(w => w.DistrictID == r.Q("districtid")).ToList());
            Get(G.GET_POST_OFFICE_BY_PROVINCE_URL, r => s.PostOffices.Where(o => o.ProvinceID == r.Q("provinceid")).ToList());
            Get(G.GET_EMPLOYEE_URL, r => s.Employees.Where(e => e.PostOfficeID == r.Q("postofficeid")).ToList());
            Get(G.GET_CUSTOMER_URL, r => s.Customers.Where(c => r.Q("postofficeid").Length == 0 || c.PostOfficeID == r.Q("postofficeid"))
                .Select(c => new CustomerDataContract { CustomerID = c.CustomerID, CustomerName = c.CustomerName, ProvinceID = c.ProvinceID }).ToList());
            Get(G.GET_FILTER_CONFIG_URL, r => s.FilterConfigs.FirstOrDefault(f => string.Equals(f.FunctionID, r.Q("functionid"), StringComparison.OrdinalIgnoreCase)
                && string.Equals(f.FilterName, r.Q("filtername"), StringComparison.OrdinalIgnoreCase))
                ?? throw new ApiError($"Không tìm thấy cấu hình lọc {r.Q("functionid")}/{r.Q("filtername")}"));
            Post(G.GET_ADDRESS_BY_GPS_URL, r =>
            {
                var gps = r.Body<GPSModel>();
                if (!double.TryParse(gps.Lat, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    || !double.TryParse(gps.Lng, NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
                {
                    throw new ApiError(G.FAILED_GET_LOCATION_STRING);
                }
                var ward = s.Wards.Where(w => s.WardLocations.ContainsKey(w.WardID))
                    .OrderBy(w => Math.Pow(s.WardLocations[w.WardID][0] - lat, 2) + Math.Pow(s.WardLocations[w.WardID][1] - lng, 2)).First();
                var district = s.Districts.First(d => d.DistrictID == ward.DistrictID);
                var province = s.Provinces.First(p => p.ProvinceID == district.ProvinceID);
                return new Address
                {
                    CountryID = province.CountryID, ProvinceID = province.ProvinceID, DistrictID = district.DistrictID, WardID = ward.WardID,
                    DetailAddress = $"{ward.WardName}, {district.DistrictName}, {province.ProvinceName}",
                    ProvinceList = s.Provinces.Where(p => p.CountryID == province.CountryID).ToList(),
                    DistrictList = s.Districts.Where(d => d.ProvinceID == province.ProvinceID).ToList(),
                    WardList = s.Wards.Where(w => w.DistrictID == district.DistrictID).ToList()
                };
            });
            #endregion

            #region Entering and editing parcels
            Get(G.GET_GENERATE_MAILER_NO_URL, r => s.NextId(s.DocPrefixes.GetValueOrDefault(r.Q("functionid"), "MV")));
            Post(G.POST_CACULATE_PRICE_TO_URL, r => s.PriceQuickInput(r.Body<QuickInputModel>()));
            Post(G.POST_MAILER_CACULATE_PRICE_TO_URL, r => s.PriceMailer(r.Body<MailerModel>()));
            Post(G.POST_ADD_QUICK_INPUT_URL, r => new Reply(s.AddParcel(r.Body<QuickInputModel>(), "QI").ID, "Đã lưu bưu phẩm"));
            List<MailerCurrentModel> Entered(Req r, params string[] statuses)
            {
                var (from, to) = r.Range();
                return r.Page(s.Parcels.Where(p => statuses.Contains(p.Status) && p.Mailer.PostOfficeAcceptID == s.Me.PostOfficeID && Store.InDays(p.Mailer.AcceptDate, from, to)
                    && (r.Q("customerid").Length == 0 || p.Mailer.SenderID == r.Q("customerid")) && s.Matches(p, r.Q("txtsearch")))
                    .OrderByDescending(p => p.Mailer.AcceptDate).Select(s.Row));
            }
            Get(G.GET_ALL_QUICK_INPUT_URL, r => Entered(r, "0"));
            Get(G.GET_ALL_ACCEPT_MAILER_URL, r => Entered(r, "0", "1"));
            Get(G.GET_MAILER_FOR_EDIT_URL, r => s.MailerModel(s.Find(r.Q("mailerid"))));
            Post(G.POST_UPDATE_MAILER_URL, r => Done(s.UpdateMailer(r.Body<MailerModel>())));
            Post(G.POST_IMPORT_FILE_URL, r => Upload(r, "import", "xlsx"));
            Get(G.GET_PROCESS_IMPORT_FILE_URL, r => s.Import(r.Q("excelpath")));
            #endregion

            #region Mail bags and mail at the post office
            Get(G.GET_ALL_SEND_MAILER_PREVIEW_URL, r =>
            {
                var (from, to) = r.Range();
                var u = s.Me;
                var province = s.Office(u.PostOfficeID)?.ProvinceID;
                return r.Page(s.ToSend(u).Where(p => Store.InDays(p.LastChange, from, to) && s.Matches(p, r.Q("txtsearch"))
                    && (r.Q("ReceiveProvince").Length == 0 || p.Mailer.ReceiveProvinceID == r.Q("ReceiveProvince")))
                    .OrderByDescending(p => p.LastChange).Select(p => new SendMTModel
                    {
                        MailerID = p.ID, AcceptDate = p.Mailer.AcceptDate, ProvineID = p.Mailer.ReceiveProvinceID,
                        ZoneID = province == p.Mailer.ReceiveProvinceID ? "NT" : "LT", TTKT = s.HubPostOfficeID,
                        MailerDescription = p.Mailer.MailerDescription, Weight = p.Mailer.Weight,
                        LText1 = p.ID, LText2 = $"{p.Mailer.ReceiverName} - {p.Mailer.ReceiverPhone}", LText3 = s.Address(p.Mailer),
                        RText1 = s.ProvinceName(p.Mailer.ReceiveProvinceID), RText2 = s.StatusName(p.Status)
                    }));
            });
            Post(G.POST_SEND_MAILER_TO_TTKT_URL, r =>
            {
                var u = s.Me;
                Store.FailIf(u.PostOfficeID == s.HubPostOfficeID, "Bưu cục đang là trung tâm khai thác");
                var bag = s.NextId("CT");
                return Quiet(s.MoveAll(r.Body<List<SendMTModel>>().Select(m => m.MailerID), s.ToSend(u), p =>
                {
                    p.ToPostOfficeID = s.HubPostOfficeID;
                    p.BagID = bag;
                    s.Move(p, "3", null, $"Chuyến thư {bag} đến {s.OfficeName(s.HubPostOfficeID)}");
                }, $"Đã gửi {{0}} bưu phẩm đến trung tâm khai thác (chuyến thư {bag})"));
            });
            Post(G.POST_SEND_MAILER_TO_PROVINCE_URL, r =>
            {
                var u = s.Me;
                var to = s.Office(r.Q("topoid")) ?? throw new ApiError(G.POST_OFFICE_INPUT_ERROR_STRING);
                Store.FailIf(to.PostOfficeID == u.PostOfficeID, "Không thể gửi đến chính bưu cục đang đứng");
                var bag = s.NextId("CT");
                return Quiet(s.MoveAll(r.Body<List<SendMTModel>>().Select(m => m.MailerID), s.ToSend(u), p =>
                {
                    p.ToPostOfficeID = to.PostOfficeID;
                    p.BagID = bag;
                    s.Move(p, "4", null, $"Chuyến thư {bag} đến {to.PostOfficeName}");
                }, $"Đã gửi {{0}} bưu phẩm đến {to.PostOfficeName} (chuyến thư {bag})"));
            });
            Get(G.GET_ALL_RECEIVE_MAILER_PREVIEW_URL, r =>
            {
                var (from, to) = r.Range();
                var incoming = s.ToReceive(s.Me).ToList();
                return r.Page(incoming.Where(p => Store.InDays(p.LastChange, from, to) && s.Matches(p, r.Q("txtsearch"))
                    && (r.Q("frompo").Length == 0 || p.Mailer.CurrentPostOfficeID == r.Q("frompo")))
                    .OrderByDescending(p => p.LastChange).Select(p => new ReceiveMTModel
                    {
                        MailerID = p.ID, AcceptDate = p.Mailer.AcceptDate, ProvineID = p.Mailer.ReceiveProvinceID,
                        MailerDescription = p.Mailer.MailerDescription, Weight = p.Mailer.Weight, Quantity = Math.Max(1, p.Mailer.Quantity),
                        MailerTableID = p.BagID, MTParent = p.Mailer.CurrentPostOfficeID, NumOfMailerReceive = incoming.Count(x => x.BagID == p.BagID),
                        LText1 = p.ID, LText2 = $"Từ: {s.OfficeName(p.Mailer.CurrentPostOfficeID)}", LText3 = s.Address(p.Mailer),
                        RText1 = p.BagID, RText2 = s.StatusName(p.Status)
                    }));
            });
            Post(G.POST_RECEIVE_MAILER_ONLY_URL, r =>
            {
                var u = s.Me;
                return Quiet(s.MoveAll(r.Body<List<ReceiveMTModel>>().Select(m => m.MailerID), s.ToReceive(u), p =>
                {
                    p.ToPostOfficeID = null;
                    s.Move(p, "2", u.PostOfficeID);
                }, "Đã nhận {0} bưu phẩm"));
            });
            Post(G.POST_RECEIVE_MAILER_DELIVERY_URL, r =>
            {
                var u = s.Me;
                var employee = s.EmployeeOf(r.Q("EmployeeDeliveryID"), u.PostOfficeID);
                return Quiet(s.MoveAll(r.Body<List<ReceiveMTModel>>().Select(m => m.MailerID), s.ToReceive(u), p =>
                {
                    p.ToPostOfficeID = null;
                    s.Move(p, "2", u.PostOfficeID);
                    s.HandTo(p, employee.EmployeeID, null);
                }, $"Đã nhận {{0}} bưu phẩm và giao {employee.EmployeeName}"));
            });
            Get(G.GET_ALL_CURRENT_MAILER_PREVIEW_URL, r =>
            {
                var (from, to) = r.Range();
                return r.Page(s.AtOffice(s.Me).Where(p => Store.InDays(p.LastChange, from, to) && s.Matches(p, r.Q("txtsearch"))
                    && (r.Q("statusid").Length == 0 || p.Status == r.Q("statusid"))).OrderByDescending(p => p.LastChange).Select(s.Row));
            });
            Post(G.POST_DELIVERY_MAILER_URL, r =>
            {
                var u = s.Me;
                var employee = s.EmployeeOf(r.Q("EmployeeDeliveryID"), u.PostOfficeID);
                var here = s.Parcels.Where(p => p.Mailer.CurrentPostOfficeID == u.PostOfficeID && (p.Status == "0" || p.Status == "1" || p.Status == "2"));
                return Done(s.MoveAll(r.Body<List<MailerCurrentModel>>().Select(m => m.MailerID), here,
                    p => s.HandTo(p, employee.EmployeeID, null), $"Đã giao {{0}} bưu phẩm cho {employee.EmployeeName}"));
            });
            #endregion

            #region Delivery and COD
            // Still to deliver or to return: a delivered (6) or returned (7) parcel leaves the list.
            Get(G.GET_REMAINING_DELIVERY_URL, r =>
            {
                var (from, to) = r.Range();
                return r.Page(s.DeliveryBook(s.Me).Where(p => Store.InDays(p.DocumentDate, from, to) && s.Matches(p, r.Q("txtsearch"))
                    && (r.Q("deliverystatus").Length == 0 ? p.Status != "6" && p.Status != "7" : p.Status == r.Q("deliverystatus")))
                    .OrderByDescending(p => p.DocumentDate).Select(p => (RemainingDeliveryDataContract)s.Delivery(p, new RemainingDeliveryDataContract())));
            });
            Get(G.GET_ACCEPTED_MAILER_URL, r =>
            {
                var p = s.InBook(r.Q("mailerid"));
                Store.FailIf(p.Status != "5" && p.Status != "8", $"Bưu phẩm {p.ID} đã kết thúc phát");
                Store.FailIf(p.IsAccepted, $"Bưu phẩm {p.ID} đã được xác nhận");
                p.IsAccepted = true;
                p.History.Add(s.HistoryLine(p.Status, p.Mailer.CurrentPostOfficeID, DateTime.Now, $"{s.EmployeeName(p.DeliveryEmployeeID)} nhận hàng đi phát"));
                return Done($"Đã nhận bưu phẩm {p.ID}");
            });
            Get(G.GET_REJECT_MAILER_URL, r =>
            {
                var p = s.InBook(r.Q("mailerid"));
                Store.FailIf(p.Status != "5" || p.IsAccepted, $"Bưu phẩm {p.ID} đã nhận đi phát, không thể trả lại");
                p.DeliveryEmployeeID = null;
                p.DocumentID = null;
                s.Move(p, "2", null, $"{s.EmployeeName(s.Me.EmployeeID)} trả lại bưu phẩm");
                return Done($"Đã trả lại bưu phẩm {p.ID}");
            });
            Get(G.GET_FORWARD_MAILER_URL, r =>
            {
                var p = s.InBook(r.Q("mailerid"));
                var employee = s.EmployeeOf(r.Q("toemployeeid"), p.Mailer.CurrentPostOfficeID);
                Store.FailIf(p.Status != "5" && p.Status != "8", $"Bưu phẩm {p.ID} đã kết thúc phát");
                Store.FailIf(employee.EmployeeID == s.Me.EmployeeID, "Vui lòng chọn nhân viên khác");
                s.HandTo(p, employee.EmployeeID, s.Me.EmployeeID);
                return Done($"Đã chuyển bưu phẩm {p.ID} cho {employee.EmployeeName}");
            });
            Get(G.GET_DELIVERY_DETAIL_URL, r =>
            {
                var p = s.InBook(r.Q("mailerid"));
                Store.FailIf(r.Q("docid").Length > 0 && r.Q("docid") != p.DocumentID, $"Bảng kê {r.Q("docid")} không chứa bưu phẩm {p.ID}");
                return s.DeliveryModel(p);
            });
            Post(G.POST_UPDATE_DELEVERY_TO_URL, r => Done(s.CompleteDelivery(r.Body<DeliveryModel>(), false)));
            Post(G.POST_UPDATE_DELEVERY_RETURN_URL, r => Done(s.CompleteDelivery(r.Body<DeliveryModel>(), true)));
            Post(G.POST_DELIVERY_CAPTURE_IMAGE_URL, r => Upload(r, "delivery", "jpg", "jpeg", "png"));
            Get(G.GET_ALL_MAILER_COD_PREVIEW_URL, r =>
            {
                var (from, to) = r.Range();
                return r.Page(s.CODToHandIn(s.Me).Where(p => Store.InDays(p.DeliveryDate, from, to) && s.Matches(p, r.Q("txtsearch")))
                    .OrderByDescending(p => p.DeliveryDate).Select(p => new MailerCODDelivery
                    {
                        MailerID = p.ID, DocumentID = p.DocumentID, CODAmount = p.Mailer.CODAmount, TotalReceipt = p.Mailer.TotalReceipt,
                        DeliveryStatus = p.Status, StatusName = s.StatusName(p.Status),
                        LText1 = p.ID, LText2 = p.DeliveryTo, LText3 = p.DeliveryDate?.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture),
                        RText1 = Store.Money(p.Mailer.TotalReceipt)
                    }));
            });
            Get(G.GET_REMAINING_RECEIPT_COUNT_URL, r =>
            {
                var (from, to) = r.Range();
                var parcels = s.CODToHandIn(s.Me).Where(p => Store.InDays(p.DeliveryDate, from, to)).ToList();
                return new MailerCODRemainingCount { EmployeeID = s.Me.EmployeeID, Count = parcels.Count, CODAmount = parcels.Sum(p => p.Mailer.TotalReceipt) };
            });
            Post(G.POST_CONFIRM_COD_TO_URL, r => Done(s.ConfirmCOD(r.Body<CashReceiptCODModel>())));
            Get(G.GET_TRACKING_MAILER_URL, r =>
            {
                var p = s.Find(r.Q("mailerid"));
                var m = p.Mailer;
                var last = p.Attempts.LastOrDefault();
                return new TrackingModel
                {
                    MailerID = p.ID, ProviderID = "MV", SenderName = m.SenderName, PostOfficeAcceptID = m.PostOfficeAcceptID, UserGroupID = m.UserGroupID,
                    Amount = m.Amount, ServiceTypeID = m.ServiceTypeID, ServiceTypeName = s.ServiceTypes.FirstOrDefault(t => t.ServiceTypeID == m.ServiceTypeID)?.ServiceTypeName,
                    ExtraService = string.Join(", ", p.MailerService.Select(x => s.Services.FirstOrDefault(v => v.ServiceID == x.ServiceID)?.ServiceName ?? x.ServiceID)),
                    CODType = m.CODType, Weight = m.Weight, MailerDescription = m.MailerDescription, StatusID = p.Status, CurrentStatusID = p.Status,
                    CurrentStatus = s.StatusName(p.Status), IsReturn = p.Status == "7", CurrentPostOfficeID = m.CurrentPostOfficeID,
                    DeliveryTo = p.DeliveryTo, DeliveryStatus = last == null ? null : s.StatusName(last.Status), DeliveryDate = p.DeliveryDate,
                    PostOfficeDelivery = last == null ? null : s.OfficeName(last.PostOfficeID), HistoryDetail = p.History
                };
            });
            #endregion

            #region Dashboard and reports
            Get(G.GET_DASHBOARD_SUMARY_URL, r => s.Summary(r.Q("type")));
            Get(G.GET_DASHBOARD_DELIVERY_URL, r => s.DeliverySummary(r.Q("type")));
            Get(G.GET_DASHBOARD_QUICK_INPUT_URL, r => s.QuickInputSummary(r.Q("datetype"), r.Q("viewtype")));
            Get(G.GET_ALL_DB_REPORT_MASTER_PREVIEW_URL, r => r.Page(s.Report(r.Q("reportname"), r.Q("time"), r.Q("scope"), r.Q("scope"))
                .Where(x => Store.Has(r.Q("txtsearch"), x.ID, x.Name))));
            Get(G.GET_ALL_DB_REPORT_DETAIL_PREVIEW_URL, r => r.Page(s.Report(r.Q("reportname"), r.Q("time"), r.Q("scope1"), r.Q("scope2"), (r.Q("scope1"), r.Q("scopevalue1")))
                .Where(x => Store.Has(r.Q("txtsearch"), x.ID, x.Name))));
            Get(G.GET_ALL_DB_REPORT_DETAIL_MAILER_PREVIEW_URL, r => r.Page(s.ReportMailers(r.Q("reportname"), r.Q("time"), r.Q("scope1"), r.Q("scopevalue1"), r.Q("scope2"), r.Q("scopevalue2"))
                .Where(x => Store.Has(r.Q("txtsearch"), x.ID, x.LText1))));
            #endregion

            #region Notifications
            bool ForMe(NotificationModel n, User u) => n.CreatedBy != u.UserId
                && (string.IsNullOrEmpty(n.Send2User) ? n.Send2BU == u.PostOfficeID : n.Send2User == u.UserId || n.Send2User == u.EmployeeID);
            bool IsRead(NotificationModel n, User u) => s.Reads.Contains(n.DocumentID + "|" + u.UserId);
            NotificationModel View(NotificationModel n, User u, bool received)
            {
                var view = Store.Copy<NotificationModel>(n);
                view.IsRead = !received || IsRead(n, u);
                view.Avatar = s.Users.FirstOrDefault(x => x.UserId == n.CreatedBy)?.Avatar;
                view.LText1 = n.Subject;
                view.LText2 = n.Message;
                view.LText3 = received ? $"Từ: {s.UserName(n.CreatedBy)}" : $"Đến: {(string.IsNullOrEmpty(n.Send2User) ? s.OfficeName(n.Send2BU) : s.UserName(n.Send2User))}";
                view.RText1 = n.CreatedOn.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
                view.RText2 = $"{n.ListComments.Count} bình luận";
                return view;
            }
            NotificationModel Visible(string documentId, User u) => s.Notifications.FirstOrDefault(n => n.DocumentID == documentId && (ForMe(n, u) || n.CreatedBy == u.UserId))
                ?? throw new ApiError($"Không tìm thấy thông báo {documentId}");
            Get(G.GET_ALL_RECEVIE_NOTIFICATION_URL, r => r.Page(s.Notifications.Where(n => ForMe(n, s.Me)).OrderByDescending(n => n.ID).Select(n => View(n, s.Me, true))));
            Get(G.GET_ALL_SEND_NOTIFICATION_URL, r => r.Page(s.Notifications.Where(n => n.CreatedBy == s.Me.UserId).OrderByDescending(n => n.ID).Select(n => View(n, s.Me, false))));
            Get(G.GET_NEW_COUNT_NOTIFICATION_URL, r => s.Notifications.Count(n => ForMe(n, s.Me) && !IsRead(n, s.Me) && n.ID > r.Int("maxid", 0)));
            Get(G.GET_MENU_COUNT_NOTIFICATION_URL, r => s.Notifications.Count(n => ForMe(n, s.Me) && !IsRead(n, s.Me)));
            Get(G.GET_NOTIFICATION_DETAIL_URL, r =>
            {
                var n = Visible(r.Q("documentid"), s.Me);
                var received = string.Equals(r.Q("isReceiveView"), "true", StringComparison.OrdinalIgnoreCase);
                if (received && ForMe(n, s.Me))
                {
                    s.Reads.Add(n.DocumentID + "|" + s.Me.UserId);
                }
                var view = View(n, s.Me, received);
                view.Picture = string.IsNullOrEmpty(n.Picture) ? null : r.Link("files/" + n.Picture);
                return view;
            });
            Post(G.POST_COMMENT_NOTIFICATION_TO_URL, r =>
            {
                var comment = r.Body<NotiCommentModel>();
                var n = Visible(comment.DocumentID, s.Me);
                Store.FailIf(string.IsNullOrWhiteSpace(comment.Comment), G.CONTENT_NOTIFICATION_INPUT_ERROR_STRING);
                var when = comment.CommentTime == default(DateTime) ? DateTime.Now : comment.CommentTime;
                n.ListComments.Add(new NotiCommentModel
                {
                    DocumentID = n.DocumentID, UserID = s.Me.UserId, Comment = comment.Comment.Trim(), Avatar = s.Me.Avatar, CommentTime = when,
                    LText1 = s.Me.Fullname, LText2 = comment.Comment.Trim(), RText1 = when.ToString("dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture)
                });
                s.Reads.RemoveWhere(x => x.StartsWith(n.DocumentID + "|", StringComparison.Ordinal) && x != n.DocumentID + "|" + s.Me.UserId);
                return Done("Đã gửi bình luận");
            });
            Post(G.POST_NOTIFICATION_IMAGE_URL, r => Upload(r, "notification", "jpg", "jpeg", "png"));
            Post(G.POST_CREATE_NOTIFICATION_URL, r =>
            {
                var n = r.Body<NotificationModel>();
                Store.FailIf(string.IsNullOrWhiteSpace(n.Subject), G.TOPIC_NOTIFICATION_INPUT_ERROR_STRING);
                Store.FailIf(string.IsNullOrWhiteSpace(n.Message), G.CONTENT_NOTIFICATION_INPUT_ERROR_STRING);
                Store.FailIf(s.Office(n.Send2BU) == null, G.POST_OFFICE_INPUT_ERROR_STRING);
                Store.FailIf(!string.IsNullOrEmpty(n.Send2User) && !s.Employees.Any(e => e.EmployeeID == n.Send2User) && !s.Users.Any(u => u.UserId == n.Send2User), G.EMPLOYEE_INPUT_ERROR_STRING);
                n.ID = s.Notifications.Select(x => x.ID).DefaultIfEmpty().Max() + 1;
                n.DocumentID = "TB" + n.ID.ToString("D6", CultureInfo.InvariantCulture);
                n.CreatedOn = DateTime.Now;
                n.CreatedBy = s.Me.UserId;
                n.ListComments = new List<NotiCommentModel>();
                s.Notifications.Add(n);
                return new Reply(n.DocumentID, "Đã gửi thông báo");
            });
            #endregion

            #region Advance payments
            AdvanceRequest[] Pending(User approver) => approver.Rights.Contains("DUTU")
                ? s.AdvanceRequests.Where(a => a.Status == "W" && a.UserID != approver.UserId && s.Users.Any(u => u.UserId == a.UserID && u.PostOfficeID == approver.PostOfficeID)).ToArray()
                : throw new ApiError("Bạn không có quyền duyệt tạm ứng");
            ApproveSGAdvancePaymentModel RequestRow(AdvanceRequest a) => new ApproveSGAdvancePaymentModel
            {
                DocumentID = a.DocumentID, LText1 = $"{a.DocumentID} - {s.UserName(a.UserID)}", LText2 = s.PRTypes.FirstOrDefault(t => t.ID == a.PRTypeID)?.Name,
                LText3 = a.Description, RText1 = Store.Money(a.TotalAmt), RText2 = a.DocumentDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                RText3 = a.Status == "A" ? "Đã duyệt" : a.Status == "R" ? "Từ chối" : "Chờ duyệt", IsEditAble = a.Status == "W"
            };
            Advance OwnAdvance(string documentId) => s.Advances.FirstOrDefault(a => a.DocumentID == documentId && (a.UserID == s.Me.UserId || s.Me.IsAdmin))
                ?? throw new ApiError($"Không tìm thấy phiếu tạm ứng {documentId}");
            Get(G.GET_ALL_ADVANCE_PAYMENT_PREVIEW_URL, r => r.Page(s.Advances.Where(a => a.UserID == s.Me.UserId && Store.Has(r.Q("txtsearch"), a.DocumentID, a.Description))
                .OrderByDescending(a => a.DocumentDate).Select(a => new AdvancePaymentModel
                {
                    DocumentID = a.DocumentID, DocumentDate = a.DocumentDate, TotalAmt = a.TotalAmt, IsReturnDocument = a.IsReturnDocument,
                    LText1 = a.DocumentID, LText2 = a.Description, LText3 = a.DocumentDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                    RText1 = Store.Money(a.TotalAmt), RText2 = a.IsReturnDocument ? "Đã hoàn ứng" : "Chưa hoàn ứng"
                })));
            Get(G.GET_ADVANCE_PAYMENT_DETAIL_URL, r =>
            {
                var a = OwnAdvance(r.Q("documentid"));
                var lines = s.Parcels.Where(p => p.Mailer.UserGroupID == a.UserID && p.Mailer.CashPaymentAmt > 0 && p.Mailer.AcceptDate >= a.DocumentDate)
                    .OrderBy(p => p.Mailer.AcceptDate).ToList();
                var spent = lines.Sum(p => p.Mailer.CashPaymentAmt);
                return new AdvancePaymentModelDetail
                {
                    DocumentID = a.DocumentID, DocumentDate = a.DocumentDate, TotalAmt = a.TotalAmt, IsReturnDocument = a.IsReturnDocument,
                    CashPaymentAmt = spent, RemainingAmt = a.TotalAmt - spent,
                    listDetail = lines.Select(p => new ListBaseModel
                    {
                        LText1 = p.ID, LText2 = s.CashPayments.FirstOrDefault(c => c.ID == p.Mailer.CashPaymentID)?.Name,
                        LText3 = p.Mailer.AcceptDate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), RText1 = Store.Money(p.Mailer.CashPaymentAmt)
                    }).ToList()
                };
            });
            Get(G.GET_ALL_SG_ADVANCE_PAYMENT_PREVIEW_URL, r => r.Page(Pending(s.Me).Where(a => Store.Has(r.Q("txtsearch"), a.DocumentID, a.Description, s.UserName(a.UserID)))
                .OrderByDescending(a => a.DocumentDate).Select(RequestRow)));
            Get(G.GET_ALL_SG_ADVANCE_PAYMENT_EMP_URL, r => r.Page(s.AdvanceRequests.Where(a => a.UserID == s.Me.UserId && Store.Has(r.Q("txtsearch"), a.DocumentID, a.Description))
                .OrderByDescending(a => a.DocumentDate).Select(RequestRow)));
            Post(G.POST_ADD_SG_AP_URL, r =>
            {
                var request = r.Body<AdvanceRequest>();
                Store.FailIf(s.PRTypes.All(t => t.ID != request.PRTypeID), ExtendedType.PRTYPE_TYPE);
                Store.FailIf(request.TotalAmt <= 0, G.CASH_PAYMENT_AMOUNT_ERROR_STRING);
                request.DocumentID = s.NextId("DN");
                request.DocumentDate = DateTime.Now;
                request.UserID = s.Me.UserId;
                request.Status = "W";
                s.AdvanceRequests.Add(request);
                return new Reply(request.DocumentID, $"Đã gửi đề nghị tạm ứng {request.DocumentID}");
            });
            Get(G.POST_APPROVESGAP_URL, r =>
            {
                var status = r.Q("approvestatus").ToUpperInvariant();
                Store.FailIf(status != "YES" && status != "NO", $"Trạng thái duyệt '{r.Q("approvestatus")}' không hợp lệ");
                var pending = Pending(s.Me);
                var requests = r.Q("docid").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(id => pending.FirstOrDefault(a => a.DocumentID == id) ?? throw new ApiError($"Đề nghị {id} không ở trạng thái chờ duyệt")).ToList();
                Store.FailIf(requests.Count == 0, "Vui lòng chọn đề nghị tạm ứng");
                foreach (var a in requests)
                {
                    a.Status = status == "YES" ? "A" : "R";
                    a.ApprovedBy = s.Me.UserId;
                    if (status == "YES")
                    {
                        s.Advances.Add(new Advance { DocumentID = s.NextId("TU"), DocumentDate = DateTime.Now, UserID = a.UserID, TotalAmt = a.TotalAmt, Description = a.Description });
                    }
                }
                return Quiet(status == "YES" ? $"Đã duyệt {requests.Count} đề nghị tạm ứng" : $"Đã từ chối {requests.Count} đề nghị tạm ứng");
            });
            #endregion

            #region The user
            Get(G.GET_USER_PROFIELD_URL, r =>
            {
                var u = s.Me;
                return new UserProfieldModel
                {
                    UserGroupID = u.UserGroupID, UserGroupName = u.UserGroupName, PostOfficeID = u.PostOfficeID, PostOfficeName = s.OfficeName(u.PostOfficeID),
                    Address = u.Address, Phone = u.Phone, Avatar = u.Avatar, GenderName = u.GenderName, EmployeeID = u.EmployeeID,
                    EmployeeName = s.EmployeeName(u.EmployeeID) ?? u.Fullname, FAdm = u.IsAdmin, FValid = true, IsKTCODUser = u.IsKTCODUser
                };
            });
            Post(G.GET_USER_CHANGE_PASS_URL, r =>
            {
                var u = s.Me;
                var p = r.Body<Dictionary<string, string>>();
                string Pass(string name) => p.GetValueOrDefault(name) ?? string.Empty;
                Store.FailIf(Pass("oldpass") != u.Password, "Mật khẩu cũ không đúng", "WRONG_PASS");
                Store.FailIf(Pass("newpass").Length == 0, "Vui lòng nhập mật khẩu mới");
                Store.FailIf(Pass("newpass") != Pass("newpassconfirm"), "Mật khẩu xác nhận không khớp");
                u.Password = Pass("newpass");
                return Done("Đổi mật khẩu thành công");
            });
            #endregion

            #region Tracking by device
            Get(G.GET_ALL_TRACKING_BY_DEVICE_PREVIEW_URL, r => r.Page(s.Trackings.Where(t => t.DeviceID == r.Q("deviceid") && Store.Has(r.Q("txtsearch"), t.MailerID, t.Title))));
            Post(G.POST_ADD_TRACKING_MAILER_URL, r =>
            {
                var t = r.Body<TrackingM>();
                t.MailerID = t.MailerID?.Trim().ToUpperInvariant();
                Store.FailIf(string.IsNullOrEmpty(t.DeviceID) || string.IsNullOrEmpty(t.MailerID), G.MAILER_NO_NULL_MESSAGE_STRING);
                Store.FailIf(s.Providers.All(p => p.ID != t.ProviderID), ExtendedType.PROVIDER_TYPE);
                Store.FailIf(s.Trackings.Any(x => x.DeviceID == t.DeviceID && x.MailerID == t.MailerID), $"Bưu phẩm {t.MailerID} đã có trong danh sách theo dõi");
                s.Trackings.Insert(0, t);
                return new Reply("done", $"Đã thêm {t.MailerID} vào danh sách theo dõi");
            });
            Post(G.POST_DEL_TRACKING_MAILER_URL, r =>
            {
                var t = r.Body<TrackingM>();
                Store.FailIf(s.Trackings.RemoveAll(x => x.DeviceID == t.DeviceID && string.Equals(x.MailerID, t.MailerID, StringComparison.OrdinalIgnoreCase)) == 0, $"Bưu phẩm {t.MailerID} không có trong danh sách theo dõi");
                return new Reply("done", $"Đã bỏ theo dõi {t.MailerID}");
            });
            #endregion
        }
    }
}
