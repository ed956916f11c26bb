// Stand-in for the app's PHP backend: an in-memory replacement that answers the actions src/ posts to NetworkApi.
using System.Security;
using System.Text;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.StaticFiles;

public class BackendServer
{
    public WebApplication App;
    public string Url;
    public string Api;
    public string WebPath;
    public string ContentDir;

    // Scene id -> number of opens.
    public Dictionary<string, int> SceneUse = new Dictionary<string, int>();
    // title, content, name
    public List<string[]> Feedbacks = new List<string[]>();
    // username, sceneid (the open id), productid
    public List<string[]> ProductClicks = new List<string[]>();
    // openid, username, sceneid, brandid
    public List<string[]> SceneOpens = new List<string[]>();
    public int LastOpenId = 0;
    // The version check's answer: auth ("0"/"1" an update, "2" none), content, link.
    public string[] Version = { "2", "当前已是最新版本", "" };
    // User name -> nickname, xingbie, tel.
    public Dictionary<string, string[]> Profiles = new Dictionary<string, string[]>();
    // Verification id -> coutrycode + tel, code.
    public Dictionary<string, string[]> Verifications = new Dictionary<string, string[]>();
    public Sms Sms = new Sms();
    // Customers of the users: id, username, name, phone, address.
    public List<string[]> Customers = new List<string[]>();
    public int LastCustomerId = 0;
    // Orders of the users, oldest first, with the scene image and paving.xml they were sent with.
    public List<Order> Orders = new List<Order>();
    public int LastOrderId = 0;
    public class Order
    {
        public string Id, Number, Time, User, State = "0", Paid = "0", Products, Shipping, Other, Note, Total, Name, Phone, Address, JsWidth, JsHeight, JsTotal;
        public byte[] Image, Paving;
    }
    readonly Random random = new Random();
    // username|brandid -> favourites: favourite id, product id
    public Dictionary<string, List<string[]>> Favourites = new Dictionary<string, List<string[]>>();
    public int LastFavouriteId = 0;

    // Products the users made from photos, with their big and small images.
    public List<UserProduct> UserProducts = new List<UserProduct>();
    public int LastProductId = 0;
    // How many products a user may upload.
    public int ProductQuota = 20;
    public class UserProduct
    {
        public string Id, User, Title, Size, BigFile, ThumbFile;
        public byte[] Big, Thumb;
    }
    // VR users invited by the users: id, username, name, coutrycode + tel, invitation code, online ("0"/"1").
    public List<string[]> VRUsers = new List<string[]>();
    // VR user id -> the files of the plan last pushed to that VR user (file name -> bytes), and its scene.
    public Dictionary<string, Dictionary<string, byte[]>> VRPlans = new Dictionary<string, Dictionary<string, byte[]>>();
    public Dictionary<string, string> VRPlanScenes = new Dictionary<string, string>();

    public readonly object Lock = new object();

    public static BackendServer Start(int port, string contentDir)
    {
        BackendServer server = new BackendServer();
        server.ContentDir = Path.GetFullPath(contentDir);
        WebApplicationBuilder builder = WebApplication.CreateBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();
        app.Urls.Clear();
        app.Urls.Add("http://127.0.0.1:" + port);
        app.MapPost("/front", (Func<HttpContext, Task<IResult>>)server.Handle);
        app.MapGet("/content/{**path}", (string path) => server.ContentFile(path));
        app.MapPost("/auth", (Func<HttpContext, Task<IResult>>)server.CheckVersion);
        app.MapGet("/orders/{id}/{file}", (string id, string file) => server.OrderFile(id, file));
        app.MapGet("/user/{user}/{file}", (string user, string file) => server.UserProductFile(user, file));
        app.StartAsync().Wait();
        server.App = app;
        server.Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
        server.Api = server.Url + "/front/?m=api";
        server.WebPath = server.Url + "/auth/";
        return server;
    }

    public void Stop()
    {
        App.StopAsync().Wait();
        App.DisposeAsync().AsTask().Wait();
    }

