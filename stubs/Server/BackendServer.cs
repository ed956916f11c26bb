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
    // username|brandid -> favourites: favourite id, product id
    public Dictionary<string, List<string[]>> Favourites = new Dictionary<string, List<string[]>>();
    public int LastFavouriteId = 0;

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
        app.StartAsync().Wait();
        server.App = app;
        server.Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
        server.Api = server.Url + "/front/?m=api";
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
                case "Get_Userfavorite": return GetUserFavorite(form);
                case "Add_Userfavorite": return AddUserFavorite(form);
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

    static IResult Note(IEnumerable<string> children)
    {
        return Results.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?><note>" + string.Concat(children) + "</note>", "text/xml; charset=utf-8");
    }

    IResult SceneUseList()
    {
        return Note(SceneUse.Select(pair => "<scene id=\"" + SecurityElement.Escape(pair.Key) + "\" usenum=\"" + pair.Value + "\"/>"));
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

    List<string[]> FavouritesOf(IFormCollection form)
    {
        string key = form["username"] + "|" + form["brandid"];
        if (!Favourites.TryGetValue(key, out List<string[]> list)) Favourites[key] = list = new List<string[]>();
        return list;
    }

    IResult GetUserFavorite(IFormCollection form)
    {
        return Note(FavouritesOf(form).Select(f => "<favorite id=\"" + f[0] + "\" proid=\"" + SecurityElement.Escape(f[1]) + "\"/>"));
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
