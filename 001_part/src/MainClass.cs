using System;
using System.Net;
using System.Net.Sockets;
class MainClass
{
    public static void Main(string[] args)
    {
        IPEndPoint ipep = new IPEndPoint(IPAddress.Parse(args.Length > 0 ? args[0] : "203.0.113.21"), 11000);
        Socket newsock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            newsock.Connect(ipep);
        }
        catch (SocketException)
        {
            Console.WriteLine("Unable to connect to server.");
            return;
        }
        while (true)
        {
            byte[] data = new byte[1024];
            int rec = newsock.Receive(data);
            if (rec == 0)
                break;
            string stringData = System.Text.Encoding.ASCII.GetString(data, 0, rec);
            Console.WriteLine(stringData);
        }
        newsock.Close();
    }
}
