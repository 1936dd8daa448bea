// Stand-in for the JaltaLio identity server, portal and mobile API (not served here): the in-memory state, seeded
// from seed.json, and the rules the endpoints apply to it (serials and SGTIN-96 EPCs, scan sessions, orders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JaltaLio.API.Models.Inventory;
using JaltaLio.API.Models.Orders;
using JaltaLio.API.Models.Products;
using JaltaLio.API.Models.Tags;
using JaltaLio.Common;
using LocationTypes = JaltaLio.Constant.Enums.LocationTypes;
using JaltaLio.Common.Scan;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JaltaLio.Api.Server
{
    public class ApiError(int status, string message) : Exception(message) { public int Status = status; }

    public class User { public string UserName, Password, Role; public int[] VendorIds = Array.Empty<int>(); }
    public class Prefix { public int Id; public string Value; }
    public class Vendor { public int Id; public string Name, Abbreviation, Status; public bool RoadshowSupport; public List<Prefix> CompanyPrefixes = new(); }
    public class SubLocation { public int Id; public string Name; }
    public class Location
    {
        public int Id, VendorId; public string Name, Type; public List<SubLocation> SubLocations = new();
        public string Status; public DateTime LastModified, ReadyAt;
    }
    public class Product : ProductResponseModel { public int VendorId; public bool ShouldSerializeVendorId() => false; }
    public class TagRec
    {
        public int ProductId, LocationId; public long Serial; public string Status = "InStock"; public bool Verified;
        public DateTime Modified; public TagIdentifierFieldsModel Fields; [JsonIgnore] public Product Product;
    }

    public static class Json
    {
        public static readonly JsonSerializerSettings Plain = new() { DateTimeZoneHandling = DateTimeZoneHandling.Utc };
        // Orders carry "$type" (SaleOrder / TransferOrder / PurchaseOrder) as the client's binder expects (004 JsonSerializerSettingsHelper).
        public static readonly JsonSerializerSettings Orders = Typed(typeof(CustomerOrderResponseModel), typeof(TransferOrderResponseModel), typeof(PurchaseOrderResponseModel));
        public static readonly JsonSerializerSettings OrderRequests = Typed(typeof(CustomerOrderRequestModel), typeof(TransferOrderRequestModel), typeof(PurchaseOrderRequestModel));

        static JsonSerializerSettings Typed(Type sale, Type transfer, Type purchase) => new()
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc, TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new Binder(new() { ["SaleOrder"] = sale, ["TransferOrder"] = transfer, ["PurchaseOrder"] = purchase })
        };

        class Binder(Dictionary<string, Type> map) : ISerializationBinder
        {
            public Type BindToType(string assemblyName, string typeName) =>
                map.TryGetValue(typeName, out var t) ? t : throw new JsonSerializationException($"Unknown order type '{typeName}'");

            public void BindToName(Type type, out string assemblyName, out string typeName)
            {
                assemblyName = null;
                typeName = map.FirstOrDefault(p => p.Value == type).Key ?? type.Name;
            }
        }
    }

    public class Store
    {
        public List<User> Users = new();
        public List<Vendor> Vendors = new();
        public List<Location> Locations = new();
        public List<Product> Products = new(), Assets = new();
        public List<TagRec> Tags = new();
        /// When each app session (session_id header) last loaded a location's inventory tags: the lastModified it is told.
        public Dictionary<string, DateTime> Synced = new();
        public List<OrderDetailResponseModel> Orders = new();
        public List<HandheldReaderInfoResponse> Readers = new();
        readonly HashSet<Guid> _sessions = new();
        double _preparationSeconds;
        string _archiveStatus, _ready, _preparation, _preparationUpdate;

        public string Ready => _ready;

        public static Store Load(string path, IConfiguration cfg)
        {
            var s = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path), Json.Orders);
            (s._preparationSeconds, s._archiveStatus) = (cfg.GetValue("PreparationSeconds", 2.0), cfg["ArchiveStatus"] ?? "Sold");
            (s._ready, s._preparation, s._preparationUpdate) = (cfg["InventoryStatusNames:Ready"] ?? "Ready",
                cfg["InventoryStatusNames:Preparation"] ?? "Preparation", cfg["InventoryStatusNames:PreparationUpdate"] ?? "PreparationUpdate");
            var now = DateTime.UtcNow;
            foreach (var p in s.Products.Concat(s.Assets))
            {
                p.ItemNumber = p.ItemNumber.PadLeft(13 - p.CompanyPrefix.Length, '0');
                p.Key = p.CompanyPrefix + p.ItemNumber;
            }
            foreach (var l in s.Locations) (l.Status, l.LastModified) = (s._ready, now);
            foreach (var t in s.Tags) (t.Product, t.Modified) = (s.Products.Concat(s.Assets).First(p => p.Id == t.ProductId), now);
            foreach (var d in s.Orders) s.Fill(d);
            return s;
        }

        // ---- lookups, each checking that the user may see the vendor
        public Vendor Vendor(User u, int id) => !u.VendorIds.Contains(id) ? throw new ApiError(403, $"No access to vendor {id}")
            : Vendors.FirstOrDefault(v => v.Id == id) ?? throw new ApiError(404, $"Vendor {id} not found");

        public Location Location(User u, int vendorId, string type, int id)
        {
            Vendor(u, vendorId);
            return Locations.FirstOrDefault(l => l.Id == id && l.VendorId == vendorId && (type == null || string.Equals(l.Type, type, StringComparison.OrdinalIgnoreCase)))
                   ?? throw new ApiError(404, $"Location {type}:{id} not found for vendor {vendorId}");
        }

        public Product Product(User u, int vendorId, int id, bool asset)
        {
            Vendor(u, vendorId);
            return (asset ? Assets : Products).FirstOrDefault(p => p.Id == id && p.VendorId == vendorId)
                   ?? throw new ApiError(404, $"{(asset ? "Asset" : "Product")} {id} not found for vendor {vendorId}");
        }

        public IEnumerable<string> LocationKeys(User u) =>
            Locations.Where(l => u.VendorIds.Contains(l.VendorId)).Select(l => $"{l.Type}:{l.Id}".ToLowerInvariant());

        public TagRec FindTag(Product p, long serial) => Tags.FirstOrDefault(t => t.Product == p && t.Serial == serial);

        public static string Epc(Product p, long serial) => Sgtin96.GetHexString(p.CompanyPrefix, long.Parse(p.ItemNumber), serial);

        static Tag Parse(string epc)
        {
            try { return new TagParser().Parse(epc); } catch (Exception) { return new Tag(); }
        }

        // ---- inventory
        public static bool Matches(TagRec t, string mode) => mode?.ToLowerInvariant() switch
        {
            null or "" or "none" or "checkout" => t.Status == "InStock",
            "verified" => t.Status == "InStock" && t.Verified,
            "absent" => t.Status == "InStock" && !t.Verified,
            _ => string.Equals(t.Status, mode, StringComparison.OrdinalIgnoreCase)
        };

        public string StatusOf(Location l)
        {
            if ((l.Status == _preparation || l.Status == _preparationUpdate) && DateTime.UtcNow >= l.ReadyAt) l.Status = _ready;
            return l.Status;
        }

        void Touch(Location l, bool update, DateTime now) =>
            (l.Status, l.LastModified, l.ReadyAt) = (update ? _preparationUpdate : _preparation, now, now.AddSeconds(_preparationSeconds));

        public void ClearVerified(Location l)
        {
            var now = DateTime.UtcNow;
            foreach (var t in Tags.Where(t => t.LocationId == l.Id && t.Verified)) (t.Verified, t.Modified) = (false, now);
            Touch(l, false, now);
        }

        // Add: every known tag read goes in stock, verified, at the location; Archive: tags at the location leave stock.
        public int Upload(UploadScanSessionRequest r, Location l)
        {
            var archive = string.Equals(r.Type, "Archive", StringComparison.OrdinalIgnoreCase);
            if (!archive && !string.Equals(r.Type, "Add", StringComparison.OrdinalIgnoreCase)) throw new ApiError(400, $"Unknown scan session type '{r.Type}'");
            if (!_sessions.Add(r.ScanSessionId)) return 0;
            var (now, changed) = (DateTime.UtcNow, 0);
            foreach (var epc in r.Tags ?? new List<string>())
            {
                var tag = Parse(epc);
                var p = Products.Concat(Assets).FirstOrDefault(x => x.VendorId == l.VendorId && x.Key == tag.Key);
                if (p == null || tag.CompanyPrefix == null) continue;
                var t = FindTag(p, tag.SerialNumber);
                if (archive && t?.LocationId != l.Id) continue;
                if (t == null) Tags.Add(t = new TagRec { ProductId = p.Id, Product = p, Serial = tag.SerialNumber });
                if (archive) t.Status = _archiveStatus;
                else (t.LocationId, t.Status, t.Verified) = (l.Id, "InStock", true);
                t.Modified = now;
                changed++;
            }
            Touch(l, true, now);
            return changed;
        }

        // ---- tags: serials are allocated per product, EPCs are SGTIN-96 from the project's own encoder
        public List<TagRec> Generate(Product p, int quantity)
        {
            if (quantity < 1 || quantity > 1000) throw new ApiError(400, "Quantity must be between 1 and 1000");
            var next = Tags.Where(t => t.Product == p).Select(t => t.Serial).DefaultIfEmpty(0).Max() + 1;
            var tags = Enumerable.Range(0, quantity).Select(i => new TagRec
                { ProductId = p.Id, Product = p, Serial = next + i, Status = "New", Modified = DateTime.UtcNow }).ToList();
            Tags.AddRange(tags);
            return tags;
        }

        public void Save(Product p, long serial, TagIdentifierFieldsModel fields)
        {
            var t = FindTag(p, serial) ?? throw new ApiError(404, $"Tag {p.Key}.{serial} was not generated");
            (t.Fields, t.Modified) = (fields, DateTime.UtcNow);
            if (fields?.SubLocationId is not int sub) return;
            var l = Locations.FirstOrDefault(x => x.VendorId == p.VendorId && x.SubLocations.Any(s => s.Id == sub))
                    ?? throw new ApiError(404, $"Sub-location {sub} not found");
            (t.LocationId, t.Status, l.LastModified) = (l.Id, "InStock", t.Modified);
        }

        // ---- orders
        static Type OrderClass(OrderType t) => t switch
        {
            OrderType.Sale => typeof(CustomerOrderResponseModel),
            OrderType.Transfer => typeof(TransferOrderResponseModel),
            _ => typeof(PurchaseOrderResponseModel)
        };

        public static OrderResponseModel NewOrder(OrderType type)
        {
            var o = (OrderResponseModel)Activator.CreateInstance(OrderClass(type));
            (o.Type, o.Status, o.CreateDate) = (type, OrderStatus.New, DateTime.UtcNow);
            return o;
        }

        public static int Destination(OrderResponseModel o) =>
            o is TransferOrderResponseModel t ? t.DestinationLocationId : o is PurchaseOrderResponseModel p ? p.DestinationLocationId : 0;

        LocationTypes LocationType(int id) => Enum.TryParse<LocationTypes>(Locations.FirstOrDefault(l => l.Id == id)?.Type, true, out var t) ? t : default;

        public OrderDetailResponseModel Order(User u, int id)
        {
            var d = Orders.FirstOrDefault(x => x.Order.Id == id) ?? throw new ApiError(404, $"Order {id} not found");
            Vendor(u, d.Order.VendorId);
            return d;
        }

        public OrderDetailResponseModel Save(User u, OrderDetailRequestModel req, OrderDetailResponseModel existing)
        {
            var o = (OrderResponseModel)JObject.FromObject(req.Order).ToObject(OrderClass(req.Order.Type));
            Vendor(u, o.VendorId);
            if (string.IsNullOrWhiteSpace(o.Name)) throw new ApiError(400, "Order name is required");
            if (!NameFree(o.VendorId, existing?.Order.Id ?? 0, o.Name)) throw new ApiError(400, $"Order name '{o.Name}' is already used");
            var nextItem = Orders.SelectMany(x => x.OrderItems).Select(i => i.Id).DefaultIfEmpty(0).Max() + 1;
            var items = (req.OrderItems ?? new()).Select(ri =>
            {
                var i = JObject.FromObject(ri).ToObject<OrderProductItemResponseModel>();
                var old = existing?.OrderItems.FirstOrDefault(x => x.Id == ri.Id && ri.Id != 0);
                (i.Id, i.Tags) = old != null ? (old.Id, old.Tags) : (nextItem++, new());
                if (!Products.Any(p => p.Id == i.ProductId && p.VendorId == o.VendorId)) throw new ApiError(400, $"Product {i.ProductId} not found");
                return i;
            }).ToList();
            (o.Id, o.CreateDate) = existing == null ? (Orders.Select(x => x.Order.Id).DefaultIfEmpty(0).Max() + 1, DateTime.UtcNow) : (existing.Order.Id, existing.Order.CreateDate);
            var d = new OrderDetailResponseModel { Order = o, OrderItems = items };
            if (existing != null) Orders[Orders.IndexOf(existing)] = d; else Orders.Add(d);
            Fill(d);
            return d;
        }

        public bool NameFree(int vendorId, int id, string name) =>
            !Orders.Any(x => x.Order.VendorId == vendorId && x.Order.Id != id && string.Equals(x.Order.Name, name, StringComparison.OrdinalIgnoreCase));

        // Shipping verifies (and allocates) tags at the origin; receiving verifies the allocated ones (a purchase also allocates).
        public void Verify(OrderDetailResponseModel d, IEnumerable<string> epcs, bool shipping)
        {
            foreach (var tag in epcs.Where(e => !string.IsNullOrEmpty(e)).Select(Parse).Where(t => t.Key != null))
            {
                var item = d.OrderItems.FirstOrDefault(i => i.Key == tag.Key);
                if (item == null) continue;
                var a = item.Tags.FirstOrDefault(x => x.TagSerialNumber == tag.SerialNumber);
                if (a == null && (shipping || d.Order.Type == OrderType.Purchase) && item.Tags.Count * Math.Max(1, item.ItemsPerTag) < item.Quantity)
                    item.Tags.Add(a = new OrderItemTagAllocationResponseModel { TagSerialNumber = tag.SerialNumber });
                if (a == null) continue;
                if (shipping) a.OriginVerified = true; else a.DestinationVerified = true;
            }
            d.Order.ModifiedDate = DateTime.UtcNow;
            Fill(d);
        }

        // A sale takes its tags out of stock when shipped; a transfer or purchase puts them in stock at the destination when completed.
        public void SetStatus(OrderDetailResponseModel d, OrderStatus status)
        {
            var o = d.Order;
            if ((o.Status == OrderStatus.Completed || o.Status == OrderStatus.Cancelled) && status != o.Status)
                throw new ApiError(400, $"Order {o.Name} is {o.Status} and cannot change status");
            (o.Status, o.ModifiedDate) = (status, DateTime.UtcNow);
            var sale = o.Type == OrderType.Sale;
            if (!(status == OrderStatus.Completed || sale && status == OrderStatus.Shipped)) return;
            var target = Locations.FirstOrDefault(l => l.Id == (sale ? o.OriginLocationId : Destination(o)));
            foreach (var i in d.OrderItems)
            foreach (var a in i.Tags)
            {
                var p = Products.First(x => x.Id == i.ProductId);
                var t = FindTag(p, a.TagSerialNumber);
                if (t == null) Tags.Add(t = new TagRec { ProductId = p.Id, Product = p, Serial = a.TagSerialNumber });
                (t.Status, t.Modified) = (sale ? "Sold" : "InStock", o.ModifiedDate.Value);
                if (!sale && target != null) t.LocationId = target.Id;
            }
            if (target != null) target.LastModified = o.ModifiedDate.Value;
        }

        public List<OrderTagIdentifierResponseModel> ItemTags(OrderDetailResponseModel d, int itemId)
        {
            var i = d.OrderItems.FirstOrDefault(x => x.Id == itemId) ?? throw new ApiError(404, $"Order item {itemId} not found");
            var p = Products.First(x => x.Id == i.ProductId);
            return i.Tags.Select((a, n) =>
            {
                var f = FindTag(p, a.TagSerialNumber)?.Fields;
                return new OrderTagIdentifierResponseModel
                {
                    Id = n + 1, SerialNumber = a.TagSerialNumber, OriginVerified = a.OriginVerified, DestinationVerified = a.DestinationVerified, EPC = Epc(p, a.TagSerialNumber), Items = p.ItemsPerTag,
                    SN = f?.SN, LotNumber = f?.LotNumber, Cost = f?.Cost, ExpDate = f?.ExpDate?.ToString("yyyy-MM-dd"), SubLocationId = f?.SubLocationId
                };
            }).ToList();
        }

        void Fill(OrderDetailResponseModel d)
        {
            var o = d.Order;
            foreach (var i in d.OrderItems)
            {
                var p = Products.First(x => x.Id == i.ProductId);
                (i.OrderId, i.Key, i.CompanyPrefix, i.ItemNumber, i.ItemsPerTag, i.Sku, i.Name, i.Title) = (o.Id, p.Key, p.CompanyPrefix, p.ItemNumber, p.ItemsPerTag, p.Sku, p.Name, p.Name);
                (i.FullTitle, i.Color, i.Size, i.Weight, i.Tags) = ($"{p.Name} {p.Color} {p.Size}".Trim(), p.Color, p.Size, p.Weight, i.Tags ?? new());
                (i.OriginVerified, i.DestinationVerified) = (i.Tags.Count(a => a.OriginVerified), i.Tags.Count(a => a.DestinationVerified));
            }
            (o.Quantity, o.OriginVerified, o.DestinationVerified) = (d.OrderItems.Sum(i => i.Quantity), d.OrderItems.Sum(i => i.OriginVerified ?? 0), d.OrderItems.Sum(i => i.DestinationVerified ?? 0));
            if (o.OriginLocationType == default) o.OriginLocationType = LocationType(o.OriginLocationId);
            if (o is TransferOrderResponseModel t && t.DestinationLocationType == default) t.DestinationLocationType = LocationType(t.DestinationLocationId);
            if (o is PurchaseOrderResponseModel po && po.DestinationLocationType == default) po.DestinationLocationType = LocationType(po.DestinationLocationId);
            o.OriginIdentifier = Locations.FirstOrDefault(l => l.Id == o.OriginLocationId)?.Name;
            o.DestinationIdentifier = o is CustomerOrderResponseModel c ? c.CustomerName : Locations.FirstOrDefault(l => l.Id == Destination(o))?.Name;
            (o.CreateDateString, o.CreateTime) = (o.CreateDate.ToString("MM/dd/yyyy"), o.CreateDate.ToString("HH:mm"));
        }
    }
}
