/*
 * Builds a per-machine identifier from three pieces, each read with failures swallowed: the
 * motherboard serial number (or its Tag when the serial is empty) from WMI, the first network
 * adapter MAC address from WMI, and the "SoftwareType" registry value under
 * HKLM\SOFTWARE\Microsoft. The pieces are joined with underscores and cached in a static field.
 * Each request returns that cached value passed through VMCommon.VMStringCipher.Encrypt.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Linq;
using System.Management;


namespace VWChecker
{
    public class VMDeviceId
    {
        /// <summary>
        /// Cache for the joined plain-text identifier. It is set once per process on the first
        /// accepted call and reused afterwards. Even when all three parts are empty, the joined
        /// value "__" is non-empty, so it is still cached.
        /// </summary>
        private static String sDeviceId = String.Empty;

        public static String getDeviceId(String uniqueconstant)
        {
            // Any argument other than the expected constant gets null, and the identifier is not
            // built.
            if (uniqueconstant != "<UNIQUE_CONSTANT>")
            {
                return null;
            }

            if (String.IsNullOrEmpty(sDeviceId))
            {
                // For example, serial "ABC123", MAC "00:11:22:33:44:55" and registry value "X"
                // give "ABC123_00:11:22:33:44:55_X".
                sDeviceId = String.Concat(VMDeviceId.mboardid(), "_", VMDeviceId.MACAddress(), "_", VMDeviceId.WINId());
            }

            // Only the plain value is cached, so Encrypt runs again on every call.
            return VMCommon.VMStringCipher.Encrypt(sDeviceId, "_");
        }

        /// <summary>
        /// Scans the instances of a WMI class and returns WMIProperty from the first instance whose
        /// WMIPart value reads "BaseBoard". It returns an empty string when no instance qualifies.
        /// An exception while reading WMIProperty is swallowed, and the scan moves on to the next
        /// instance.
        /// </summary>
        private static String WMIStringSearch(String WMIClass, String WMIProperty, String WMIPart)
        {
            String result;
            String strData = String.Empty;

            ManagementObjectCollection.ManagementObjectEnumerator mngObjCol = (new ManagementClass(WMIClass).GetInstances().GetEnumerator());
            try
            {
                while (mngObjCol.MoveNext())
                {
                    ManagementObject managementObject = (ManagementObject)mngObjCol.Current;
                    bool flag = managementObject[WMIPart].ToString() == "BaseBoard";
                    if (flag && strData == "")
                    {
                        try
                        {
                            strData = managementObject[WMIProperty].ToString();
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
            }
            finally
            {
                bool flag = mngObjCol != null;
                if (flag)
                {
                    mngObjCol.Dispose();
                }
            }
            result = strData;

            return result;
        }

        /// <summary>
        /// Returns WMIProperty from the first instance of the WMI class where it can be read. A
        /// null property makes ToString throw, which is caught, so that instance is skipped. If
        /// every read fails or there are no instances, the result is an empty string.
        /// </summary>
        private static String WMIIntSearch(String WMIClass, String WMIProperty)
        {
            String result;
            String strData = String.Empty;
            using (ManagementObjectCollection.ManagementObjectEnumerator mngObjCol = new ManagementClass(WMIClass).GetInstances().GetEnumerator())
            {

                while (mngObjCol.MoveNext())
                {
                    ManagementObject managementObject = (ManagementObject)mngObjCol.Current;
                    if (strData == "")
                    {
                        try
                        {
                            strData = managementObject[WMIProperty].ToString();
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            result = strData;


            return result;
        }

        /// <summary>
        /// Serial number is tried first, and the Tag property is used only when no serial could be
        /// read.
        /// </summary>
        private static String mboardid()
        {
            
            try
            {
                String sctag = ("Win32_BaseBoard").ToString();
                String stresult = WMIIntSearch(sctag, "SerialNumber");
                if (stresult == "")
                {
                    stresult = WMIIntSearch(sctag, "Tag");
                }
                return stresult;
            }
            catch
            {
                return "";
            }
        }

        private static String MACAddress()
        {
            try
            {
                // Many adapter configurations have no MAC address, so the null-skipping in
                // WMIIntSearch makes this the first adapter that has one.
                return WMIIntSearch("Win32_NetworkAdapterConfiguration", "MacAddress");
            }
            catch
            {
                return "";
            }
        }

        private static String WINId()
        {
            try
            {
                RegistryKey localmachine = null, localmachine2 = null;
                String stresult = string.Empty;

                // Opens the registry view that matches the OS bitness, so a 32-bit process on
                // 64-bit Windows still reads the 64-bit hive instead of the redirected one.
                if(Environment.Is64BitOperatingSystem == true)
                {
                    localmachine2 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    using (RegistryKey registryKey = localmachine2.OpenSubKey("SOFTWARE\\Microsoft", RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        stresult = (String)registryKey.GetValue("SoftwareType", string.Empty);
                        localmachine2.Close();
                        localmachine2.Dispose();
                        registryKey.Dispose();
                    }
                }
                else
                {
                    localmachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    using (RegistryKey registryKey = localmachine.OpenSubKey("SOFTWARE\\Microsoft", RegistryKeyPermissionCheck.ReadSubTree))
                    {
                        stresult = (String)registryKey.GetValue("SoftwareType", string.Empty);
                        localmachine.Close();
                        localmachine.Dispose();
                        registryKey.Dispose();
                    }
                }

                return stresult;
            }
            catch
            {
                return "";
            }
        }
    }
}
