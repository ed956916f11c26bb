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
    readonly Random random = new Random();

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
        StringBuilder sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><note>");
        foreach (KeyValuePair<string, int> pair in SceneUse)
            sb.Append("<scene id=\"" + SecurityElement.Escape(pair.Key) + "\" usenum=\"" + pair.Value + "\"/>");
        sb.Append("</note>");
        return Results.Text(sb.ToString(), "text/xml; charset=utf-8");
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
