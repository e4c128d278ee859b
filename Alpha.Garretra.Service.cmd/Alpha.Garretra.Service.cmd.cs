/*
 * Console entry point: it logs start, selects the default configuration file, then runs
 * ProcFiles.Recorrer and logs the end, with logging set up on first use.
 */
using System;
using log4net;
using log4net.Config;
using Alpha.Garretra;

namespace Alpha.Garretra.Service.cmd
{
  public static class Log
  {
    private static log4net.ILog _log;
    /// <summary>
    /// The first call configures log4net from the application's config file; later calls reuse the
    /// cached logger.
    /// </summary>
    public static log4net.ILog getLog()
    {
      if (_log == null)
      {
        XmlConfigurator.Configure();
        _log = LogManager.GetLogger(typeof(MyLog));
      }
      return _log;
    }
  }
	class Program
	{
		private static void Main(string[] args)
		{
			// Any failure is written as an error and the process exits with code 1.
			try
			{
				Log.getLog().Debug("Inicio");
				// This must run before Recorrer.
				Alpha.Garretra.ConfiguracionFactory.setFileConfiguracion( Alpha.Garretra.ConfiguracionFactory.Default);
				ProcFiles.Recorrer();
				Log.getLog().Debug("Fin");
			}
			catch(Exception ex)
			{
				Log.getLog().Error(ex.ToString());
				Environment.ExitCode = 1;
			}
		}
	}
}
