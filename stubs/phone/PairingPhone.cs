// Stand-in for a phone whose remote app asks to pair: not a real device. It announces its name
// and pair code through service discovery with a 127.0.0.1 port, shows a PIN, and answers the
// player's /pair request: the paired device's record when the code matches, 404 when not.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ServiceDiscovery;

namespace Phone
{
    public sealed class PairingPhone : IDisposable
    {
        public const string ServiceType = "_touch-remote._tcp";

        private readonly TcpListener m_listener;
        private readonly IDisposable m_announcement;
        private readonly byte[] m_pairingId = new byte[8];

        public PairingPhone(string name, string pin)
        {
            Name = name;
            Pin = pin;
            byte[] code = new byte[8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(code);
                random.GetBytes(m_pairingId);
            }
            PairCode = BitConverter.ToString(code).Replace("-", "");
            m_listener = new TcpListener(IPAddress.Loopback, 0);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            new Thread(Serve) { IsBackground = true }.Start();
            m_announcement = DnsSd.Register(new ServiceRecord(PairCode, ServiceType, "127.0.0.1", Port,
                new Dictionary<string, string> { { "DvNm", name }, { "Pair", PairCode }, { "DvTy", "iPhone" } }));
        }

        public string Name { get; }
        public string Pin { get; }
        public string PairCode { get; }
        public int Port { get; }

        /// <summary>The service name of the player that paired, once one has.</summary>
        public string PairedWith { get; private set; }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    Answer(stream, request.Length > 1 ? request[1] : "");
                }
            }
        }

        private void Answer(Stream stream, string target)
        {
            int question = target.IndexOf('?');
            string path = question < 0 ? target : target.Substring(0, question);
            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in (question < 0 ? "" : target.Substring(question + 1)).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    query[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
            }
            string code;
            byte[] body = new byte[0];
            string status = "404 Not Found";
            if (path == "/pair" && query.TryGetValue("pairingcode", out code) && string.Equals(code, ExpectedCode(), StringComparison.OrdinalIgnoreCase))
            {
                string service;
                query.TryGetValue("servicename", out service);
                PairedWith = service;
                body = Tag("cmpa", Concat(Tag("cmpg", m_pairingId), Tag("cmnm", Encoding.UTF8.GetBytes(Name)), Tag("cmty", Encoding.UTF8.GetBytes("iPhone"))));
                status = "200 OK";
                Console.WriteLine("paired with " + service);
            }
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/x-dmap-tagged\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }

        /// <summary>MD5 of the pair code's ASCII bytes followed by each PIN digit as UTF-16LE.</summary>
        private string ExpectedCode()
        {
            List<byte> bytes = new List<byte>(Encoding.ASCII.GetBytes(PairCode));
            foreach (char digit in Pin)
            {
                bytes.Add((byte)digit);
                bytes.Add(0);
            }
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes.ToArray())).Replace("-", "");
            }
        }

        private static byte[] Tag(string name, byte[] data)
        {
            byte[] length = BitConverter.GetBytes(data.Length);
            Array.Reverse(length);
            return Concat(Encoding.ASCII.GetBytes(name), length, data);
        }

        private static byte[] Concat(params byte[][] parts)
        {
            MemoryStream all = new MemoryStream();
            foreach (byte[] part in parts)
            {
                all.Write(part, 0, part.Length);
            }
            return all.ToArray();
        }

        public void Dispose()
        {
            m_announcement.Dispose();
            m_listener.Stop();
        }

        /// <summary>Phone.exe [name] [pin]: asks to pair until standard input closes.</summary>
        private static void Main(string[] args)
        {
            string pin = args.Length > 1 ? args[1] : new Random().Next(10000).ToString("D4");
            using (PairingPhone phone = new PairingPhone(args.Length > 0 ? args[0] : "Phone", pin))
            {
                Console.WriteLine("{0} asks to pair on 127.0.0.1:{1}; PIN: {2}", phone.Name, phone.Port, phone.Pin);
                Console.WriteLine("(close standard input or press Ctrl+D to stop)");
                Console.CancelKeyPress += (sender, e) => phone.Dispose();
                while (Console.In.ReadLine() != null)
                {
                }
            }
        }
    }
}
