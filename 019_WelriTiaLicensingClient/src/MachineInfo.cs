/*
 * Builds a machine fingerprint: a SHA-256 hash of the BIOS UUID, the sorted MAC list, the machine
 * name and the user name, joined by commas. MAC addresses come from the StandardCimv2 adapter
 * class. It falls back to Win32_NetworkAdapter when that namespace is missing, and to
 * NetworkInterface enumeration when no list was obtained. The lists are sorted, so enumeration
 * order does not change the hash. Most failures are swallowed and turn into null components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;

namespace WelriTia.Licensing.Client
{    
    public static class MachineInfo 
    {
        // Exclude wireless MAC addresses when identifying the machine?
        private const bool ExcludeWirelessMacs = true;
        // Exclude non-physical MAC addresses (e.g. random virtual network adapters) when identifying the machine?
        private const bool ExcludeNonPhysicalMacs = true;

        // Gets a unique hash reflecting similarities or differencess between one machine and another. Sensitive to moderate
        // hardware changes, such as network card updates, usernames and machine names.
        public static string GetMachineHash()
        {
            // String concatenation turns a null part into an empty string. For example, a failed
            // UUID query gives ",<macs>,<machine>,<user>" instead of throwing.
            return StringCipher.CreateSHA256(
                GetMachineUUID() + "," +
                GetMacAddresses() + "," +
                Environment.MachineName + "," +
                Environment.UserName);
        }
        
        // Gets the machine UUID from the motherboard/system BIOS. Extremely sensitive to most hardware upgrades,
        // including motherboard upgrades. Use with caution.
        public static string GetMachineUUID()
        {
            var className = "Win32_ComputerSystemProduct";
            var wmiProperty = "UUID";
            var lst = new List<string>();
            try
            {
                using (var mc = new ManagementObjectSearcher("SELECT " + wmiProperty + " FROM " + className))
                using (var moc = mc.Get())
                foreach (var mo in moc)
                    try
                    {
                        if (mo[wmiProperty] is string val) lst.Add(val);
                    }
                    finally
                    {
                        mo.Dispose();
                    }
            }
            catch
            {
            }

            // Sorting keeps the joined string stable when several UUIDs are returned. An empty
            // list yields null.
            lst.Sort();
            return lst is {Count: > 0} ? String.Join(",", lst.ToArray()) : null;
        }

        public static string GetMacAddresses()
        {
            List<string> result = null;
            try
            {
                result = GetMacAddressesUsingCimV2();
            }
            catch (ManagementException mgmt_ex)
            {
                if(mgmt_ex.ErrorCode == ManagementStatus.InvalidNamespace)
                {
                    try
                    {
                        result = GetMacAddressesUsingWmi();
                    }
                    catch { }
                }

            }
            catch { }

            // Only null triggers this fallback. An empty list from either WMI route is kept, so
            // the fallback runs when the CimV2 query fails with anything other than an
            // invalid-namespace ManagementException.
            if(result == null)
            {
                try
                {
                    result = NetworkInterface.GetAllNetworkInterfaces().
                        Where(x => !ExcludeNonPhysicalMacs || x.NetworkInterfaceType != NetworkInterfaceType.Wireless80211).       // Exclude Wireless
                        Select(x => x.GetPhysicalAddress().ToString()).                                                             // Read Physical MAC Addresses
                        Where(x => x != "000000000000").                                                                            // Filter out empty ones
                        Select((x) => FormatMacAddress(x)).ToList();                                                                // Format them nicely

                }
                catch { }
            }

            // Sorting removes any dependence on adapter enumeration order before the list is
            // joined.
            if (result != null) result.Sort();

            return result is {Count: > 0} ? String.Join(",", result.ToArray()) : null;
        }

        internal static List<string> GetMacAddressesUsingWmi()
        {
            var result = new List<string>();
            try
            {

                using (var mc = new ManagementObjectSearcher("select MACAddress, PhysicalAdapter from Win32_NetworkAdapter"))
                using (var moc = mc.Get())
                    foreach (var mo in moc)
                        try
                        {
                            // Filter out virtual adapters:
                            if (!(bool) mo["PhysicalAdapter"]) continue;
                            var mac = (string) mo["MACAddress"];
                            if (!String.IsNullOrEmpty(mac)) result.Add(mac);
                        }
                        finally
                        {
                            mo.Dispose();
                        }
            }
            catch
            {
            }

            return result;
        }

        internal static List<string> GetMacAddressesUsingCimV2()
        {
            var result = new List<string>();

            // Errors from creating or enumerating the class are not caught here. They reach
            // GetMacAddresses, which uses them to pick a fallback.
            using (var ncls = new ManagementClass("root/StandardCimv2", "MSFT_NetAdapter", new ObjectGetOptions()))
                foreach(var mo in ncls.GetInstances())
                {
                    try
                    {
                        if (!(bool)mo["ConnectorPresent"]) continue;    // MSFT: If connector is missing, it's a virtual adapter
                        if ((uint)mo["NdisPhysicalMedium"] == 9) continue; // Virtual, see: http://msdn.microsoft.com/en-us/library/windows/hardware/ff569473.aspx

                        if (mo["PermanentAddress"] is string mac)
                        {
                            // Permanent addresses are normalized to colon-separated pairs before
                            // they are collected.
                            mac = FormatMacAddress(mac);
                            result.Add(mac);
                        }
                    } 
                    finally
                    {
                        mo.Dispose();
                    }
                }
            
            return result;

        }

        internal static string FormatMacAddress(string input)
        {
            // Only 12- or 16-character inputs are split. Example: "001A2B3C4D5E" becomes
            // "00:1A:2B:3C:4D:5E", while a value that already has separators is returned
            // unchanged.
            if (input.Length != 12 && input.Length != 16) return input;

            var partSize = 2;
            var parts = Enumerable.Range(0, input.Length / partSize).Select(x =>
                input.Substring(x * partSize, partSize));
            return String.Join(":", parts.ToArray());
        }
    }
}
