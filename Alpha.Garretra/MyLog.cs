/*
 * On first use, loads log4net settings from the application config file and then returns one
 * cached logger named after MyLog.
 */
using log4net;
using log4net.Config;

namespace Alpha.Garretra
{
    public static class MyLog
    {
        private static ILog _log;

        public static ILog getLog()
        {
            // Configure runs before GetLogger so the logger gets the configured appenders and
            // levels.
            if (_log == null)
            {
                // Los valores heredan toda la jerarquia
                XmlConfigurator.Configure();
                _log = LogManager.GetLogger(typeof(MyLog));
            }
            return _log;
        }

    }
}
