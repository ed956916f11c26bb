// Stand-in for the SMS gateway that the backend sends codes through: prints each message and keeps it.
public class Sms
{
    // number, text
    public List<string[]> Sent = new List<string[]>();

    public void Send(string number, string text)
    {
        Sent.Add(new string[] { number, text });
        Console.WriteLine("[SMS] " + number + ": " + text);
    }
}