    async Task<IResult> Handle(HttpContext ctx)
    {
        IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
        string action = form["a"].ToString();
        if (action == "") action = ctx.Request.Query["a"].ToString();
        lock (Lock)
        {
            switch (action)
            {
                case "login": return Login(form);
                case "sceneuse": return SceneUseList();
                case "openscenenum": return OpenSceneNum(form);
                case "productclick": return ProductClick(form);
                case "feedback": return Feedback(form);
                case "showsceneimage": return ShowSceneImage(form);
                case "modify": return Modify(form);
                case "message": return Message(form);
                case "modifytel": return ModifyTel(form);
                case "cuslist": return CustomerList(form);
                case "addcustomer": return AddCustomer(form);
                case "editcustomer": return EditCustomer(form);
                case "delcustomer": return DeleteCustomer(form);
                case "orderadd": return AddOrder(form);
                case "orderlist": return OrderList(form);
                case "orderinfo": return OrderInfo(form);
                case "orderdel": return DeleteOrder(form);
                case "Get_Userfavorite": return GetUserFavorite(form);
                case "Add_Userfavorite": return AddUserFavorite(form);
                case "saveproduct": return SaveProduct(form);
                case "vrlist": return VRList(form, "id", "name", "tel", "password", "online");
                case "vronline": return VRList(form, "id", "online");
                case "vr_reg": return AddVRUser(form);
                case "vr_resend": return ResendVRCode(form);
                case "saveplanvr": return SaveVRPlan(form);
                default: return Text("-1");
            }
        }
    }

    static IResult Text(string s)
    {
        return Results.Text(s, "text/plain; charset=utf-8");
    }

    // Always refuses by design: the real answer carries the account's expiry and permissions.
    IResult Login(IFormCollection form)
    {
        return Text("-1*用户名或密码错误");
    }

    IResult SceneUseList()
    {
        return Note(SceneUse.Select(pair => Element("scene", "id", pair.Key, "usenum", pair.Value.ToString())));
    }

    IResult OpenSceneNum(IFormCollection form)
    {
        string sceneId = form["sceneid"].ToString();
        if (sceneId == "") return Text("-1");
        SceneUse.TryGetValue(sceneId, out int n);
        SceneUse[sceneId] = n + 1;
        LastOpenId++;
        SceneOpens.Add(new string[] { LastOpenId.ToString(), form["username"].ToString(), sceneId, form["brandid"].ToString() });
        return Text("1*" + LastOpenId);
    }

    IResult ProductClick(IFormCollection form)
    {
        ProductClicks.Add(new string[] { form["username"].ToString(), form["sceneid"].ToString(), form["productid"].ToString() });
        return Text("1");
    }

    IResult Feedback(IFormCollection form)
    {
        string title = form["title"].ToString(), content = form["content"].ToString();
        if (title == "" || content == "") return Text("-1");
        Feedbacks.Add(new string[] { title, content, form["name"].ToString() });
        return Text("1");
    }

    IResult ShowSceneImage(IFormCollection form)
    {
        string file = ContentPath("sceneimage/" + form["sceneid"].ToString() + ".jpg");
        if (file == null || !File.Exists(file)) return Text("null");
        return Results.Bytes(File.ReadAllBytes(file), "image/jpeg");
    }

    async Task<IResult> CheckVersion(HttpContext ctx)
    {
        IFormCollection form = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : FormCollection.Empty;
        if (form["auth_type"].ToString() != "check_version") return Text("-1");
        return Results.Text("<Operation auth=\"" + SecurityElement.Escape(Version[0]) + "\" content=\"" + SecurityElement.Escape(Version[1]) + "\" link=\"" + SecurityElement.Escape(Version[2]) + "\"/>", "text/xml; charset=utf-8");
    }

    string[] Profile(string name)
    {
        if (!Profiles.ContainsKey(name)) Profiles[name] = new string[] { "", "", "" };
        return Profiles[name];
    }

