/*
 * Keeps paired remotes under one HKEY_CURRENT_USER key, with one subkey per device holding Name
 * and Type values. Each subkey is named by the pairing id as 16 hex digits, and reads turn these
 * back into PairedDevice objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;

namespace TouchRemote.Core.Pairing
{
    /// <summary>
    /// A remote that completed pairing: its name and type as it gave them, and the pairing id it
    /// will log in with.
    /// </summary>
    public class PairedDevice
    {
        public PairedDevice(String name, String type, ulong pairingId)
        {
            Name = name;
            Type = type;
            PairingId = pairingId;
        }

        public String Name { get; }

        public String Type { get; }

        public ulong PairingId { get; }

        public override String ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The paired devices, kept in the user's registry so that they outlive the player.
    /// </summary>
    public static class PairedDevices
    {
        private const String KeyPath = @"Software\TouchRemote\PairedDevices";

        public static IList<PairedDevice> List
        {
            get
            {
                List<PairedDevice> devices = new List<PairedDevice>();
                // CreateSubKey opens the key or creates it if absent, so the first read on a clean
                // profile returns an empty list instead of failing.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                {
                    foreach (String id in key.GetSubKeyNames())
                    {
                        using (RegistryKey device = key.OpenSubKey(id))
                        {
                            // A missing Name falls back to the subkey's name, and a missing Type
                            // falls back to "". The subkey name is parsed as hex, so
                            // 00000000000000FF gives 255. A name that is not hex makes ulong.Parse
                            // throw and ends the whole read.
                            devices.Add(new PairedDevice((String)device.GetValue("Name", id), (String)device.GetValue("Type", ""),
                                ulong.Parse(id, NumberStyles.HexNumber, CultureInfo.InvariantCulture)));
                        }
                    }
                }
                return devices;
            }
        }

        public static void Add(PairedDevice device)
        {
            // X16 pads to 16 uppercase digits, so an id written here reads back unchanged above.
            // Adding the same id again overwrites its values.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath + @"\" + device.PairingId.ToString("X16")))
            {
                key.SetValue("Name", device.Name);
                key.SetValue("Type", device.Type);
            }
        }

        public static void ForgetDevice(PairedDevice device)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                // Passing false means an id with no subkey is simply ignored rather than raising
                // an error.
                key.DeleteSubKeyTree(device.PairingId.ToString("X16"), false);
            }
        }
    }
}
