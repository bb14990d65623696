// Stands in for the FENNORIX app's backend, which can't be had here: the WordPress REST site
// (www.retail-network.example, /wp-json/wp/v2/... with its custom endpoints, and its web pages), its
// token and media host (www.storeportal.example: /wp-json/jwt-auth/v1/token, /wp-json/wp/v2/media),
// the options service (options-host.example: /wp-json/wp/v2/options/{key}) and the Instagram
// (api.instagram.com: /v1/users/self/media/recent) and Facebook Graph (graph.facebook.com:
// /v3.3/{page}/events) feeds. Their paths don't collide, so one origin serves them all; the app is
// pointed at it by the environment variable FENNORIX_SERVER (ServerStrings.Host keeps the path and
// swaps scheme and host). Records are kept in memory, seeded from seed.json beside this file.
// Seed users (username / password, role, the app's user type):
//   admin / admin-pass-1 (administrator, Admin)      retailer / retailer-pass-2 (retailers_fennorix, Retailer)
//   brand / brand-pass-3 (brands_fennorix, Brand)    partner / partner-pass-4 (partner_fennorix, Partner)
//   associate / associate-pass-5 (associato_fennorix, Associate)
//   student / student-pass-6 (students_fennorix, Student)   other / other-pass-7 (altro_fennorix, Other)
// Start: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var db = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject();
var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var tokens = new Dictionary<string, (int user, DateTime expires)>();
var files = new Dictionary<string, (string type, byte[] data)>();
var placeholder = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
var reserved = new[] { "_embed", "_fields", "_view", "page", "per_page", "lang", "context", "" };
var nextId = 10000;
const string Rest = "/wp-json/wp/v2";

// An Italian post with an "en" object gets its English translation beside it, as id + 1.
foreach (var list in db.Select(p => p.Value).OfType<JsonArray>())
    foreach (var it in list.OfType<JsonObject>().Where(r => r["en"] != null).ToList())
    {
        var en = it.DeepClone().AsObject();
        foreach (var (k, v) in it["en"].AsObject()) en[k] = v?.DeepClone();
        en.Remove("en"); it.Remove("en");
        en["id"] = (int)it["id"] + 1; en["postlang"] = "ENGLISH"; it["postlang"] = "ITALIANO";
        list.Insert(list.IndexOf(it) + 1, en);
    }

IEnumerable<JsonObject> All(string name) => db[name].AsArray().OfType<JsonObject>();
JsonObject Find(string name, int id) => All(name).FirstOrDefault(r => (int)r["id"] == id);
JsonObject Me(HttpContext c) => c.Items["user"] as JsonObject;
int Id(HttpContext c) => int.Parse((string)c.Request.RouteValues["id"]);
// Dates are local time with no zone, and no date_gmt twin is added, unlike WordPress, which
// returns both date and date_gmt.
string Now() => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
string Paragraph(string text) => string.IsNullOrWhiteSpace(text) ? "" : $"<p>{text.Trim()}</p>\n";
// Every "{host}" in a response becomes the scheme and host the request used, so links follow
// whatever address the client called, while WordPress writes its configured site address.
IResult Json(HttpContext c, JsonNode n, int status = 200) => Results.Text(
    (n?.ToJsonString(options) ?? "null").Replace("{host}", $"{c.Request.Scheme}://{c.Request.Host}"), "application/json; charset=UTF-8", null, status);
IResult Err(HttpContext c, int status, string code, string message) =>
    Json(c, new JsonObject { ["code"] = code, ["message"] = message, ["data"] = new JsonObject { ["status"] = status } }, status);
IResult NoUser(HttpContext c) => Err(c, 401, "rest_not_logged_in", "You are not currently logged in.");
JsonArray Arr(IEnumerable<JsonNode> nodes) => new(nodes.ToArray());

