// Replacement for the app's PHP backend, its host: runs BackendServer on SERVER_PORT, serving the content folder SERVER_CONTENT.
public class Program
{
    public static void Main(string[] args)
    {
        int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SERVER_PORT") ?? "8080");
        string content = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SERVER_CONTENT") ?? "./content";
        BackendServer server = BackendServer.Start(port, content);
        Console.WriteLine("Backend replacement on " + server.Url);
        // Blocks until Ctrl+C or SIGTERM stops the host.
        server.App.WaitForShutdown();
    }
}
