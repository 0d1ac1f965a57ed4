using Microsoft.Win32;
using PrinterUtility.Properties;

namespace PrinterUtility
{
    public class RegistryHelper
    {
        private RegistryHelper() { }

        /// <summary>
        /// This function will set the regsitry key with value <see cref="Microsoft.Win32.Registry" />
        /// </summary>
        /// <param name="paramPath">registry path</param>
        /// <param name="paramKey">registry key</param>
        /// <param name="paramValue">key value</param>
        public static void SetRegistry(string paramPath, string paramKey, string paramValue)
        {
            Registry.SetValue(paramPath, paramKey, paramValue);
        }

        /// <summary>
        /// This function will get the registry value with default value
        /// </summary>
        /// <param name="paramPath">registry path</param>
        /// <param name="paramKey">registry key</param>
        /// <param name="paramDefaultValue">default value in case of any exception</param>
        /// <returns></returns>
        public static object GetRegistry(string paramPath, string paramKey, string paramDefaultValue)
        {
            return Registry.GetValue(paramPath, paramKey, paramDefaultValue);
        }

        /// <summary>
        /// This function will set the application autorun at system start-up
        /// </summary>
        /// <param name="paramApplicationPath">applicationpath with exe</param>
        public static void SetAutorun(string paramApplicationPath)
        {
            // The value is written under the current user's Run key with the name PrinterUtility,
            // so only this user gets autostart. Writing again replaces the stored path.
            SetRegistry(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run", "PrinterUtility", paramApplicationPath);
        }

        public static void DisableAutorun()
        {
            try
            {
                // The key is opened writable, which DeleteValue needs, and closed at the end.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (key != null)
                    {
                        // With throwOnMissingValue true, a missing value throws, and the empty catch
                        // below swallows it along with any access error. Disabling autorun when it is
                        // already off therefore does nothing and reports nothing.
                        key.DeleteValue("PrinterUtility", true);
                    }
                }
            }
            catch { }
        }
    }
}