JsonObject Media(int id) => Find("media", id) is { } m ? new JsonObject
{
    ["id"] = id, ["media_type"] = ((string)m["mime_type"] ?? "image/").StartsWith("image/") ? "image" : "file",
    ["mime_type"] = (string)m["mime_type"] ?? "image/png", ["source_url"] = "{host}/wp-content/uploads/" + m["file"]
} : null;

// ACF gallery: media ids become [url, width, height, is_intermediate].
JsonArray Gallery(JsonArray ids) => Arr(ids.Select(i => Find("media", (int)i)).Where(m => m != null).Select(m =>
    new JsonArray("{host}/wp-content/uploads/" + m["file"], (int?)m["width"] ?? 0, (int?)m["height"] ?? 0, false)));

JsonObject Author(JsonObject u, bool full)
{
    var o = new JsonObject
    {
        ["id"] = (int)u["id"], ["name"] = (string)u["nickname"], ["url"] = "", ["description"] = "",
        ["link"] = $"{{host}}/author/{u["username"]}/", ["slug"] = (string)u["username"],
        ["avatar_urls"] = new JsonObject { ["24"] = $"{{host}}/wp-content/uploads/seed/avatar-{u["id"]}-24.png", ["48"] = $"{{host}}/wp-content/uploads/seed/avatar-{u["id"]}-48.png", ["96"] = $"{{host}}/wp-content/uploads/seed/avatar-{u["id"]}-96.png" }
    };
    if (!full) return o;
    foreach (var k in new[] { "username", "first_name", "last_name", "email", "nickname" }) o[k] = (string)u[k];
    o["roles"] = new JsonArray((string)u["role"]);
    return o;
}

JsonObject Comment(JsonObject r)
{
    var u = Find("users", (int)r["author"]);
    return new JsonObject
    {
        ["id"] = (int)r["id"], ["post"] = (int)r["post"], ["parent"] = 0, ["author"] = (int)r["author"], ["author_name"] = (string)u?["nickname"] ?? "",
        ["date"] = (string)r["date"], ["status"] = "approved", ["type"] = "comment", ["content"] = new JsonObject { ["rendered"] = (string)r["content"] }
    };
}

// A post as WordPress renders it; with _embed, its featured media, author and replies are embedded.
JsonObject Full(HttpContext c, JsonObject r)
{
    var o = r.DeepClone().AsObject();
    foreach (var k in new[] { "title", "content", "excerpt" }) if (o[k] is JsonValue v) o[k] = new JsonObject { ["rendered"] = (string)v };
    if (o["store_gallery"] is JsonArray g) o["store_gallery"] = Gallery(g);
    if (!c.Request.Query.ContainsKey("_embed")) return o;
    var e = new JsonObject();
    if ((int?)r["featured_media"] is int m && Media(m) is { } media) e["wp:featuredmedia"] = new JsonArray(media);
    if ((int?)r["author"] is int a && Find("users", a) is { } u) e["author"] = new JsonArray(Author(u, false));
    var replies = All("comments").Where(x => (int)x["post"] == (int)r["id"]).OrderByDescending(x => (string)x["date"]).Select(Comment).ToList();
    if (replies.Count > 0) e["replies"] = new JsonArray(Arr(replies));
    o["_embedded"] = e;
    return o;
}

JsonNode Fields(HttpContext c, JsonNode n)
{
    var keep = c.Request.Query["_fields"].ToString().Split(',');
    // Only top-level keys are kept; WordPress also accepts dotted paths in _fields to keep nested
    // members.
    if (keep[0] == "" || n is not JsonObject o) return n;
    foreach (var k in o.Select(p => p.Key).Where(k => !keep.Contains(k)).ToList()) o.Remove(k);
    return o;
}

