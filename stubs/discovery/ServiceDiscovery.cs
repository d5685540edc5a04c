// Stand-in for the operating system's DNS service discovery: not the real thing. Services are
// announced as small files in one folder that every process on this machine shares, and browsing
// reads that folder; a service goes when its announcement is disposed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServiceDiscovery
{
    /// <summary>A service announced on this machine: its name, type, address and TXT record.</summary>
    public sealed class ServiceRecord
    {
        public ServiceRecord(string name, string type, string host, int port, IDictionary<string, string> txt)
        {
            Name = name;
            Type = type;
            Host = host;
            Port = port;
            Txt = new Dictionary<string, string>(txt);
        }

        public string Name { get; }
        public string Type { get; }
        public string Host { get; }
        public int Port { get; }
        public IDictionary<string, string> Txt { get; }
    }

    public static class DnsSd
    {
        /// <summary>The shared folder: $DNSSD_STANDIN_DIR, else one in the temporary folder.</summary>
        public static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("DNSSD_STANDIN_DIR");
                return string.IsNullOrEmpty(folder) ? Path.Combine(Path.GetTempPath(), "dnssd-standin") : folder;
            }
        }

        public static IDisposable Register(ServiceRecord record)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, Guid.NewGuid().ToString("N") + ".service");
            List<string> lines = new List<string> { record.Name, record.Type, record.Host, record.Port.ToString() };
            // Each TXT pair is written whatever its length, with no check, unlike DNS service
            // discovery, where each key=value string in a TXT record is limited to 255 bytes.
            lines.AddRange(record.Txt.Select(pair => pair.Key + "=" + pair.Value));
            File.WriteAllLines(path + ".tmp", lines);
            File.Move(path + ".tmp", path);
            return new Announcement(path);
        }

        public static List<ServiceRecord> Browse(string type)
        {
            List<ServiceRecord> found = new List<ServiceRecord>();
            if (!Directory.Exists(Folder))
            {
                return found;
            }
            foreach (string path in Directory.GetFiles(Folder, "*.service").OrderBy(p => File.GetCreationTimeUtc(p)))
            {
                string[] lines;
                try
                {
                    lines = File.ReadAllLines(path);
                }
                catch (IOException)
                {
                    continue;
                }
                if (lines.Length < 4 || lines[1] != type)
                {
                    continue;
                }
                Dictionary<string, string> txt = new Dictionary<string, string>();
                foreach (string line in lines.Skip(4))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        txt[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                found.Add(new ServiceRecord(lines[0], lines[1], lines[2], int.Parse(lines[3]), txt));
            }
            return found;
        }

        private sealed class Announcement : IDisposable
        {
            private readonly string m_path;

            public Announcement(string path)
            {
                m_path = path;
            }

            public void Dispose()
            {
                File.Delete(m_path);
            }
        }
    }
}
