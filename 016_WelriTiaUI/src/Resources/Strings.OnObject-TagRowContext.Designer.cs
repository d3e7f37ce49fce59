namespace WelriTia.UI.Resources {
    // The keys the program uses that no other slice of Strings holds (the slice from "NoW" to "Rea" and a few more).
    internal partial class Strings {
        internal static string OnObject {
            get {
                return ResourceManager.GetString("OnObject", resourceCulture);
            }
        }
        internal static string OpenFile {
            get {
                return ResourceManager.GetString("OpenFile", resourceCulture);
            }
        }
        internal static string OpenTabularModel {
            get {
                return ResourceManager.GetString("OpenTabularModel", resourceCulture);
            }
        }
        internal static string PartitionNotReadyTablePreview {
            get {
                return ResourceManager.GetString("PartitionNotReadyTablePreview", resourceCulture);
            }
        }
        internal static string PascalCase {
            get {
                return ResourceManager.GetString("PascalCase", resourceCulture);
            }
        }
        internal static string Passphrase {
            get {
                return ResourceManager.GetString("Passphrase", resourceCulture);
            }
        }
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        internal static string PerspectiveMembershipInheritanceSection {
            get {
                return ResourceManager.GetString("PerspectiveMembershipInheritanceSection", resourceCulture);
            }
        }
        internal static string PivotGridCaption {
            get {
                return ResourceManager.GetString("PivotGridCaption", resourceCulture);
            }
        }
        internal static string PrefixFileNames {
            get {
                return ResourceManager.GetString("PrefixFileNames", resourceCulture);
            }
        }
        internal static string PrefixFileNamesSequentially {
            get {
                return ResourceManager.GetString("PrefixFileNamesSequentially", resourceCulture);
            }
        }
        internal static string PrivateKeyFile {
            get {
                return ResourceManager.GetString("PrivateKeyFile", resourceCulture);
            }
        }
        internal static string PrivateKeyFilesFilter {
            get {
                return ResourceManager.GetString("PrivateKeyFilesFilter", resourceCulture);
            }
        }
        internal static string ProxyAddress {
            get {
                return ResourceManager.GetString("ProxyAddress", resourceCulture);
            }
        }
        internal static string ProxyBypassingSection {
            get {
                return ResourceManager.GetString("ProxyBypassingSection", resourceCulture);
            }
        }
        internal static string ProxySettingsPage {
            get {
                return ResourceManager.GetString("ProxySettingsPage", resourceCulture);
            }
        }
        internal static string ProxySettingsSection {
            get {
                return ResourceManager.GetString("ProxySettingsSection", resourceCulture);
            }
        }
        internal static string ProxyType {
            get {
                return ResourceManager.GetString("ProxyType", resourceCulture);
            }
        }
        internal static string QueryDurationInfo {
            get {
                return ResourceManager.GetString("QueryDurationInfo", resourceCulture);
            }
        }
        internal static string QueryReturnedRowsLimitReached {
            get {
                return ResourceManager.GetString("QueryReturnedRowsLimitReached", resourceCulture);
            }
        }
        internal static string QueryReturnedRowsMessage {
            get {
                return ResourceManager.GetString("QueryReturnedRowsMessage", resourceCulture);
            }
        }
        internal static string SaveFile {
            get {
                return ResourceManager.GetString("SaveFile", resourceCulture);
            }
        }
        internal static string TagContextTransition {
            get {
                return ResourceManager.GetString("TagContextTransition", resourceCulture);
            }
        }
        internal static string TagIterator {
            get {
                return ResourceManager.GetString("TagIterator", resourceCulture);
            }
        }
        internal static string TagRowContext {
            get {
                return ResourceManager.GetString("TagRowContext", resourceCulture);
            }
        }
    }
}