// Every query parameter that isn't WordPress's own filters on the record's field of that name
// (brand_taxcbi, tax-convenzioni_fennorix, id_categoria, post...); lang picks the post language.
IEnumerable<JsonObject> Filter(HttpContext c, IEnumerable<JsonObject> rs)
{
    // WordPress ignores query parameters it does not register, but here any unknown parameter
    // narrows the list, so a stray one can leave it empty.
    foreach (var (k, v) in c.Request.Query.Where(q => !reserved.Contains(q.Key)))
    {
        var wanted = v.ToString().Split(',');
        rs = rs.Where(r => r[k] is JsonArray a ? a.Any(x => wanted.Contains(x?.ToString())) : wanted.Contains(r[k]?.ToString()));
    }
    if (c.Request.Query.TryGetValue("lang", out var lang)) rs = rs.Where(r => (string)r["postlang"] == (lang == "it" ? "ITALIANO" : "ENGLISH"));
    return rs;
}

// WordPress paging: per_page (capped at the seed's max_per_page) and page, with X-WP-Total and X-WP-TotalPages.
IResult Page(HttpContext c, IEnumerable<JsonObject> rs, Func<JsonObject, JsonNode> render)
{
    var all = rs.OrderByDescending(r => (string)r["date"] ?? "").ToList();
    // Bad values are corrected here: a per_page that is missing, zero or not a number falls back
    // to 10, and a large one is clamped, where WordPress answers 400 rest_invalid_param for values
    // outside 1 to 100.
    var per = Math.Min(int.TryParse(c.Request.Query["per_page"], out var pp) && pp > 0 ? pp : 10, (int)db["max_per_page"]);
    var page = int.TryParse(c.Request.Query["page"], out var pg) && pg > 0 ? pg : 1;
    var pages = (all.Count + per - 1) / per;
    if (page > Math.Max(pages, 1)) return Err(c, 400, "rest_post_invalid_page_number", "The page number requested is larger than the number of pages available.");
    c.Response.Headers["X-WP-Total"] = all.Count.ToString();
    c.Response.Headers["X-WP-TotalPages"] = pages.ToString();
    return Json(c, Arr(all.Skip((page - 1) * per).Take(per).Select(r => Fields(c, render(r)))));
}

void Get(string path, Func<HttpContext, IResult> f) => app.MapGet(path, (HttpContext c) => { lock (db) return f(c); });
void Send(string method, string path, Func<HttpContext, JsonObject, IResult> f) => app.MapMethods(path, new[] { method }, async (HttpContext c) =>
{
    JsonObject body = null;
    if (method != "DELETE")
        try { body = (await JsonNode.ParseAsync(c.Request.Body))?.AsObject(); }
        catch (Exception) { return Err(c, 400, "rest_invalid_json", "Invalid JSON body passed."); }
    lock (db) return f(c, body ?? new JsonObject());
});

// A Bearer token is checked on every call that sends one: unknown or expired gives 401.
app.Use(async (c, next) =>
{
    var auth = c.Request.Headers.Authorization.ToString();
    if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
    {
        lock (db) c.Items["user"] = tokens.TryGetValue(auth[7..].Trim(), out var t) && t.expires > DateTime.UtcNow ? Find("users", t.user) : null;
        if (c.Items["user"] == null)
        {
            await Err(c, 401, "jwt_auth_invalid_token", "Invalid or expired token.").ExecuteAsync(c);
            return;
        }
    }
    await next();
});

// Token (JWT Auth plugin): 403 for a wrong username or password.
Send("POST", "/wp-json/jwt-auth/v1/token", (c, b) =>
{
    var name = b["username"]?.ToString() ?? "";
    var u = All("users").FirstOrDefault(u => name.Equals((string)u["username"], StringComparison.OrdinalIgnoreCase) || name.Equals((string)u["email"], StringComparison.OrdinalIgnoreCase));
    if (u == null) return Err(c, 403, "[jwt_auth] invalid_username", "Unknown username. Check again or try your email address.");
    if ((string)u["password"] != b["password"]?.ToString()) return Err(c, 403, "[jwt_auth] incorrect_password", "The password you entered is incorrect.");
    // Tokens are random hex strings kept in memory rather than signed JWTs, so a client cannot
    // decode them, and all of them are lost when the server stops.
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
    tokens[token] = ((int)u["id"], DateTime.UtcNow.AddDays(7));
    return Json(c, new JsonObject { ["token"] = token, ["user_email"] = (string)u["email"], ["user_nickname"] = (string)u["nickname"], ["user_display_name"] = (string)u["nickname"] });
});