    IResult Modify(IFormCollection form)
    {
        string name = form["name"].ToString();
        if (name == "") return Text("-1");
        string[] profile = Profile(name);
        if (form.ContainsKey("nickname")) profile[0] = form["nickname"].ToString();
        profile[1] = form["xingbie"].ToString();
        return Text("1");
    }

    // Sends a verification code to the number by SMS and answers the code's id.
    IResult Message(IFormCollection form)
    {
        string tel = form["tel"].ToString();
        if (tel == "") return Text("-1");
        string id = (Verifications.Count + 1).ToString();
        string code = random.Next(100000, 1000000).ToString();
        Verifications[id] = new string[] { form["coutrycode"].ToString() + tel, code };
        Sms.Send(form["coutrycode"].ToString() + tel, code);
        return Text(id);
    }

    IResult ModifyTel(IFormCollection form)
    {
        string[] sent;
        string name = form["name"].ToString(), tel = form["tel"].ToString();
        if (name == "" || !Verifications.TryGetValue(form["VerificationId"].ToString(), out sent)
            || sent[0] != form["coutrycode"].ToString() + tel || sent[1] != form["VerificationCode"].ToString()) return Text("-1");
        Profile(name)[2] = tel;
        return Text("1");
    }

    // An XML element with the attributes given as name, value pairs.
    static string Element(string name, params string[] attributes)
    {
        StringBuilder sb = new StringBuilder("<" + name);
        for (int i = 0; i < attributes.Length; i += 2)
            sb.Append(" " + attributes[i] + "=\"" + SecurityElement.Escape(attributes[i + 1] ?? "") + "\"");
        return sb.Append("/>").ToString();
    }

    static IResult Note(IEnumerable<string> elements)
    {
        return Results.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?><note>" + string.Concat(elements) + "</note>", "text/xml; charset=utf-8");
    }

    IResult CustomerList(IFormCollection form)
    {
        string user = form["username"].ToString();
        return Note(Customers.Where(c => c[1] == user).Select(c => Element("customer", "id", c[0], "title", c[2], "phone", c[3], "address", c[4])));
    }

    IResult AddCustomer(IFormCollection form)
    {
        string[] c = { (LastCustomerId + 1).ToString(), form["username"].ToString(), form["customername"].ToString(), form["customerphone"].ToString(), form["customeraddress"].ToString() };
        if (c.Any(v => v == "")) return Text("-1*客户信息不完整");
        LastCustomerId++;
        Customers.Add(c);
        return Text("1");
    }

    IResult EditCustomer(IFormCollection form)
    {
        string[] c = Customers.FirstOrDefault(x => x[0] == form["id"].ToString());
        string[] values = { form["customername"].ToString(), form["customerphone"].ToString(), form["customeraddress"].ToString() };
        if (c == null) return Text("-1*客户不存在");
        if (values.Any(v => v == "")) return Text("-1*客户信息不完整");
        values.CopyTo(c, 2);
        return Text("1");
    }

    IResult DeleteCustomer(IFormCollection form)
    {
        return Customers.RemoveAll(c => c[0] == form["cid"].ToString() && c[1] == form["username"].ToString()) > 0 ? Text("1") : Text("-1*客户不存在");
    }

    // The user's VR users with the asked attributes (id name tel password online).
    IResult VRList(IFormCollection form, params string[] attributes)
    {
        string user = form["username"].ToString();
        Dictionary<string, int> column = new Dictionary<string, int> { { "id", 0 }, { "name", 2 }, { "tel", 3 }, { "password", 4 }, { "online", 5 } };
        return Note(VRUsers.Where(v => v[1] == user).Select(v => Element("user", attributes.SelectMany(a => new[] { a, v[column[a]] }).ToArray())));
    }

