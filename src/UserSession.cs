/*
 * Holds session-wide options in static fields. Timeout and silent mode load from the user settings
 * on first read unless already set; setters change only the cached value, never the stored
 * settings.
 */
namespace PrinterUtility
{
    public class UserSession
    {
        #region Private Member Variables
        /// <summary>
        /// -1 means not loaded; setting -1 forces a reload on the next read.
        /// </summary>
        private static int _TimeOut = -1;
        /// <summary>
        /// Null means not loaded, so assigning null forces a reload.
        /// </summary>
        private static bool? _SilentMode;
        private static bool _Administration = false;
        #endregion

        #region Constructor
        private UserSession() { }
        #endregion

        #region Public Properties
        public static int TimeOut
        {
            get
            {
                if (_TimeOut == -1)
                {
                    _TimeOut = Properties.Settings.Default.TimeOut;
                }
                return _TimeOut;
            }
            set { _TimeOut = value; }
        }

        public static bool? SilentMode
        {
            get
            {
                if (!_SilentMode.HasValue)
                {
                    _SilentMode = Properties.Settings.Default.SilentMode;
                }
                return _SilentMode;
            }

            set { _SilentMode = value; }
        }

        public static bool Administration
        {
            get { return _Administration; }
            set { _Administration = value; }
        }
        #endregion
    }
}