// Users, their shops and showrooms, and their member cards.
Get($"{Rest}/users/me", c => Me(c) is { } u ? Json(c, Author(u, true)) : NoUser(c));
Get($"{Rest}/users/fennorix-id", c =>
{
    if (Me(c) == null) return NoUser(c);
    if (!int.TryParse(c.Request.Query["user_id"], out var id) || Find("users", id) is not { } u) return Err(c, 404, "rest_user_invalid_id", "Invalid user ID.");
    return Json(c, new JsonObject { ["id_associato"] = (int?)u["id_associato"] ?? 0, ["shops_fennorix"] = u["shops_fennorix"]?.DeepClone() ?? new JsonArray(), ["showroom_fennorix"] = u["showroom_fennorix"]?.DeepClone() ?? new JsonArray() });
});
Get($"{Rest}/tessere-qrcode-app/{{id:int}}", c => Me(c) == null ? NoUser(c) : Json(c, Arr(All("users").Where(u => (int?)u["id_associato"] == Id(c))
    .SelectMany(u => u["cards"]?.AsArray() ?? new JsonArray()).Select(f => new JsonObject { ["fileurl_card"] = "{host}/wp-content/uploads/" + f }))));

// Shops, showrooms, partners, affiliations, image wall and posts: list (paged, filtered) and detail.
foreach (var route in new[] { "shops_fennorix", "showroom_fennorix", "partner_fennorix", "convenzioni_fennorix", "wall_of_image", "reposting" })
{
    Get($"{Rest}/{route}", c => Page(c, Filter(c, All(route)), r => Full(c, r)));
    Get($"{Rest}/{route}/{{id:int}}", c => Find(route, Id(c)) is { } r ? Json(c, Fields(c, Full(c, r))) : Err(c, 404, "rest_post_invalid_id", "Invalid post ID."));
}
foreach (var route in new[] { "shops_fennorix", "showroom_fennorix" })
{
    Get($"{Rest}/{route}/fast-list", c => Json(c, Arr(Filter(c, All(route))
        .Select(r => new JsonObject { ["id"] = (int)r["id"], ["title"] = (string)r["title"], ["infostore_fields"] = r["infostore_fields"]?.DeepClone() }))));
    Get($"{Rest}/{route}/fast-list/mine", c => Me(c) is not { } u ? NoUser(c) : Json(c, Arr(Filter(c, All(route))
        .Where(r => u[route]?.AsArray().Any(i => (int)i == (int)r["id"]) == true).Select(r => new JsonObject { ["id"] = (int)r["id"], ["title"] = (string)r["title"] }))));
}

// Taxonomies.
Get($"{Rest}/brand_taxcbi", c => Page(c, Filter(c, All("brand_taxcbi")), r => r.DeepClone()));
Get($"{Rest}/tax-convenzioni_fennorix", c => Page(c, Filter(c, All("tax-convenzioni_fennorix")), r =>
{
    var o = r.DeepClone().AsObject();
    o["count"] = All("convenzioni_fennorix").Count(a => a["tax-convenzioni_fennorix"].AsArray().Any(i => (int)i == (int)r["id"]));
    o["taxonomy"] = "tax-convenzioni_fennorix";
    return o;
}));

