// Stand-in for the JaltaLio identity server, portal and mobile API (not served here): one ASP.NET Core app on loopback
// with three roots, /identity (OIDC discovery, JWKS, token), /portal (api/v1/...) and /mobile (inventory, tags, products,
// assets, road show, api/orders), answering in the shapes the client in 004 sends and reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using JaltaLio.Api.Server;
using JaltaLio.API.Models.Inventory;
using JaltaLio.API.Models.Orders;
using JaltaLio.API.Models.Products;
using JaltaLio.API.Models.Sublocations;
using JaltaLio.API.Models.Tags;
using JaltaLio.API.Models.Users;
using VendorStatuses = JaltaLio.API.Models.Vendors.VendorStatuses;
using JaltaLio.Common.Scan;
using JaltaLio.Constant.Enums;
using JaltaLio.Constant.Enums.Orders;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using API = JaltaLio.Mobile.Application.Core.Constants.API;

// Every handler works on one in-memory Store loaded from a seed file, and most of them do so
// inside lock(store). A per-run RSA key signs the access tokens issued at /connect/token. The same
// key checks the bearer token that the second middleware requires on every path except those under
// /identity and those ending in /thumbnail; it puts the matched user into HttpContext.Items, where
// U reads it. The first middleware turns ApiError and JsonException thrown further down into JSON
// message bodies. Refresh tokens live only in a dictionary, and each one is removed when it is
// used.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var cfg = builder.Configuration;
if ((cfg["urls"] ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Any(u => !new Uri(u).IsLoopback))
    throw new InvalidOperationException("The stand-in server listens on loopback only; set Urls to http://127.0.0.1:<port>");
var app = builder.Build();
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, cfg["SeedFile"] ?? "seed.json"), cfg);
var lifetime = cfg.GetValue("TokenLifetimeSeconds", 300);
var key = new RsaSecurityKey(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
var jwt = new JsonWebTokenHandler();
var validation = new TokenValidationParameters
{
    IssuerSigningKey = key, ValidateIssuer = false, ValidAudience = "jaltalio.api",
    ClockSkew = TimeSpan.FromSeconds(cfg.GetValue("ClockSkewSeconds", 120))
};
var refreshTokens = new Dictionary<string, string>();
var thumbnail = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

// Errors as the client reads them: {"message": "..."}; 401 for a missing or expired bearer token.
app.Use(async (c, next) =>
{
    try { await next(); }
    catch (ApiError e) { await Write(c, e.Status, new { message = e.Message }); }
    catch (JsonException e) { await Write(c, 400, new { message = "Bad request body: " + e.Message }); }
});
app.Use(async (c, next) =>
{
    if (!c.Request.Path.StartsWithSegments("/identity") && !c.Request.Path.Value.EndsWith("/thumbnail"))
    {
        var h = c.Request.Headers.Authorization.ToString();
        var r = h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? await jwt.ValidateTokenAsync(h[7..].Trim(), validation) : null;
        var user = r?.IsValid == true ? store.Users.FirstOrDefault(u => u.UserName == (string)r.Claims["sub"]) : null;
        if (user == null)
        {
            await Write(c, 401, new { message = r == null ? "Authorization: Bearer <token> required" : "Access token is invalid or expired" });
            return;
        }
        c.Items["user"] = user;
    }
    await next();
});

// ---------------- identity
var identity = app.MapGroup("/identity");
string Issuer(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}/identity";
identity.MapGet("/.well-known/openid-configuration", (HttpContext c) => J(new Dictionary<string, object>
{
    ["issuer"] = Issuer(c), ["jwks_uri"] = Issuer(c) + "/.well-known/openid-configuration/jwks", ["token_endpoint"] = Issuer(c) + "/connect/token",
    ["grant_types_supported"] = new[] { "password", "refresh_token" }, ["scopes_supported"] = API.csScope.Split(' '),
    ["token_endpoint_auth_methods_supported"] = new[] { "client_secret_basic", "client_secret_post" }
}));
identity.MapGet("/.well-known/openid-configuration/jwks", () =>
{
    var k = JsonWebKeyConverter.ConvertFromRSASecurityKey(key);
    return J(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = k.Kid, n = k.N, e = k.E } } });
});
identity.MapPost("/connect/token", async (HttpContext c) =>
{
    var f = await c.Request.ReadFormAsync();
    string clientId = f["client_id"], secret = f["client_secret"];
    if (AuthenticationHeaderValue.TryParse(c.Request.Headers.Authorization, out var basic) && basic.Scheme == "Basic")
    {
        var pair = Encoding.UTF8.GetString(Convert.FromBase64String(basic.Parameter ?? "")).Split(':', 2);
        (clientId, secret) = (Uri.UnescapeDataString(pair[0]), pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : null);
    }
    if (clientId != API.csClientId || secret != API.csClientSecret) return OAuthError("invalid_client", "Unknown client or wrong secret", 401);
    var scopes = f["scope"].ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (scopes.Except(API.csScope.Split(' ')).Any()) return OAuthError("invalid_scope", "Scope not allowed for this client");
    User user;
    lock (store)
    {
        if (f["grant_type"] == "password")
            user = store.Users.FirstOrDefault(u => string.Equals(u.UserName, f["username"], StringComparison.OrdinalIgnoreCase) && u.Password == f["password"]);
        else if (f["grant_type"] == "refresh_token")
            user = refreshTokens.Remove(f["refresh_token"].ToString(), out var name) ? store.Users.First(u => u.UserName == name) : null;
        else return OAuthError("unsupported_grant_type", $"Grant type '{f["grant_type"]}' is not supported");
        if (user == null) return OAuthError("invalid_grant", f["grant_type"] == "password" ? "Invalid username or password" : "Invalid or used refresh token");
    }
    var now = DateTime.UtcNow;
    var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
    lock (store) refreshTokens[refresh] = user.UserName;
    var access = jwt.CreateToken(new SecurityTokenDescriptor
    {
        Issuer = Issuer(c), Audience = "jaltalio.api", IssuedAt = now, NotBefore = now, Expires = now.AddSeconds(lifetime),
        SigningCredentials = new SigningCredentials(key, SecurityAlgorithms.RsaSha256),
        Claims = new Dictionary<string, object>
        {
            ["sub"] = user.UserName, ["jti"] = Guid.NewGuid().ToString("N"), ["client_id"] = clientId, ["scope"] = scopes, [API.csClaimRoleKey] = user.Role,
            [API.csClaimVendorIdKey] = user.VendorIds, [API.csClaimLocationKey] = store.LocationKeys(user).ToArray()
        }
    });
    return J(new { access_token = access, expires_in = lifetime, token_type = "Bearer", refresh_token = refresh, scope = string.Join(' ', scopes) });
});

