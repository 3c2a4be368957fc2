// Stand-in for the results server that Manager.SaveResults uploads to (see README.md): answers a
// POST of a well-formed XML document by storing the body as a file and replying "OK"; any other
// body gets another answer. It listens on 127.0.0.1 only, so a client reaches it as its proxy.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace TORRALIN.ResultsServer
{
    /// <summary>
    /// Accepts TCP connections on the loopback address and serves each one on its own background
    /// thread. It reads the request line, the headers and Content-Length bytes of body, and sends
    /// 100 Continue when the client asks for it. A POST body that parses as XML is stored as
    /// results-001.xml, results-002.xml and so on, and the client gets OK; anything else gets an
    /// error text. Both answers use status 200.
    /// </summary>
    public static class ResultsServer
    {
        private static int received;

        /// <summary>Starts answering on the port (0: any free one); stop the returned listener to end.</summary>
        public static TcpListener Start(int port, string folder)
        {
            Directory.CreateDirectory(folder);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client, folder)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') line.Append((char)b);
            return line.ToString();
        }

        private static void Serve(TcpClient client, string folder)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                string[] request = ReadLine(stream).Split(' ');
                int length = 0;
                bool expectContinue = false;
                for (string header = ReadLine(stream); header.Length > 0; header = ReadLine(stream))
                {
                    int colon = header.IndexOf(':');
                    if (colon < 0) continue;
                    string name = header.Substring(0, colon).Trim().ToLowerInvariant(), value = header.Substring(colon + 1).Trim();
                    if (name == "content-length") length = int.Parse(value);
                    if (name == "expect" && value.ToLowerInvariant() == "100-continue") expectContinue = true;
                }
                if (expectContinue) Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                var body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) break;
                    read += n;
                }

                string reply;
                if (request[0] != "POST")
                    reply = "ERROR: only POST is accepted";
                else
                {
                    try
                    {
                        string text = Encoding.UTF8.GetString(body);
                        new XmlDocument().LoadXml(text);
                        string file = Path.Combine(folder, "results-" + Interlocked.Increment(ref received).ToString("000") + ".xml");
                        File.WriteAllText(file, text);
                        Console.WriteLine("Stored " + file);
                        reply = "OK";
                    }
                    catch (XmlException e)
                    {
                        reply = "ERROR: not a well-formed XML document: " + e.Message;
                    }
                }
                byte[] content = Encoding.UTF8.GetBytes(reply);
                Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(content, 0, content.Length);
            }
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>ResultsServer PORT FOLDER: answers until it is stopped.</summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: ResultsServer PORT FOLDER");
                return 2;
            }
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("Results server on 127.0.0.1:" + args[0] + ", storing into " + Path.GetFullPath(args[1]));
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
