/*
 * Runs as a Windows service that announces its start and stop by mail and log, and processes files
 * on a timer through ProcFiles.Recorrer. InitializeComponent, called from the constructor, creates
 * the timer disabled. OnStart loads the default configuration, attaches the tick handler and,
 * unless the configured search time is -1, sets that value as the interval and enables the timer.
 * Each tick disables the timer, runs the scan, logs any exception and re-enables the timer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Timers;
using Alpha.Garretra;


namespace Alpha.Garretra.Service
{
    public class Service1 : ServiceBase
    {
        int _count = 0;
        DateTime? _date = null;
        System.Timers.Timer _timer = null;
        String _pid = "";
        private System.ComponentModel.IContainer components = null;
        public Service1()
        {
            this.InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            _pid = Process.GetCurrentProcess().Id.ToString();
            String message = "******** Welcome Alpha.Garretra HostName: " + HelperValidation.getHostName() + " Version:" + HelperValidation.getAppVersion() + " pid:" + _pid + " ********";
            // The configuration is loaded first because Configuracion is read just below to choose
            // the timer interval.
            ConfiguracionFactory.setFileConfiguracion(ConfiguracionFactory.Default);
            Mail.sendMail(message, message);
            MyLog.getLog().Info(message);

            _date = DateTime.Now;
            
            // A search time of -1 turns off periodic scanning: the handler is attached but the
            // timer stays disabled.
            if (ConfiguracionFactory.Configuracion.TiempoBusquedaArchivos == -1)
            {
                MyLog.getLog().Info("Tiempo de busqueda -1");
                _timer.Elapsed += new ElapsedEventHandler(this.mytimer_Elapsed);
                _timer.Enabled = false;
            }
            else
            {

                MyLog.getLog().Info("Tiempo de busqueda : " + ConfiguracionFactory.Configuracion.TiempoBusquedaArchivos );
                _timer.Elapsed += new ElapsedEventHandler(this.mytimer_Elapsed);
                // The interval is in milliseconds, so a configured 60000 scans once a minute.
                _timer.Interval = ConfiguracionFactory.Configuracion.TiempoBusquedaArchivos;
                _timer.Enabled = true;
            }
        }

        protected override void OnStop()
        {
            String message = "******** Bye Bye Alpha.Garretra  HostName: " + HelperValidation.getHostName() + " Version:" + HelperValidation.getAppVersion() + " pid:" + _pid + " ********";
            Mail.sendMail(message, message);
            MyLog.getLog().Info(message);
        }

        private void mytimer_Elapsed(object sender, EventArgs e)
        {
            MyLog.getLog().Debug("******* Entro Timer pid:" + _pid + " ****************************************");
            // The counter goes up on entry and down on exit, so its logged value shows how many
            // ticks are inside the handler at once.
            _count++;
            MyLog.getLog().Debug("******* Entro Timer Contador:" + _count.ToString() + " **********");
            // Disabling stops further ticks while the scan runs.
            _timer.Enabled = false;
            MyLog.getLog().Debug("******* _timer.Enabled: " + _timer.Enabled.ToString() + " **********");
            DateTime _dateFinal = _date.Value.AddDays(1);
            
            try
            {
                ProcFiles.Recorrer();
                
                MyLog.getLog().Debug("Fecha hora:" + DateTime.Now.ToString());
                
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the timer is still re-enabled below
                // and a failing scan does not end the schedule.
                MyLog.getLog().Error("mytimer_Elapsed:"+ex.ToString());

            }
            _timer.Enabled = true;
            MyLog.getLog().Debug("******* _timer.Enabled: " + _timer.Enabled.ToString() + " **********");
            _count--;
            MyLog.getLog().Debug("******* Salio Timer Contador:" + _count + " **********");
            MyLog.getLog().Debug("******* Salio Timer pid:" + _pid + " ****************************************");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The timer is created here, disabled with a 2000 ms interval, so OnStart can attach to it
        /// without a null check.
        /// </summary>
        private void InitializeComponent()
        {
            this.ServiceName = "Alpha.FtpClient.Service";
            _timer = new System.Timers.Timer();
            ((System.ComponentModel.ISupportInitialize)(this._timer)).BeginInit();
            _timer.Enabled = false;
            _timer.Interval = 2000;
            ((System.ComponentModel.ISupportInitialize)(this._timer)).EndInit();
        }
    }

}