// ---------------- portal (PortalAddress + api/v1)
var portal = app.MapGroup("/portal/" + API.csAPIV1);
portal.MapGet("/vendors", (HttpContext c) =>
{
    var statuses = c.Request.Query["statuses"].Select(s => Enum.TryParse<VendorStatuses>(s, true, out var v) ? v : throw new ApiError(400, $"Unknown vendor status '{s}'")).ToList();
    lock (store)
        return J(store.Vendors.Where(v => U(c).VendorIds.Contains(v.Id) && (statuses.Count == 0 || statuses.Contains(Enum.Parse<VendorStatuses>(v.Status))))
            .Take(QI(c, "take") ?? 1000).Select(v => new VendorResponseModel
            {
                Id = v.Id, Name = v.Name, Abbreviation = v.Abbreviation, RoadshowSupport = v.RoadshowSupport,
                Locations = store.Locations.Where(l => l.VendorId == v.Id).Select(ToModel).ToList(),
                CompanyPrefixes = v.CompanyPrefixes.Select(p => new CompanyPrefixesByVendorResponseModel { Id = p.Id, VendorId = v.Id, Value = p.Value }).ToList()
            }).ToList());
});
portal.MapGet("/locations", (HttpContext c) =>
{
    var ids = c.Request.Query["customerIds"].Select(s => int.TryParse(s, out var i) ? i : throw new ApiError(400, $"Bad customer id '{s}'")).ToList();
    lock (store)
    {
        ids.ForEach(i => store.Vendor(U(c), i));
        return J(store.Locations.Where(l => U(c).VendorIds.Contains(l.VendorId) && (ids.Count == 0 || ids.Contains(l.VendorId)))
            .Take(QI(c, "take") ?? 1000).Select(ToModel).ToList());
    }
});
portal.MapGet("/customer/{vendorId:int}/company-prefixes", (HttpContext c, int vendorId) =>
{
    lock (store)
        return Page(c, store.Vendor(U(c), vendorId).CompanyPrefixes.Select(p => new CompanyPrefixesByVendorResponseModel { Id = p.Id, VendorId = vendorId, Value = p.Value }).ToList(),
            QI(c, "offset") ?? 0, QI(c, "take") ?? 100);
});
portal.MapPost("/customers/handheld-readers", async (HttpContext c) =>
{
    var r = await Body<HandheldReaderInfoResponse>(c);
    lock (store)
    {
        store.Vendor(U(c), r.CustomerId);
        var known = store.Readers.FirstOrDefault(x => x.SerialNumber == r.SerialNumber);
        (r.Id, r.FirstConnected) = known == null ? (store.Readers.Count + 1, DateTime.UtcNow) : (known.Id, known.FirstConnected);
        (r.UserName, r.LastConnected) = (U(c).UserName, DateTime.UtcNow);
        if (known != null) store.Readers.Remove(known);
        store.Readers.Add(r);
        return J(r);
    }
});
portal.MapGet("/media/products/{id:int}/images/default/thumbnail", (int id) =>
    store.Products.Concat(store.Assets).Any(p => p.Id == id) ? Results.File(thumbnail, "image/png") : Results.NotFound());

