using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ServiceDiscovery;

namespace TouchRemote.Core.Pairing
{
    /// <summary>A remote asking to pair, as service discovery found it.</summary>
    public class PairingRemote
    {
        public PairingRemote(String name, String pairCode, String host, int port)
        {
            Name = name;
            PairCode = pairCode;
            Host = host;
            Port = port;
        }

        public String Name { get; }
        public String PairCode { get; }
        public String Host { get; }
        public int Port { get; }

        public override String ToString()
        {
            return Name;
        }
    }

    public class PairingException : Exception
    {
        public PairingException(String message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// The player's side of pairing: the remote announces a name and pair code and shows a PIN;
    /// the player proves it knows the PIN by sending the MD5 of both, and the remote answers with
    /// the device's record.
    /// </summary>
    public static class Pairing
    {
        public const String ServiceType = "_touch-remote._tcp";

        public static List<PairingRemote> Browse()
        {
            return DnsSd.Browse(ServiceType)
                .Where(r => r.Txt.ContainsKey("Pair"))
                .Select(r => new PairingRemote(r.Txt.ContainsKey("DvNm") ? r.Txt["DvNm"] : r.Name, r.Txt["Pair"], r.Host, r.Port))
                .ToList();
        }

        /// <summary>
        /// MD5, in hex, of the pair code's ASCII bytes followed by each PIN digit as UTF-16LE.
        /// </summary>
        public static String PairingCode(String pairCode, String pin)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(pairCode).Concat(Encoding.Unicode.GetBytes(pin)).ToArray();
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", "");
            }
        }

        /// <summary>
        /// Pairs with the remote and stores the device. A PIN that is not four digits is refused
        /// before the remote is asked; a PIN the remote refuses stores nothing.
        /// </summary>
        public static PairedDevice Pair(PairingRemote remote, String pin, String serviceName)
        {
            if (pin == null || !Regex.IsMatch(pin, "^[0-9]{4}$"))
            {
                throw new PairingException("The PIN is the four digits the remote shows.");
            }
            String url = String.Format("http://{0}:{1}/pair?pairingcode={2}&servicename={3}", remote.Host, remote.Port, PairingCode(remote.PairCode, pin), serviceName);
            byte[] body;
            try
            {
                using (WebClient client = new WebClient())
                {
                    body = client.DownloadData(url);
                }
            }
            catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.NotFound)
            {
                throw new PairingException("The remote refused the PIN.");
            }
            Dictionary<String, byte[]> fields = ReadContainer(body, "cmpa");
            if (!fields.ContainsKey("cmpg") || fields["cmpg"].Length != 8)
            {
                throw new PairingException("The remote's answer holds no pairing id.");
            }
            byte[] id = (byte[])fields["cmpg"].Clone();
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(id);
            }
            PairedDevice device = new PairedDevice(Text(fields, "cmnm", remote.Name), Text(fields, "cmty", ""), BitConverter.ToUInt64(id, 0));
            PairedDevices.Add(device);
            return device;
        }

        private static String Text(Dictionary<String, byte[]> fields, String tag, String fallback)
        {
            byte[] value;
            return fields.TryGetValue(tag, out value) ? Encoding.UTF8.GetString(value) : fallback;
        }

        /// <summary>
        /// The fields of a DMAP container: a 4-letter tag, a 4-byte big-endian length, the data.
        /// </summary>
        private static Dictionary<String, byte[]> ReadContainer(byte[] data, String container)
        {
            Dictionary<String, byte[]> fields = new Dictionary<String, byte[]>();
            if (data.Length < 8 || Encoding.ASCII.GetString(data, 0, 4) != container)
            {
                throw new PairingException("The remote's answer is no " + container + " container.");
            }
            int end = Math.Min(data.Length, 8 + ReadLength(data, 4));
            for (int at = 8; at + 8 <= end;)
            {
                int length = ReadLength(data, at + 4);
                if (length < 0 || at + 8 + length > end)
                {
                    throw new PairingException("The remote's answer is cut short.");
                }
                byte[] value = new byte[length];
                Array.Copy(data, at + 8, value, 0, length);
                fields[Encoding.ASCII.GetString(data, at, 4)] = value;
                at += 8 + length;
            }
            return fields;
        }

        private static int ReadLength(byte[] data, int at)
        {
            return (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
        }
    }
}
