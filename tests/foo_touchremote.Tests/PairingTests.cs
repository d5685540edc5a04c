/*
 * Tests pairing against a PairingPhone, which advertises a name and PIN under a pair code. Find
 * browses the advertised remotes and picks the phone's own by that code. Pair sends the PIN and a
 * service name. On success, the phone records the service and the device is stored in
 * PairedDevices until ForgetDevice removes it. A wrong or malformed PIN throws PairingException
 * and leaves both the phone and the stored list unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Phone;
using TouchRemote.Core.Pairing;
using Xunit;

namespace foo_touchremote.Tests
{
    public unsafe class PairingTests
    {
        private static PairingRemote Find(PairingPhone phone)
        {
            // Single throws if no remote, or more than one, has this pair code.
            return Pairing.Browse().Single(r => r.PairCode == phone.PairCode);
        }

        [Fact]
        public void PairingWithTheRightPinStoresTheDeviceUntilItIsForgotten()
        {
            // Both pairing tests set this variable to the same temp folder before a phone is
            // created.
            Environment.SetEnvironmentVariable("DNSSD_STANDIN_DIR", Path.Combine(Path.GetTempPath(), "dnssd-test"));
            using (PlayerSession player = new PlayerSession())
            using (PairingPhone phone = new PairingPhone("Kitchen phone", "4711"))
            {
                // The service name is the DatabaseId written as 16 upper-case hex digits. The
                // phone's PairedWith must match it afterwards.
                string service = ManagedHost.Instance.DatabaseId.ToString("X16");
                PairingRemote remote = Find(phone);
                Assert.Equal("Kitchen phone", remote.Name);

                PairedDevice device = Pairing.Pair(remote, "4711", service);
                Assert.Equal(service, phone.PairedWith);
                PairedDevice stored = PairedDevices.List.Single(d => d.PairingId == device.PairingId);
                Assert.Equal("Kitchen phone", stored.Name);
                // The stored device type is "iPhone" for this phone.
                Assert.Equal("iPhone", stored.Type);

                PairedDevices.ForgetDevice(stored);
                Assert.DoesNotContain(PairedDevices.List, d => d.PairingId == device.PairingId);
            }
        }

        [Fact]
        public void AWrongOrMalformedPinStoresNothing()
        {
            Environment.SetEnvironmentVariable("DNSSD_STANDIN_DIR", Path.Combine(Path.GetTempPath(), "dnssd-test"));
            using (PairingPhone phone = new PairingPhone("Hall phone", "1234"))
            {
                PairingRemote remote = Find(phone);
                int count = PairedDevices.List.Count;

                // A PIN with a non-digit and a PIN that is well formed but wrong both throw.
                // Neither one pairs the phone or adds a stored device.
                Assert.Throws<PairingException>(() => Pairing.Pair(remote, "12a", "0000000000000001"));
                Assert.Null(phone.PairedWith);
                Assert.Throws<PairingException>(() => Pairing.Pair(remote, "4321", "0000000000000001"));
                Assert.Null(phone.PairedWith);
                Assert.Equal(count, PairedDevices.List.Count);
            }
        }

        [Fact]
        public void TheDatabaseIdIsMadeOnceAndKept()
        {
            using (PlayerSession player = new PlayerSession())
            {
                long first = ManagedHost.Instance.DatabaseId;
                // Quit and Start run within the same profile folder, so the id made on the first
                // start is read back rather than made again.
                Module1.OnManagedQuit(null);
                player.Start();
                Assert.Equal(first, ManagedHost.Instance.DatabaseId);
            }
        }
    }
}