// ---------------- mobile API (BaseUrl)
var mobile = app.MapGroup("/mobile");
mobile.MapGet("/inventory", (HttpContext c) =>
{
    lock (store)
    {
        var l = Loc(c);
        var items = store.Tags.Where(t => t.LocationId == l.Id && Store.Matches(t, Q(c, "Mode"))).GroupBy(t => t.Product).Select(g =>
        {
            var props = new[] { g.Key.Color, g.Key.Size, g.Key.Weight }.Where(s => !string.IsNullOrEmpty(s)).ToList();
            return new InventoryItemResponseModel
            {
                Quantity = g.Count() * g.Key.ItemsPerTag, Category = g.Key.Category, Name = g.Key.Name, Sku = g.Key.Sku,
                Properties = props, PropertiesString = g.Key.Properties ?? string.Join(", ", props)
            };
        }).ToList();
        return J(new InventoryItemsResponseModel { Items = items });
    }
});
mobile.MapGet("/inventory/clearverified", (HttpContext c) =>
{
    lock (store) store.ClearVerified(Loc(c));
    return Results.Ok();
});
mobile.MapGet("/inventory/getinventorystatus", (HttpContext c) =>
{
    lock (store)
    {
        var l = Loc(c);
        return J(new { status = store.StatusOf(l), lastModified = store.Synced.TryGetValue(c.Request.Headers["session_id"] + "/" + l.Id, out var d) ? d : (DateTime?)null });
    }
});
mobile.MapPost("/inventory/scansession", async (HttpContext c) =>
{
    var r = await Body<UploadScanSessionRequest>(c);
    lock (store) return J(new { scanSessionId = r.ScanSessionId, changedTags = store.Upload(r, store.Location(U(c), r.VendorId, r.LocationType, r.LocationId)) });
});
mobile.MapGet("/tags/getinventorytags", (HttpContext c) =>
{
    var modes = c.Request.Query["tagInventoryModes"].ToList();
    var from = QD(c, "dateFrom");
    lock (store)
    {
        var l = Loc(c);
        var status = store.StatusOf(l);
        var all = store.Tags.Where(t => t.LocationId == l.Id && (modes.Count == 0 || modes.Any(m => Store.Matches(t, m))) && (from == null || t.Modified >= from))
            .OrderBy(t => t.Modified).ThenBy(t => t.Product.Key).ThenBy(t => t.Serial).ToList();
        var page = all.Skip(QI(c, "skip") ?? 0).Take(QI(c, "take") ?? int.MaxValue);
        if (status == store.Ready) store.Synced[c.Request.Headers["session_id"] + "/" + l.Id] = l.LastModified;
        return J(new
        {
            Tags = status == store.Ready
                ? page.Select(t => new TagModel { Key = t.Product.Key, SerialNumber = t.Serial, InventoryStatus = t.Status == "InStock" ? (t.Verified ? "Verified" : "Absent") : "Archived", ModifiedDate = t.Modified })
                : Enumerable.Empty<TagModel>(),
            Status = status, Count = all.Count
        });
    }
});
mobile.MapGet("/tags/getsublocations", (HttpContext c) =>
{
    lock (store) return J(Loc(c).SubLocations.Select(s => new SublocationResponseModel { Id = s.Id, Name = s.Name }).ToList());
});
mobile.MapPost("/tags/generate", async Task<IResult> (HttpContext c) => Generate(U(c), await Body<JObject>(c), false));
mobile.MapPost("/mobileAssets/generatetags", async Task<IResult> (HttpContext c) => Generate(U(c), await Body<JObject>(c), true));
mobile.MapPost("/tags/save", async (HttpContext c) =>
{
    var r = await Body<SaveProductTagsModel>(c);
    lock (store) store.Save(store.Product(U(c), r.VendorId, r.ProductId, false), r.SerialNumber, r.TagIdentifierFields);
    return Results.Ok();
});
mobile.MapPost("/tags/savetags", async (HttpContext c) =>
{
    var r = await Body<SaveProductTagsRequestModel>(c);
    lock (store)
    {
        var p = store.Product(U(c), r.VendorId, r.ProductId, false);
        r.Tags.ForEach(t => store.Save(p, t.SerialNumber, t.TagIdentifierFields));
    }
    return Results.Ok();
});
mobile.MapPost("/mobileAssets/savetag", async (HttpContext c) =>
{
    var r = await Body<JObject>(c);
    lock (store) store.Save(store.Product(U(c), F<int>(r, "vendorId"), F<int>(r, "mobileAssetId"), true), F<long>(r, "serialNumber"), null);
    return Results.Ok();
});
mobile.MapGet("/products/search", (HttpContext c) => Search(c, store.Products));
mobile.MapGet("/mobileassets/search", (HttpContext c) => Search(c, store.Assets));
mobile.MapGet("/roadshow/locations/search", (HttpContext c) =>
{
    var keyword = Q(c, "keyword");
    lock (store)
    {
        var v = store.Vendor(U(c), Req(c, "vendorId"));
        if (!v.RoadshowSupport) throw new ApiError(400, $"Vendor {v.Name} has no road-show support");
        return J(store.Locations.Where(l => l.VendorId == v.Id && (keyword == null || l.Name.Contains(keyword, StringComparison.OrdinalIgnoreCase))).Select(ToModel).ToList());
    }
});