// New wall images and posts: the author is the token's user; media ids must exist.
foreach (var route in new[] { "wall_of_image", "reposting" })
    Send("POST", $"{Rest}/{route}", (c, b) =>
    {
        if (Me(c) is not { } u) return NoUser(c);
        var featured = (int?)b["featured_media"] ?? 0;
        var gallery = b["store_gallery"] as JsonArray;
        if ((featured != 0 && Media(featured) == null) || gallery?.Any(i => Media((int)i) == null) == true)
            return Err(c, 400, "rest_invalid_featured_media", "Invalid featured media ID.");
        var o = new JsonObject
        {
            ["id"] = nextId++, ["date"] = Now(), ["status"] = b["status"]?.ToString() ?? "draft", ["title"] = b["title"]?.ToString() ?? "",
            ["content"] = Paragraph(b["content"]?.ToString()), ["author"] = (int)u["id"], ["featured_media"] = featured
        };
        if (route == "reposting") o["store_gallery"] = gallery?.DeepClone();
        db[route].AsArray().Add(o);
        return Json(c, Full(c, o), 201);
    });

// Comments.
Get($"{Rest}/comments", c => Page(c, Filter(c, All("comments")), Comment));
Send("POST", $"{Rest}/comments", (c, b) =>
{
    if (Me(c) is not { } u) return NoUser(c);
    var post = int.TryParse(b["post"]?.ToString(), out var p) ? p : 0;
    if (Find("reposting", post) == null) return Err(c, 400, "rest_comment_invalid_post_id", "Invalid post ID.");
    if (string.IsNullOrWhiteSpace(b["content"]?.ToString())) return Err(c, 400, "rest_comment_content_invalid", "Invalid comment content.");
    var o = new JsonObject { ["id"] = nextId++, ["post"] = post, ["date"] = Now(), ["author"] = (int)u["id"], ["content"] = Paragraph(b["content"].ToString()) };
    db["comments"].AsArray().Add(o);
    return Json(c, Comment(o), 201);
});

// Employees (rubrica): each user sees and changes only its own, tied to one of its shops or showrooms.
JsonObject Employee(JsonObject r)
{
    var o = r.DeepClone().AsObject();
    o.Remove("owner");
    o["title"] = new JsonObject { ["rendered"] = (string)r["title"] };
    o["content"] = new JsonObject { ["rendered"] = Paragraph((string)r["content"]) };
    var shop = int.TryParse((string)r["shop_fennorix_id"], out var id) ? Find("shops_fennorix", id) ?? Find("showroom_fennorix", id) : null;
    o["shop_fennorix_extended"] = shop == null ? null : new JsonObject { ["ID"] = id, ["post_title"] = (string)shop["title"] };
    return o;
}
JsonObject OwnEmployee(HttpContext c, JsonObject u) => All("rubrica_fennorix").FirstOrDefault(e => (int)e["id"] == Id(c) && (int)e["owner"] == (int)u["id"]);
IResult SaveEmployee(HttpContext c, JsonObject b, JsonObject u, JsonObject e, int status)
{
    var shop = b["shop_fennorix_id"]?.ToString() ?? (string)e["shop_fennorix_id"];
    if (!new[] { "shops_fennorix", "showroom_fennorix" }.Any(k => u[k]?.AsArray().Any(i => i.ToString() == shop) == true))
        return Err(c, 400, "rest_invalid_param", "Invalid parameter(s): shop_fennorix_id");
    foreach (var k in new[] { "title", "content", "phone", "name", "surname", "email", "status" }) if (b.ContainsKey(k)) e[k] = b[k]?.ToString();
    e["shop_fennorix_id"] = shop;
    return Json(c, Employee(e), status);
}
Get($"{Rest}/rubrica_fennorix", c => Me(c) is not { } u ? NoUser(c) : Json(c, Arr(All("rubrica_fennorix").Where(e => (int)e["owner"] == (int)u["id"]).Select(Employee))));
Get($"{Rest}/rubrica_fennorix/{{id:int}}", c => Me(c) is not { } u ? NoUser(c) : OwnEmployee(c, u) is { } e ? Json(c, Employee(e)) : Err(c, 404, "rest_post_invalid_id", "Invalid post ID."));
Send("POST", $"{Rest}/rubrica_fennorix", (c, b) =>
{
    if (Me(c) is not { } u) return NoUser(c);
    var e = new JsonObject { ["id"] = nextId, ["owner"] = (int)u["id"] };
    var res = SaveEmployee(c, b, u, e, 201);
    if (e.ContainsKey("shop_fennorix_id")) { nextId++; db["rubrica_fennorix"].AsArray().Add(e); }
    return res;
});
foreach (var method in new[] { "POST", "PUT", "PATCH" })
    Send(method, $"{Rest}/rubrica_fennorix/{{id:int}}", (c, b) => Me(c) is not { } u ? NoUser(c)
        : OwnEmployee(c, u) is { } e ? SaveEmployee(c, b, u, e, 200) : Err(c, 404, "rest_post_invalid_id", "Invalid post ID."));
