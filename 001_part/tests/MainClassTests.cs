using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class MainClassTests
{
    static string RunClient()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            MainClass.Main(new[] { "127.0.0.1" });
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void PrintsEachMessageUntilTheServerCloses()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 11000);
        listener.Start();
        Thread server = new Thread(() =>
        {
            using (Socket client = listener.AcceptSocket())
            {
                client.Send(Encoding.ASCII.GetBytes("first"));
                Thread.Sleep(200);
                client.Send(Encoding.ASCII.GetBytes("second"));
            }
            listener.Stop();
        });
        server.Start();

        string output = RunClient();

        server.Join();
        Assert.Equal("first" + Environment.NewLine + "second" + Environment.NewLine, output);
    }

    [Fact]
    public void ReportsWhenNoServerListens()
    {
        Assert.Equal("Unable to connect to server." + Environment.NewLine, RunClient());
    }
}