// ---------------- orders (BaseUrl + api/orders), order objects with "$type" first
var orders = app.MapGroup("/mobile/api/orders");
orders.MapGet("/blank", (HttpContext c) =>
    J(new OrderDetailResponseModel { Order = Store.NewOrder(Enum.TryParse<OrderType>(Q(c, "type"), true, out var t) && Enum.IsDefined(t) ? t : throw new ApiError(400, "Unknown order type")), OrderItems = new() }, Json.Orders));
orders.MapGet("/checkName", (HttpContext c) =>
{
    lock (store) return J(store.NameFree(store.Vendor(U(c), Req(c, "vendorId")).Id, QI(c, "id") ?? 0, Q(c, "orderName") ?? ""));
});
orders.MapPost("/filter", async (HttpContext c) =>
{
    var f = await Body<OrderFilterRequestModel>(c, Json.OrderRequests);
    lock (store)
    {
        store.Vendor(U(c), f.VendorId);
        var q = store.Orders.Where(d => d.Order.VendorId == f.VendorId);
        if (f.OrderTypeStatuses?.Count > 0)
            q = q.Where(d => f.OrderTypeStatuses.TryGetValue(d.Order.Type, out var s) && (s == null || s.Count == 0 || s.Contains(OrderStatus.All) || s.Contains(d.Order.Status)));
        if (!string.IsNullOrWhiteSpace(f.SearchString)) q = q.Where(d => d.Order.Name?.Contains(f.SearchString, StringComparison.OrdinalIgnoreCase) == true);
        if (f.OriginLocationId is int o) q = q.Where(d => d.Order.OriginLocationId == o);
        if (f.DestinationLocationId is int dl) q = q.Where(d => Store.Destination(d.Order) == dl);
        if (f.StartDate is DateTime sd) q = q.Where(d => d.Order.CreateDate >= sd);
        if (f.EndDate is DateTime ed) q = q.Where(d => d.Order.CreateDate <= ed);
        Func<OrderDetailResponseModel, object> by = f.OrderBy switch
        {
            OrderOrderField.Items => d => d.Order.Quantity, _ => d => d.Order.CreateDate
        };
        return Page(c, (f.Asc ? q.OrderBy(by) : q.OrderByDescending(by)).Select(d => d.Order).ToList(), f.Offset, f.Take, Json.Orders);
    }
});
orders.MapPost("", async (HttpContext c) =>
{
    var r = await Body<OrderDetailRequestModel>(c, Json.OrderRequests);
    lock (store) return J(store.Save(U(c), r, null), Json.Orders);
});
orders.MapGet("/{id:int}", (HttpContext c, int id) =>
{
    lock (store) return J(store.Order(U(c), id), Json.Orders);
});
orders.MapPut("/{id:int}", async (HttpContext c, int id) =>
{
    var r = await Body<OrderDetailRequestModel>(c, Json.OrderRequests);
    lock (store) return J(store.Save(U(c), r, store.Order(U(c), id)), Json.Orders);
});
orders.MapPut("/{id:int}/verify/{side:regex(^(shipping|receiving)$)}", async (HttpContext c, int id, string side) =>
{
    var r = await Body<OrderTagVerifyRequestModel>(c);
    lock (store)
    {
        var d = store.Order(U(c), id);
        store.Verify(d, (r.Tags ?? new()).Select(t => t.Tag), side == "shipping");
        if (r.OrderStatus != 0 && r.OrderStatus != d.Order.Status) store.SetStatus(d, r.OrderStatus);
        return J(d, Json.Orders);
    }
});
orders.MapPut("/{id:int}/status", async (HttpContext c, int id) =>
{
    var r = await Body<OrderChangeStatusRequest>(c);
    lock (store)
    {
        store.SetStatus(store.Order(U(c), id), r.Status);
        return J(true);
    }
});
orders.MapGet("/{id:int}/tags", (HttpContext c, int id) =>
{
    lock (store) return J(store.ItemTags(store.Order(U(c), id), Req(c, "itemId")));
});