Send("DELETE", $"{Rest}/rubrica_fennorix/{{id:int}}", (c, b) =>
{
    if (Me(c) is not { } u) return NoUser(c);
    if (OwnEmployee(c, u) is not { } e) return Err(c, 404, "rest_post_invalid_id", "Invalid post ID.");
    // The record is removed outright even though the answer reports status trash; in WordPress a
    // trashed post stays stored and can be restored.
    db["rubrica_fennorix"].AsArray().Remove(e);
    var o = Employee(e);
    o["status"] = "trash";
    return Json(c, o);
});

// Media: the raw body with Content-Disposition (as WordPressPCL sends it) or a multipart file, served back at source_url.
app.MapPost($"{Rest}/media", async (HttpContext c) =>
{
    if (Me(c) is not { } u) return NoUser(c);
    string name, type;
    var data = new MemoryStream();
    if (c.Request.HasFormContentType && (await c.Request.ReadFormAsync()).Files.FirstOrDefault() is { } f)
    {
        (name, type) = (f.FileName, f.ContentType);
        await f.CopyToAsync(data);
    }
    else
    {
        name = Regex.Match(c.Request.Headers.ContentDisposition.ToString(), @"filename\*?=(?:UTF-8'')?""?([^"";]+)").Groups[1].Value;
        type = c.Request.ContentType ?? "application/octet-stream";
        await c.Request.Body.CopyToAsync(data);
    }
    if (name == "") return Err(c, 400, "rest_upload_no_content_disposition", "No Content-Disposition supplied.");
    if (data.Length == 0) return Err(c, 400, "rest_upload_no_data", "No data supplied.");
    lock (db)
    {
        var id = nextId++;
        // Files go under year/month folders as in WordPress, but the id prefix keeps names apart
        // where WordPress would add a numeric suffix, and no resized copies are made.
        var file = $"{DateTime.Now:yyyy/MM}/{id}-{Regex.Replace(Path.GetFileName(name), @"[^\w.-]", "-")}";
        files[file] = (type, data.ToArray());
        db["media"].AsArray().Add(new JsonObject { ["id"] = id, ["file"] = file, ["mime_type"] = type, ["author"] = (int)u["id"] });
        var o = Media(id);
        o["date"] = Now(); o["status"] = "inherit"; o["type"] = "attachment"; o["author"] = (int)u["id"];
        o["title"] = new JsonObject { ["rendered"] = Path.GetFileNameWithoutExtension(name) };
        return Json(c, o, 201);
    }
});
app.MapGet("/wp-content/uploads/{**file}", (string file) =>
{
    // Any file under seed/ that was not uploaded gets the same fixed PNG, so every seed image and
    // avatar looks alike, whatever size its URL names.
    lock (db) return files.TryGetValue(file, out var f) ? Results.Bytes(f.data, f.type) : file.StartsWith("seed/") ? Results.Bytes(placeholder, "image/png") : Results.NotFound();
});

