// The host's part of the player: reads the settings, points the app at the server, opens scene
// Login and runs the engine loop with the console driver.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        string server = Environment.GetEnvironmentVariable("SERVER_URL") ?? "http://127.0.0.1:8080";
        LoginController.NetworkUrl = server.TrimEnd('/');
        LoginController.NetworkApi = LoginController.NetworkUrl + "/front/?m=api";
        GlobeClass.WebPath = LoginController.NetworkUrl + "/auth/";
        Console.WriteLine("data: " + Application.persistentDataPath + "  server: " + LoginController.NetworkUrl);
        SceneManager.LoadScene("Login");
        ConsoleDriver.Run(Console.In, Console.Out);
    }
}