app.Run();

// ---------------- helpers
IResult Generate(User u, JObject r, bool asset)
{
    lock (store)
    {
        var p = store.Product(u, F<int>(r, "vendorId"), F<int>(r, asset ? "mobileAssetId" : "productId"), asset);
        return J(store.Generate(p, F<int>(r, "quantity")).Select(t => new { serialNumber = t.Serial, epc = Store.Epc(p, t.Serial) }).ToList());
    }
}

IResult Search(HttpContext c, List<Product> list)
{
    var (keyword, status, from, deleted) = (Q(c, "keyword"), Q(c, "status"), QD(c, "dateFrom"), bool.TryParse(Q(c, "isDeleted"), out var b) && b);
    lock (store)
    {
        var v = store.Vendor(U(c), Req(c, "vendorId"));
        var q = list.Where(p => p.VendorId == v.Id && p.IsDeleted == deleted && (from == null || p.Updated >= from)
                                && (status == null || string.Equals(p.Status.ToString(), status, StringComparison.OrdinalIgnoreCase))
                                && (keyword == null || new[] { p.Name, p.Sku, p.Key, p.Category, p.ItemNumber }.Any(s => s?.Contains(keyword, StringComparison.OrdinalIgnoreCase) == true)));
        q = string.Equals(Q(c, "order"), "UpdateDate", StringComparison.OrdinalIgnoreCase) ? q.OrderBy(p => p.Updated) : q.OrderBy(p => p.Id);
        return Page(c, q.Cast<ProductResponseModel>().ToList(), QI(c, "offset") ?? 0, QI(c, "take") ?? 100);
    }
}