    // A new VR user: the invitation code goes to the phone by SMS.
    IResult AddVRUser(IFormCollection form)
    {
        string[] v = { (VRUsers.Count + 1).ToString(), form["username"].ToString(), form["name"].ToString(), form["coutrycode"].ToString() + form["tel"].ToString(), random.Next(100000, 1000000).ToString(), "0" };
        if (form["username"].ToString() == "" || v[2] == "" || form["tel"].ToString() == "") return Text("-1*信息不完整");
        if (VRUsers.Any(x => x[3] == v[3])) return Text("-1*该手机号码已经邀请");
        VRUsers.Add(v);
        Sms.Send(v[3], v[4]);
        return Text("1");
    }

    IResult ResendVRCode(IFormCollection form)
    {
        string[] v = VRUsers.FirstOrDefault(x => x[0] == form["userid"].ToString());
        if (v == null) return Text("-1*用户不存在");
        Sms.Send(v[3], v[4]);
        return Text("1");
    }

    // The pushed room's files (post[i], each under its file name) for the VR user.
    IResult SaveVRPlan(IFormCollection form)
    {
        string id = form["userid"].ToString();
        if (!VRUsers.Any(x => x[0] == id) || form.Files.Count == 0) return Text("-1");
        VRPlans[id] = form.Files.ToDictionary(f => f.FileName, f => Bytes(f));
        VRPlanScenes[id] = form["scenename"].ToString();
        return Text("1");
    }