// Home page: gallery page, magazine news and advertisements (objects keyed by strings, {} when empty).
Get($"{Rest}/pages/{{id:int}}", c =>
{
    if (db["pages"][Id(c).ToString()]?.DeepClone() is not JsonObject p) return Err(c, 404, "rest_post_invalid_id", "Invalid post ID.");
    p["ids_slider_home"] = Gallery(p["ids_slider_home"].AsArray());
    return Json(c, p);
});
Get($"{Rest}/magazine-app/{{lang}}", c => Json(c, db["magazine-app"][(string)c.Request.RouteValues["lang"]]?.DeepClone() ?? new JsonObject()));
Get($"{Rest}/spot-adv-home/{{lang}}/{{pos}}", c => Json(c, db["spot-adv-home"][(string)c.Request.RouteValues["lang"]]?[(string)c.Request.RouteValues["pos"]]?.DeepClone() ?? new JsonObject()));

// Seasonal discovery: categories, and posts keyed by their id.
JsonObject Keyed(IEnumerable<JsonObject> rs)
{
    var o = new JsonObject();
    foreach (var r in rs) { var x = r.DeepClone().AsObject(); x.Remove("cat"); o[r["postID"].ToString()] = x; }
    return o;
}
Get($"{Rest}/tax-seasonal-discovery", c => Json(c, db["tax-seasonal-discovery"].DeepClone()));
Get($"{Rest}/posts-seasonal-discovery/{{id:int}}", c => Json(c, Keyed(All("seasonal").Where(s => (int)s["cat"] == Id(c)))));
Get($"{Rest}/detail-seasonal-discovery/{{id:int}}", c => Json(c, Keyed(All("seasonal").Where(s => (int)s["postID"] == Id(c)))));

// Options service: the feeds' access keys, for the app's service token header.
Get($"{Rest}/options/{{key}}", c => c.Request.Headers["token"] != (string)db["service_token"] ? Err(c, 401, "rest_forbidden", "Invalid service token.")
    : db["options"][(string)c.Request.RouteValues["key"]] is { } v ? Json(c, v.DeepClone()) : Err(c, 404, "rest_option_invalid", "Unknown option."));

// Facebook Graph events and Instagram media of the feeds, checked against the options' keys.
Get("/v3.3/{page}/events", c =>
    (string)c.Request.Query["access_token"] != (string)db["options"]["facebook-api-key"] || (string)c.Request.RouteValues["page"] != (string)db["facebook_page"]
        ? Json(c, new JsonObject { ["error"] = new JsonObject { ["message"] = "Invalid OAuth access token.", ["type"] = "OAuthException", ["code"] = 190 } }, 400)
        : Json(c, new JsonObject { ["data"] = db["events"].DeepClone(), ["paging"] = new JsonObject() }));
Get("/v1/users/self/media/recent", c =>
    (string)c.Request.Query["access_token"] != (string)db["options"]["instagram-api-key"]
        ? Json(c, new JsonObject { ["meta"] = new JsonObject { ["code"] = 400, ["error_type"] = "OAuthAccessTokenException", ["error_message"] = "The access_token provided is invalid." } }, 400)
        : Json(c, new JsonObject { ["pagination"] = new JsonObject(), ["data"] = db["instagram"].DeepClone(), ["meta"] = new JsonObject { ["code"] = 200 } }));

// Anything else under /wp-json has no route; other paths are the site's web pages.
app.MapFallback(async c =>
{
    if (c.Request.Path.StartsWithSegments("/wp-json")) { await Err(c, 404, "rest_no_route", "No route was found matching the URL and request method.").ExecuteAsync(c); return; }
    var path = System.Net.WebUtility.HtmlEncode(c.Request.Path + c.Request.QueryString);
    c.Response.ContentType = "text/html; charset=utf-8";
    // Each web page is only its own path as title and heading, plus the nickname of a token's
    // user; none of the site's content is served.
    await c.Response.WriteAsync($"<!DOCTYPE html><html><head><title>{path}</title></head><body><h1>{path}</h1>"
        + (Me(c) is { } u ? $"<p>{System.Net.WebUtility.HtmlEncode((string)u["nickname"])}</p>" : "") + "</body></html>");
});

app.Run();