Location Loc(HttpContext c) => store.Location(U(c), Req(c, "vendorId"), Q(c, "locationType"), Req(c, "locationId"));

static LocationResponseModel ToModel(Location l) => new() { Id = l.Id, Name = l.Name, Type = l.Type };

static User U(HttpContext c) => (User)c.Items["user"];

static string Q(HttpContext c, string name) => c.Request.Query[name].FirstOrDefault(s => !string.IsNullOrEmpty(s));

static int? QI(HttpContext c, string name) => Q(c, name) is string s ? int.TryParse(s, out var i) ? i : throw new ApiError(400, $"Bad number '{s}' for {name}") : null;

static int Req(HttpContext c, string name) => QI(c, name) ?? throw new ApiError(400, $"Query parameter '{name}' is required");

static DateTime? QD(HttpContext c, string name) => Q(c, name) is string s
    ? DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out var d) ? d : throw new ApiError(400, $"Bad date '{s}' for {name}")
    : null;

static T F<T>(JObject o, string name) => o.GetValue(name, StringComparison.OrdinalIgnoreCase) is JToken t && t.Type != JTokenType.Null ? t.ToObject<T>() : default;

// Bodies come as System.Text.Json camelCase (RestSharp AddJsonBody) or as Newtonsoft strings (orders); Newtonsoft reads both.
static async Task<T> Body<T>(HttpContext c, JsonSerializerSettings settings = null)
{
    var text = await new StreamReader(c.Request.Body).ReadToEndAsync();
    if (text.TrimStart().StartsWith('"')) text = JsonConvert.DeserializeObject<string>(text);
    return JsonConvert.DeserializeObject<T>(text, settings ?? Json.Plain) ?? throw new ApiError(400, "Request body is required");
}

static IResult J(object o, JsonSerializerSettings settings = null) => Results.Content(JsonConvert.SerializeObject(o, settings ?? Json.Plain), "application/json");

// Paged answers: a bare array plus X-Pagination-Offset / X-Pagination-Total, as HttpService.ExecutePaginationRequest reads them.
static IResult Page<T>(HttpContext c, List<T> all, int offset, int take, JsonSerializerSettings settings = null)
{
    c.Response.Headers["X-Pagination-Offset"] = offset.ToString(CultureInfo.InvariantCulture);
    c.Response.Headers["X-Pagination-Total"] = all.Count.ToString(CultureInfo.InvariantCulture);
    return J(all.Skip(offset).Take(take).ToList(), settings);
}

static IResult OAuthError(string error, string description, int status = 400) =>
    Results.Content(JsonConvert.SerializeObject(new { error, error_description = description }), "application/json", null, status);

static Task Write(HttpContext c, int status, object body)
{
    c.Response.StatusCode = status;
    c.Response.ContentType = "application/json";
    return c.Response.WriteAsync(JsonConvert.SerializeObject(body));
}