    // The order with its scene image and paving.xml; answers 1*<order number>. A new order is in state 0.
    IResult AddOrder(IFormCollection form)
    {
        IFormFile image = form.Files["post"], paving = form.Files["paving"];
        if (form["username"].ToString() == "" || form["pro"].ToString() == "" || image == null || paving == null) return Text("-1*订单信息不完整");
        Order o = new Order
        {
            Id = (++LastOrderId).ToString(), Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), User = form["username"].ToString(),
            Products = form["pro"].ToString(), Shipping = form["shipping"].ToString(), Other = form["other"].ToString(), Note = form["remaks"].ToString(), Total = form["total"].ToString(),
            Name = form["sname"].ToString(), Phone = form["stel"].ToString(), Address = form["saddress"].ToString(),
            JsWidth = form["jswidth"].ToString(), JsHeight = form["jsheight"].ToString(), JsTotal = form["jstotal"].ToString()
        };
        o.Number = DateTime.Now.ToString("yyyyMMdd") + o.Id.PadLeft(4, '0');
        o.Image = Bytes(image);
        o.Paving = Bytes(paving);
        Orders.Add(o);
        return Text("1*" + o.Number);
    }

    static byte[] Bytes(IFormFile file)
    {
        using (MemoryStream ms = new MemoryStream()) { file.CopyTo(ms); return ms.ToArray(); }
    }

    // The user's orders in a state ("all" for every state) whose number or customer holds the search text, newest first.
    IResult OrderList(IFormCollection form)
    {
        string user = form["username"].ToString(), state = form["state"].ToString(), select = form["select"].ToString();
        return Note(Orders.Where(o => o.User == user && (state == "all" || o.State == state)
                && new[] { o.Number, o.Name, o.Phone, o.Address }.Any(v => v.Contains(select))).Reverse()
            .Select(o => Element("order", "id", o.Id, "orderid", o.Number, "time", o.Time, "total", o.Total, "paid", o.Paid, "state", o.State,
                "shipping", o.Shipping, "remaks", o.Note, "minthumb", Url + "/orders/" + o.Id + "/minthumb.jpg", "thumb", Url + "/orders/" + o.Id + "/thumb.jpg",
                "username", o.Name, "phone", o.Phone, "address", o.Address, "jswidth", o.JsWidth, "jsheight", o.JsHeight, "jstotal", o.JsTotal)));
    }

    // The order's products (number*scene*position*price*note, joined by $), its other fees, note and paving.xml.
    IResult OrderInfo(IFormCollection form)
    {
        Order o = Orders.FirstOrDefault(x => x.Id == form["id"].ToString());
        if (o == null) return Note(new string[0]);
        return Note(o.Products.Split('$').Select(p => p.Split('*')).Where(p => p.Length == 5)
            .Select(p => Element("pro", "proid", p[0], "scene_number", p[1], "position", p[2], "price", p[3], "remaks", p[4]))
            .Append(Element("xml", "other", o.Other, "remaks", o.Note, "paving", Url + "/orders/" + o.Id + "/paving.xml")));
    }

    IResult DeleteOrder(IFormCollection form)
    {
        return Orders.RemoveAll(o => o.Id == form["id"].ToString() && o.User == form["username"].ToString()) > 0 ? Text("1") : Text("-1*订单不存在");
    }

    // The scene image (as the big image and its thumbnail) and paving.xml of an order.
    IResult OrderFile(string id, string file)
    {
        Order o;
        lock (Lock) o = Orders.FirstOrDefault(x => x.Id == id);
        if (o == null) return Results.NotFound();
        if (file == "paving.xml") return Results.Bytes(o.Paving, "text/xml");
        return file == "minthumb.jpg" || file == "thumb.jpg" ? Results.Bytes(o.Image, "image/jpeg") : Results.NotFound();
    }

    // A product of the user's own from a photo: answers id*title*bigFile*thumbFile, the files served at /user/<user>/<file>; -2 past the quota.
    IResult SaveProduct(IFormCollection form)
    {
        IFormFile big = form.Files["thumb"], thumb = form.Files["minthumb"];
        string user = form["name"].ToString();
        if (user == "" || big == null || thumb == null) return Text("-1");
        if (UserProducts.Count(p => p.User == user) >= ProductQuota) return Text("-2");
        string id = (++LastProductId).ToString();
        UserProduct product = new UserProduct { Id = id, User = user, Title = "ZDY" + id.PadLeft(4, '0'), Size = form["size"].ToString(), BigFile = id + ".jpg", ThumbFile = id + "_s.jpg", Big = Bytes(big), Thumb = Bytes(thumb) };
        UserProducts.Add(product);
        return Text(string.Join("*", product.Id, product.Title, product.BigFile, product.ThumbFile));
    }

    IResult UserProductFile(string user, string file)
    {
        UserProduct p;
        lock (Lock) p = UserProducts.FirstOrDefault(x => x.User == user && (x.BigFile == file || x.ThumbFile == file));
        if (p == null) return Results.NotFound();
        return Results.Bytes(file == p.BigFile ? p.Big : p.Thumb, "image/jpeg");
    }

    List<string[]> FavouritesOf(IFormCollection form)
    {
        string key = form["username"] + "|" + form["brandid"];
        if (!Favourites.TryGetValue(key, out List<string[]> list)) Favourites[key] = list = new List<string[]>();
        return list;
    }

    IResult GetUserFavorite(IFormCollection form)
    {
        return Note(FavouritesOf(form).Select(f => Element("favorite", "id", f[0], "proid", f[1])));
    }

    IResult AddUserFavorite(IFormCollection form)
    {
        List<string[]> list = FavouritesOf(form);
        string proid = form["proid"].ToString();
        if (list.Any(f => f[1] == proid)) return Text("-1*该产品已经收藏过了");
        LastFavouriteId++;
        list.Add(new string[] { LastFavouriteId.ToString(), proid });
        return Text("1*" + LastFavouriteId);
    }

    IResult ContentFile(string path)
    {
        string file = ContentPath(path ?? "");
        if (file == null || !File.Exists(file)) return Results.NotFound();
        if (!new FileExtensionContentTypeProvider().TryGetContentType(file, out string type)) type = "application/octet-stream";
        return Results.Bytes(File.ReadAllBytes(file), type);
    }

    // The full path of a file under the content folder, or null if the path leaves it.
    string ContentPath(string relative)
    {
        string full = Path.GetFullPath(Path.Combine(ContentDir, relative));
        return full.StartsWith(ContentDir + Path.DirectorySeparatorChar) ? full : null;
    }
}
