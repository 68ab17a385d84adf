/*
 * Manages one shared license object per process. It reads this machine's hardware identifiers,
 * checks a stored activation record or a trial record, contacts a server for activation and online
 * checks, and reports results through message boxes and a purchase prompt.
 * License(applicationName, productName) must run first, because the parameterless License() and
 * most instance methods go through the static instance it creates. checkProductLicense leads to
 * isValidProductLicense and then to IsLicense, which sets licensetype as a side effect that the
 * callers then branch on. ActivateLicense writes either a trial record or an activation record,
 * and IsLicense later reads that record back. All message text, separators and cipher arguments
 * come from GetResourceString by numeric id.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Windows.Forms;

namespace VWChecker
{
    public class VWLicense
    {
        /// <summary>
        /// Trial length in days written into a new trial record. IsLicense and ActivateLicense
        /// overwrite it with the day count read from, or written to, storage.
        /// </summary>
        private int no_of_days = 15;
        private string application_Name;
        private string product_name;
        private string product_version;
        /// <summary>
        /// Days remaining, computed by IsLicense from the stored trial record. It may go negative,
        /// which is why the property clamps it.
        /// </summary>
        private int no_of_days_left;

        /// <summary>
        /// These three hardware identifiers are filled by the constructor and compared field by
        /// field, in this order, in ValidateDeviceId.
        /// </summary>
        private string ProcessorId;
        private string DiskserialNumberKey;
        private string VolumeSerialNo;
        private bool fromBatch;

        public static StringBuilder logStringBuilder = new StringBuilder();
        /// <summary>
        /// The single instance returned by both License overloads. Instance methods reach it
        /// through License() rather than this, so they only work once it exists.
        /// </summary>
        private static VWLicense license;
        public enum licenseType { Unknown, Trial, Full, Batch, Limited }
        private licenseType licensetype;
        /// <summary>
        /// The application and product names joined by resource 1682. showPurchaseMessage chooses
        /// what to open by comparing this value.
        /// </summary>
        private string applicationProductName;

        /// <summary>
        /// Intialize the license with license manager and product nameinformation
        /// </summary>
        /// <param name="applicationName">This is product vendor name, case sensitive</param>
        /// <param name="productName">This is product name,case sensitive</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private VWLicense(string applicationName, string productName)
        {
            // Any failure is swallowed, such as a device id lookup error or a split that yields
            // fewer than three parts. Fields assigned before the failing step keep their values,
            // later ones stay null, and licensetype stays Unknown as the enum's default.
            try
            {
                application_Name = applicationName;
                product_name = productName;
                applicationProductName = applicationName + GetResourceString(1682) + productName;
                product_version = AppVersions.getVersion(applicationName + GetResourceString(1682) + productName);
                // Resource 1126 serves both as the Decrypt argument and as the split separator.
                // The decrypted id must hold the processor, volume and disk identifiers in that
                // order.
                string[] sr_device_Info = VMCommon.VMStringCipher.Decrypt(VMDeviceId.getDeviceId(GetResourceString(1050)), GetResourceString(1126)).Split(new string[] { GetResourceString(1126) }, StringSplitOptions.None);
                ProcessorId = sr_device_Info[0];
                VolumeSerialNo = sr_device_Info[1];
                DiskserialNumberKey = sr_device_Info[2];
                licensetype = licenseType.Unknown;
                fromBatch = false;
            }
            catch{}
        }


        public bool FromBatch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return fromBatch; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { fromBatch = value; }
        }

        public string ApplicationProductName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return applicationProductName; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { applicationProductName = value; }
        }

        public int No_of_days_left
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { if (no_of_days_left > 0)return no_of_days_left; else return 0; }
        }
        public string AppliactionName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return application_Name; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { application_Name = value; }
        }
        public string ProductName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return product_name; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { product_name = value; }
        }
        public string ProductVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return product_version; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { product_version = value; }
        }


        /// <summary>
        /// returns the license key type
        /// </summary>
        public licenseType LicenseType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return licensetype; }
        }

        /// <summary>
        /// Create a refrence to the license
        /// </summary>
        /// <param name="applicationName">The name of the application</param>
        /// <param name="productName">The name of the product</param>
        /// <returns>returns the license object</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static VWLicense License(string applicationName, string productName)
        {
            // The first call creates the instance. Later calls return it and ignore their
            // arguments, so names passed after the first call never take effect.
            if (license == null)
                return license = new VWLicense(applicationName, productName);
            else
                return license;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static VWLicense License()
        {
                // Returns null until the two-argument overload has run. Callers below would then
                // throw inside their try blocks and fall to their catch results.
                return license;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool checkProductLicense()
        {
            return isValidProductLicense();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool VerifyOnlineLicense()
        {
            // Full licenses skip the online check and return true at the end.
            licenseType currentType = License().LicenseType;
            try
            {
                if (currentType != licenseType.Full)
                {
                    System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();
                    string host = GetResourceString(1688);
                    byte[] buffer = new byte[32];
                    int timeout = 1000;
                    System.Net.NetworkInformation.PingOptions pingOptions = new System.Net.NetworkInformation.PingOptions();
                    // Pings with a 1000 ms timeout and a zeroed 32-byte buffer. A failed ping
                    // returns true, the same as a passing check, and an exception from Send
                    // reaches the catch below with the same result.
                    System.Net.NetworkInformation.PingReply reply = pingSender.Send(host, timeout, buffer, pingOptions);
                    if (reply.Status != System.Net.NetworkInformation.IPStatus.Success)
                    {
                        return true;
                    }
                    System.Net.WebClient wc = new System.Net.WebClient();
                    string filePath = License().AppliactionName + GetResourceString(1682) + License().ProductName;
                    string deviceId = VMCommon.VMStringCipher.Decrypt(VMDeviceId.getDeviceId(GetResourceString(1050)), GetResourceString(1126));
                    // The query is built from resource pieces, the joined names, the enum name of
                    // the current type (for example Trial) and the decrypted device id. A null
                    // response becomes empty and so counts as passing.
                    string response = wc.DownloadString(string.Concat(new object[] { GetResourceString(1730), filePath, GetResourceString(1892), currentType, GetResourceString(1922), deviceId })) ?? "";
                    // Only a response equal to resource 1946, ignoring case, rejects the license,
                    // shows a message and the purchase prompt, and returns false.
                    if (!response.Equals(GetResourceString(1946), StringComparison.OrdinalIgnoreCase))
                        return true;
                    MessageBox.Show(GetResourceString(1960), GetResourceString(2092));
                    showPurchaseMessage();
                    return false;
                }
            }
            catch { }
            return true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool isValidProductLicense()
        {
            try
            {
                // IsLicense sets licensetype, so every type test below depends on it having run
                // first.
                if (License().IsLicense())
                {
                    if (License().LicenseType == licenseType.Trial)
                    {
                        int dateInDays;
                        // A specific warning is shown at exactly 3, 2 or 1 days left, and any
                        // count below 4 also shows the purchase prompt. The trial still returns
                        // true.
                        dateInDays = License().No_of_days_left;
                        if (dateInDays == 3)
                        {
                            MessageBox.Show(GetResourceString(2132), GetResourceString(2282), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else if (dateInDays == 2)
                        {
                            MessageBox.Show(GetResourceString(2310), GetResourceString(2282), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else if (dateInDays == 1)
                        {
                            MessageBox.Show(GetResourceString(2456), GetResourceString(2282), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        if (dateInDays < 4)
                        {
                            showPurchaseMessage();
                        }
                        return true;
                    }
                    if (License().LicenseType == licenseType.Full)
                    {
                        return true;
                    }
                    if (License().LicenseType == licenseType.Batch)
                    {
                        return true;
                    }
                    // Reached when IsLicense passed but the type is Unknown or Limited, which this
                    // method treats as invalid.
                    MessageBox.Show(GetResourceString(2600), GetResourceString(2734));
                    return false;
                }

                // A trial that ran out: IsLicense sets Trial before returning false when no days
                // are left.
                if (License().LicenseType == licenseType.Trial)
                {
                    MessageBox.Show(GetResourceString(2774), GetResourceString(2282), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    showPurchaseMessage();
                    return false;
                }
                // Full or Batch here means the activation record decoded and validateProudct
                // assigned a type, but a name comparison failed.
                if (License().LicenseType == licenseType.Full || License().LicenseType == licenseType.Batch)
                {
                    MessageBox.Show(GetResourceString(2940), GetResourceString(3096));
                    return false;
                }
                MessageBox.Show(GetResourceString(2600), GetResourceString(3158));
                return false;
            }
            catch{}
            // Any exception counts as an invalid license.
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void showPurchaseMessage()
        {
            try
            {
                // Reads the static field directly, so a missing instance throws and is swallowed
                // by the outer catch.
                string productandapplication = VWLicense.license.ApplicationProductName;
                DialogResult result1 = MessageBox.Show(GetResourceString(3198), GetResourceString(3382), MessageBoxButtons.YesNo);
                // Answering No leaves without opening anything.
                if (result1 == DialogResult.Yes)
                {
                    // Each matching value opens its own resource string through Process.Start, and
                    // start failures are swallowed. When no earlier comparison matched and the
                    // value equals resource 88 or 978, nothing opens.
                    if (productandapplication == GetResourceString(16))
                    {
                        try
                        {
                            Process.Start(GetResourceString(3400));
                            return;
                        }
                        catch
                        {
                            return;
                        }
                    }
                    else if (productandapplication != GetResourceString(88))
                    {
                        if (productandapplication == GetResourceString(392))
                        {
                            try
                            {
                                Process.Start(GetResourceString(3586));
                                return;
                            }
                            catch
                            {
                                return;
                            }
                        }
                        else if (productandapplication == GetResourceString(444))
                        {
                            try
                            {
                                Process.Start(GetResourceString(3770));
                                return;
                            }
                            catch
                            {
                                return;
                            }
                        }
                        else if (productandapplication == GetResourceString(240))
                        {
                            try
                            {
                                Process.Start(GetResourceString(3954));
                                return;
                            }
                            catch
                            {
                                return;
                            }
                        }
                        else if (productandapplication != GetResourceString(978))
                        {
                            if (productandapplication == GetResourceString(614))
                            {
                                try
                                {
                                    Process.Start(GetResourceString(4140));
                                }
                                catch
                                {
                                }
                                return;
                            }
                            else
                            {
                                try
                                {
                                    Process.Start(GetResourceString(4324));
                                }
                                catch
                                {
                                }
                                return;
                            }
                        }
                    }
                }
            }
            catch { }

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool IsLicense()
        {
            try
            {
                // Tryme runs twice here. When storage throws, it returns resource 4538 rather than
                // null, and that value then goes through decryption like a stored record.
                if (Tryme() != null)
                {
                    // The record decrypts to the raw device id and the server key joined by 4472,
                    // which is the format ActivateLicense writes.
                    string[] info = VMCommon.VMStringCipher.Decrypt(Tryme(), GetResourceString(4472)).Split(new string[] { GetResourceString(4472) }, StringSplitOptions.None);
                    if (validate(info))
                        return true;
                    return false;
                }
                else
                {
                    // With no activation record, the method falls back to a trial record kept
                    // under a key derived from the joined names.
                    LicenseData.LicenseStorage storage = new LicenseData.LicenseStorage();
                    string regKey = CommonFiles.productNameForReg.getstring(License().AppliactionName + GetResourceString(1682) + License().ProductName);
                    string regdata;
                    string[] info;

                    regdata = storage.SYD4E2beG(regKey);
                    if (regdata != null)
                    {
                        info = VMCommon.VMStringCipher.Decrypt(regdata, GetResourceString(4512)).Split(new string[] { GetResourceString(4512) }, StringSplitOptions.None);
                        DateTime store;
                        store = Convert.ToDateTime(info[0]);
                        // Convert.ToInt32 rounds TotalDays to the nearest whole number, with ties
                        // to even: 10.5 days gives 10 and 9.5 also gives 10, so a 15-day record
                        // leaves 5 either way.
                        int passedDays = Convert.ToInt32((DateTime.Now - store).TotalDays);
                        no_of_days = Convert.ToInt32(info[1]);
                        no_of_days_left = no_of_days - passedDays;
                        licensetype = licenseType.Trial;
                        // Zero or negative days means expired. licensetype is already Trial, so
                        // the caller shows the trial-expired message.
                        if (no_of_days_left <= 0)
                            return false;
                        return true;
                    }
                    else
                    {
                        DateTime startis = DateTime.Now;
                        // The start time is written with DateTime.ToString and read back with
                        // Convert.ToDateTime, so the round trip depends on both sides using the
                        // same culture settings.
                        storage.ONNqRjJU8(regKey, VMCommon.VMStringCipher.Encrypt(startis.ToString() + GetResourceString(4512) + no_of_days, GetResourceString(4512)));
                        licensetype = licenseType.Trial;
                        return true;
                    }
                }
            }
            catch{}
            return false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string Tryme()
        {
            try
            {
                string key = License().AppliactionName + GetResourceString(1682) + License().ProductName;
                // Returns the activation record stored under the joined names, as written by
                // gX1TgRAVC in ActivateLicense.
                return new LicenseData.LicenseStorage().FiPt6peEF(key);
            }
            catch
            {
                return GetResourceString(4538);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool validate(string[] info)
        {
            // Short-circuit evaluation means validateProudct, and with it its type assignment,
            // runs only when the device check passes. On a device mismatch, licensetype keeps its
            // earlier value.
            if (ValidateDeviceId(info[0]) && validateProudct(info[1]))
                return true;
            return false;
        }



    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public bool ValidateDeviceId(string deviceInfo)
        {
            // Field 0 of the record is still the raw value from getDeviceId, so it is decrypted
            // here just as in the constructor. Fewer than three parts throws
            // IndexOutOfRangeException, which IsLicense catches.
            string[] d = VMCommon.VMStringCipher.Decrypt(deviceInfo, GetResourceString(1126)).Split(new string[] { GetResourceString(1126) }, StringSplitOptions.None);
            if (d[0] == this.ProcessorId)
            {
                if (d[1] == this.VolumeSerialNo)
                {
                    return d[2] == this.DiskserialNumberKey;
                }
            }
            return false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool validateProudct(string licensekey)
        {
            // The key decrypts to at least three fields: application name, product name and type.
            // Type resource 4604 maps to Full and 4616 to Batch.
            string[] part = VMCommon.VMStringCipher.Decrypt(licensekey, GetResourceString(4570)).Split(new string[] { GetResourceString(4570) }, StringSplitOptions.None);
            string selecttype;
            selecttype = part[2];
            // The type is assigned before the name checks, so a key for another product still
            // leaves Full or Batch set. That choice selects the failure message in
            // isValidProductLicense.
            if (selecttype == GetResourceString(4604))
            {
                licensetype = licenseType.Full;
            }
            else if (selecttype == GetResourceString(4616))
            {
                licensetype = licenseType.Batch;
            }
            else
            {
                licensetype = licenseType.Unknown;
            }
            if (part[0] != this.application_Name)
            {
                return false;
            }
            else if (part[1] != this.product_name)
            {
                return false;
            }
            else
            {
                // With both names matching, the key is valid only for the two recognized types.
                if (part[2] == GetResourceString(4604))
                {
                    return true;
                }
                return part[2] == GetResourceString(4616);
            }
        }

        //For activation

        //returns the license type from key
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string afk(string _regDevkey)
        {
            // Field 2 is the type text, which ActivateLicense compares against enum names such as
            // Limited.
            string[] _print = VMCommon.VMStringCipher.Decrypt(_regDevkey, GetResourceString(4570)).Split(new string[] { GetResourceString(4570) }, StringSplitOptions.None);
            return _print[2];
        }

        //returns the number of days from key
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string expfk(string _regDevkey)
        {
            // Field 3 holds the day count that ActivateLicense uses for Limited keys.
            string[] _print = VMCommon.VMStringCipher.Decrypt(_regDevkey, GetResourceString(4570)).Split(new string[] { GetResourceString(4570) }, StringSplitOptions.None);
            return _print[3];
        }

         [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ActivateLicense(string licenseKey)
        {
            try
            {
                // Keeps the raw device id for the stored record, and the decrypted form for the
                // server query.
                string deviceId = VMDeviceId.getDeviceId(GetResourceString(1050));
                string decryptedDeviceId = VMCommon.VMStringCipher.Decrypt(deviceId, GetResourceString(1126));
                string filePath = License().AppliactionName + GetResourceString(1682) + License().ProductName;
                WebClient wc = new WebClient();
                string response = wc.DownloadString(string.Concat(new string[] { GetResourceString(4630), filePath, GetResourceString(4774), licenseKey, GetResourceString(1922), decryptedDeviceId }));
                string SerOResult = response;
                // A response containing resource 4802 marks success. Such a response of 29
                // characters or fewer shows its text in an error message and returns false.
                if (SerOResult.Contains(GetResourceString(4802)) == true)
                {
                    if (SerOResult.Length > 29)
                    {
                        // The payload after the first 4864 separator is the encrypted key. A
                        // missing separator makes index 1 throw, and the catch returns false.
                        response = response.Split(new string[] { GetResourceString(4864) }, StringSplitOptions.None)[1];
                        string keyType = afk(response);
                        // The record format matches what IsLicense decodes: raw device id,
                        // separator 4472, then the key, all encrypted with that same resource.
                        string activationInfo = VMCommon.VMStringCipher.Encrypt(deviceId + GetResourceString(4472) + response, GetResourceString(4472));
                        LicenseData.LicenseStorage storage = new LicenseData.LicenseStorage();
                        // A Limited key becomes a trial that starts now. For example, a key whose
                        // field 3 is 30 gives a 30-day trial, which IsLicense later counts down
                        // from the stored time.
                        if (keyType == licenseType.Limited.ToString())
                        {
                            no_of_days = 0;
                            string regKey = CommonFiles.productNameForReg.getstring(filePath);
                            no_of_days = Convert.ToInt32(expfk(response));
                            DateTime setAct = DateTime.Now;
                            storage.ONNqRjJU8(regKey, VMCommon.VMStringCipher.Encrypt(setAct.ToString() + GetResourceString(4512) + no_of_days, GetResourceString(4512)));
                            licensetype = licenseType.Trial;
                            return true;
                        }
                        else if (keyType == licenseType.Full.ToString() || keyType == licenseType.Batch.ToString())
                        {
                            // Returns the storage result. licensetype is not updated here; the
                            // next IsLicense call sets it from the stored record.
                            return storage.gX1TgRAVC(activationInfo, filePath);
                        }
                        // Any other type text is rejected.
                        return false;
                    }
                    else
                    {
                        MessageBox.Show(GetResourceString(2940), GetResourceString(3096) + SerOResult);
                    }
                    return false;
                }
                else if (SerOResult == GetResourceString(4890))
                {
                    MessageBox.Show(GetResourceString(2940), GetResourceString(4936));
                    return false;
                }
                else if (SerOResult == GetResourceString(5016))
                {
                    MessageBox.Show(GetResourceString(2940), GetResourceString(5054));
                    return false;
                }
                else
                {
                    MessageBox.Show(GetResourceString(2940), GetResourceString(3096) + SerOResult);
                    return false;
                }
            }
            catch
            {
                // Network and parsing errors return false without showing a message.
                return false;
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string GetResourceString(int id)
        {
            // Casts the lookup result to string, so a non-string value throws InvalidCastException
            // at the call site.
            return (string)ResourceLookup.ResourceStrings.kU1CHx6LAU(id);
        }
    }
}
