using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace ClassLicense
{
    /// <summary>
    /// Machine identity, the licence store and the error state of activation and revocation. The
    /// store is a pair of plain files beside the program. What is stored here is never taken as a
    /// licence: only the licence server decides that (ModuleCheck.CheckLicense).
    /// </summary>
    public sealed class ModuleLicense
    {
        public enum eStartModes
        {
            REGISTER,
            DEMO,
            CLOSE,
        }

        [Flags]
        public enum eActivationErrorCodes
        {
            // Same value as Rtok.ERR_SERVER_UNREACHABLE.
            ServerUnreachable = 1,
            CodeAlreadyActivated = 0x40000000,
        }

        [Flags]
        public enum eRevokeErrorCodes
        {
            NoInternetConnection = 4,
            ServerNotFound = 8,
            RevokeFailed = 64,
            InvalidServerAnswer = 65536,
        }

        public struct LicenseInfoType
        {
            public ushort ID;
            public int ActivationDate;
            public int ExpireDate;
            public string CFCode;
            public ushort SW;
        }

        // Licence store, in Common.AppPath.
        internal const string LICENSE_FILE = "License.dat";
        internal const string LASTRUN_FILE = "LastRun.dat";

        // Hardware names (BIOS vendor or product) of virtual machines.
        private static readonly string[] VIRTUAL_MACHINES = new string[] { "VMware", "VirtualBox", "Virtual Machine", "KVM", "QEMU", "Xen", "Parallels", "Bochs" };

        public static string Application_ProductName = string.Empty;
        public static string Application_ProductVersion = string.Empty;
        public static long LastErrorCode = 0;
        public static string LastErrorData = string.Empty;
        public static LicenseInfoType LicenseInfo;
        public static List<Common.stFoundScale> OtherInstancesScales = new List<Common.stFoundScale>();

        static ModuleLicense(){
            // The activation (Rtok) reports its outcome here.
            Rtok.SetLastErrorDelegate = new Action<long, string>(SetLastError);
        }

        private static void SetLastError(long _code, string _data){
            LastErrorCode = _code;
            LastErrorData = _data;
        }

        /// <summary>
        /// True when the licence store (the program folder) can be written.
        /// </summary>
        public static bool CheckLicenseWriteRights(){
            try{
                string f = Common.AppPath + LICENSE_FILE + ".tmp";
                File.WriteAllText(f, string.Empty);
                File.Delete(f);
                return true;
            }
            catch (Exception){
                return false;
            }
        }

        /// <summary>
        /// Serial of the volume, as 8 hex digits. Windows: the volume of the given drive letter.
        /// Elsewhere there is no such serial: the first 8 digits of the machine id are used.
        /// </summary>
        public static string GetVolumeSerial(string _drive){
            if (Environment.OSVersion.Platform == PlatformID.Unix){
                string id = Common.ReadFile("/etc/machine-id");
                if (id.Length < 8) id = Common.ReadFile("/var/lib/dbus/machine-id");
                return Strings.Left(id, 8).ToUpper();
            }

            uint serial, maxLen, flags;
            if (GetVolumeInformation(_drive + ":\\", null, 0, out serial, out maxLen, out flags, null, 0))
                return serial.ToString("X8");
            return string.Empty;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool GetVolumeInformation(string rootPathName, StringBuilder volumeNameBuffer, int volumeNameSize, out uint volumeSerialNumber, out uint maximumComponentLength, out uint fileSystemFlags, StringBuilder fileSystemNameBuffer, int nFileSystemNameSize);

        public static string GetPCName(bool _upper){
            return _upper ? Environment.MachineName.ToUpper() : Environment.MachineName;
        }

        /// <summary>
        /// False when the BIOS names a virtual machine.
        /// </summary>
        public static bool IsRealmachine(){
            string hw;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                hw = Common.ReadFile("/sys/class/dmi/id/sys_vendor") + " " + Common.ReadFile("/sys/class/dmi/id/product_name");
            else{
                const string BIOS = "HKEY_LOCAL_MACHINE\\HARDWARE\\DESCRIPTION\\System\\BIOS";
                hw = Conversions.ToString(Registry.GetValue(BIOS, "SystemManufacturer", "")) + " " + Conversions.ToString(Registry.GetValue(BIOS, "SystemProductName", ""));
            }

            foreach (string vm in VIRTUAL_MACHINES){
                if (hw.IndexOf(vm, StringComparison.OrdinalIgnoreCase) >= 0) return false;
            }

            return true;
        }

        /// <summary>
        /// The machine mask: volume serial of the given drive (null: the system drive) and PC name.
        /// </summary>
        public static string GetMask(string _drive, bool _upper){
            if (_drive == null) _drive = Strings.Left(Environment.GetFolderPath(Environment.SpecialFolder.System), 1);
            return GetVolumeSerial(_drive) + GetPCName(_upper);
        }

        /// <summary>
        /// Today as yyyyMMdd.
        /// </summary>
        public static string GetSystemDate(){
            return DateTime.Today.ToString("yyyyMMdd");
        }

        /// <summary>
        /// Stores the value as given; nothing is checked here.
        /// </summary>
        public static void SetLicenseValue(string _value){
            File.WriteAllText(Common.AppPath + LICENSE_FILE, _value, Encoding.ASCII);
        }

        public static void SetLastRunValue(string _value){
            File.WriteAllText(Common.AppPath + LASTRUN_FILE, _value, Encoding.ASCII);
        }

        public static void RevokeLicenseClient(){
            File.Delete(Common.AppPath + LICENSE_FILE);
            File.Delete(Common.AppPath + LASTRUN_FILE);
        }

        /// <summary>
        /// Names of the bits of the flags enum that are set in the code.
        /// </summary>
        public static string GetErrorDescription(int _code, Type _enumType){
            return Enum.Format(_enumType, Enum.ToObject(_enumType, _code), "G");
        }
    }
}
