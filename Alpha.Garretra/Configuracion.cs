using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Configuration;
using System.Net.Mail;

namespace Alpha.Garretra
{
    /// <summary>
    /// Reads every setting lazily from the appSettings section through one shared
    /// AppSettingsReader; each value is fetched on first use and then cached for the life of this
    /// instance, so edits to the config file are not seen until a new instance is created.
    /// </summary>
    public class Configuracion: IConfiguracion
    {
        /// <summary>
        /// Obtiene la ruta donde se esta ejecutando el programa
        /// </summary>
        private string _AppPath;

        /// <summary>
        /// Caches the process current directory the first time it is asked; if the working
        /// directory changes later, this keeps returning the first value.
        /// </summary>
        public string getAppPath()
        {
            if (_AppPath == null)
            {
                _AppPath = System.Environment.CurrentDirectory;
            }
            return _AppPath;     
        }

        private AppSettingsReader _confReader;

        /// <summary>
        /// Creates the reader only once; every getter calls this first because _confReader starts
        /// null and GetValue would otherwise throw.
        /// </summary>
        private void confReader()
        {
            if (_confReader == null)
            {
                _confReader = new AppSettingsReader();
            }
        }

        /// <summary>
        /// Carpeta  origen del archivo TxT que guarda los archivos XML que indican problemas con el CAE
        /// 
        /// SeguimientoCAE.txt Resumen de Errores con el CAE
        /// </summary>
        private string _origenSeguimiento;

        public string OrigenSeguimiento
        {
            get
            {
                confReader();
                if (_origenSeguimiento == null)
                {
                    // A null cache means "not loaded yet"; an empty string in the config is cached
                    // and never reread, and a missing key makes GetValue throw on every access
                    // because nothing is cached.
                    _origenSeguimiento = (string)_confReader.GetValue("OrigenSeguimiento", typeof(string));
                }

                return _origenSeguimiento;
            }
        }

        /// <summary>
        /// Carpeta origen del PDF del archivo
        /// </summary>
        private string _origenPdf;

        public string OrigenPdf
        {
            get
            {
                confReader();
                if (_origenPdf == null)
                {
                    _origenPdf = (string)_confReader.GetValue("OrigenPdf", typeof(string));
                }

                return _origenPdf;
            }
        }


        /// <summary>
        /// Carpeta destino del archivo TxT que guarda los archivos XML que indican problemas con el CAE
        /// </summary>
        private string _destinoSeguimiento;

        public string DestinoSeguimiento
        {
            get
            {
                confReader();
                if (_destinoSeguimiento == null)
                {
                    _destinoSeguimiento = (string)_confReader.GetValue("DestinoSeguimiento", typeof(string));
                }

                return _destinoSeguimiento;
            }
        }

        /// <summary>
        /// Carpeta Destino del PDF del archivo
        /// </summary>
        private string _destinoPdf;

        public string DestinoPdf
        {
            get
            {
                confReader();
                if (_destinoPdf == null)
                {
                    _destinoPdf = (string)_confReader.GetValue("DestinoPdf", typeof(string));
                }

                return _destinoPdf;
            }
        }

        /// <summary>
        /// Public backing field, so outside code can preset or overwrite it and the getter will
        /// then return that value instead of the config.
        /// </summary>
        public string _postSeguimiento;

        public string PostSeguimiento
        {
            get
            {
                confReader();
                if (_postSeguimiento == null)
                {
                    _postSeguimiento = (string)_confReader.GetValue("PostSeguimiento", typeof(string));
                }

                return _postSeguimiento;
            }
        }

        public string _postPdf;

        public string PostPdf
        {
            get
            {
                confReader();
                if (_postPdf == null)
                {
                    _postPdf = (string)_confReader.GetValue("PostPdf", typeof(string));
                }

                return _postPdf;
            }
        }

        /// <summary>
        /// Carpeta origen del archivo TxT que guarda los archivos XML que indican problemas con la Retencion de ganancias 
        /// 
        /// SeguimientoRg.txt
        /// </summary>
        private string _origenRet;

        public string OrigenRet
        {
            get
            {
                confReader();
                if (_origenRet == null)
                {
                    _origenRet = (string)_confReader.GetValue("OrigenRet", typeof(string));
                }

                return _origenRet;
            }
        }
        private string _destinoRet;

        public string DestinoRet
        {
            get
            {
                confReader();
                if (_destinoRet == null)
                {
                    _destinoRet = (string)_confReader.GetValue("DestinoRet", typeof(string));
                }

                return _destinoRet;
            }
        }

        /// <summary>
        /// Carpeta origen del archivo TxT que guarda los archivos XML que indican problemas con la Retencion de IVA
        /// 
        /// SeguimientoRG.txt
        /// </summary>
        private string _origenRet_I;

        public string OrigenRet_I
        {
            get
            {
                confReader();
                if (_origenRet_I == null)
                {
                    _origenRet_I = (string)_confReader.GetValue("OrigenRet_I", typeof(string));
                }

                return _origenRet_I;
            }
        }
        private string _destinoRet_I;

        public string DestinoRet_I
        {
            get
            {
                confReader();
                if (_destinoRet_I == null)
                {
                    _destinoRet_I = (string)_confReader.GetValue("DestinoRet_I", typeof(string));
                }

                return _destinoRet_I;
            }
        }

        public string _postRet_I;

        public string PostRet_I
        {
            get
            {
                confReader();
                if (_postRet_I == null)
                {
                    _postRet_I = (string)_confReader.GetValue("PostRet_I", typeof(string));
                }

                return _postRet_I;
            }
        }

        public string _postRet;

        public string PostRet
        {
            get
            {
                confReader();
                if (_postRet == null)
                {
                    _postRet = (string)_confReader.GetValue("PostRet", typeof(string));
                }

                return _postRet;
            }
        }

        /// <summary>
        /// Carpeta origen del archivo TxT que guarda los archivos XML que indican problemas con la Seguimiento de SIMUP
        /// 
        /// SeguimientoSimup.txt
        /// </summary>
        public string _origenSimup;

        public string OrigenSimup
        {
            get
            {
                confReader();
                if (_origenSimup == null)
                {
                    _origenSimup = (string)_confReader.GetValue("OrigenSimup", typeof(string));
                }

                return _origenSimup;
            }
        }

        /// <summary>
        /// Carpeta Destino del archivo TxT que guarda los archivos XML que indican problemas con la Seguimiento de SIMUP
        /// 
        /// SeguimientoSimup.txt
        /// </summary>
        public string _destinoSimup;

        public string DestinoSimup
        {
            get
            {
                confReader();
                if (_destinoSimup == null)
                {
                    _destinoSimup = (string)_confReader.GetValue("DestinoSimup", typeof(string));
                }

                return _destinoSimup;
            }
        }

        public string _postSimup;

        public string PostSimup
        {
            get
            {
                confReader();
                if (_postSimup == null)
                {
                    _postSimup = (string)_confReader.GetValue("PostSimup", typeof(string));
                }

                return _postSimup;
            }
        }

        /// <summary>
        /// Carpeta origen del archivo TxT que guarda los archivos XML que indican cual es su estado
        /// 
        /// Estado.txt contiene el estado de los TXT , append o reset
        /// </summary>
        public string _origenEstado;

        public string OrigenEstado
        {
            get
            {
                confReader();
                if (_origenEstado == null)
                {
                    _origenEstado = (string)_confReader.GetValue("OrigenEstado", typeof(string));
                }

                return _origenEstado;
            }
        }

        /// <summary>
        /// Carpeta Destino del archivo TxT que guarda los archivos XML que indican cual es su estado
        /// </summary>
        public string _destinoEstado;

        public string DestinoEstado
        {
            get
            {
                confReader();
                if (_destinoEstado == null)
                {
                    _destinoEstado = (string)_confReader.GetValue("DestinoEstado", typeof(string));
                }

                return _destinoEstado;
            }
        }

        public string _postEstado;

        public string PostEstado
        {
            get
            {
                confReader();
                if (_postEstado == null)
                {
                    _postEstado = (string)_confReader.GetValue("PostEstado", typeof(string));
                }

                return _postEstado;
            }
        }

        /// <summary>
        /// Carpeta origen del archivo TxT que guarda los archivo necesarios para el proceso de validacion 
        /// 
        /// Ready.txt
        /// </summary>
        public string _origenReady;

        public string OrigenReady
        {
            get
            {
                confReader();
                if (_origenReady == null)
                {
                    _origenReady = (string)_confReader.GetValue("OrigenReady", typeof(string));
                }

                return _origenReady;
            }
        }

        /// <summary>
        /// Carpeta Destino del archivo TxT que guarda los archivo necesarios para el proceso de validacion 
        /// 
        /// Ready.txt
        /// </summary>
        public string _destinoReady;

        public string DestinoReady
        {
            get
            {
                confReader();
                if (_destinoReady == null)
                {
                    _destinoReady = (string)_confReader.GetValue("DestinoReady", typeof(string));
                }

                return _destinoReady;
            }
        }

        public string _postReady;

        public string PostReady
        {
            get
            {
                confReader();
                if (_postReady == null)
                {
                    _postReady = (string)_confReader.GetValue("PostReady", typeof(string));
                }

                return _postReady;
            }
        }

        /// <summary>
        /// SeguimientoUsuario.txt  Mas Usuario
        /// </summary>
        public string _origenUsuario;

        public string OrigenUsuario
        {
            get
            {
                confReader();
                if (_origenUsuario == null)
                {
                    _origenUsuario = (string)_confReader.GetValue("OrigenUsuario", typeof(string));
                }
                return _origenUsuario;
            }
        }

        /// <summary>
        /// SeguimientoUsuario.txt  Mas Usuario
        /// </summary>
        public string _destinoUsuario;

        public string DestinoUsuario
        {
            get
            {
                confReader();
                if (_destinoUsuario == null)
                {
                    _destinoUsuario = (string)_confReader.GetValue("DestinoUsuario", typeof(string));
                }

                return _destinoUsuario;
            }
        }

        public string _postUsuario;
        public string PostUsuario
        {
            get
            {
                confReader();
                if (_postUsuario == null)
                {
                    _postUsuario = (string)_confReader.GetValue("PostUsuario", typeof(string));
                }

                return _postUsuario;
            }
        }

        /// <summary>
        /// Extension de archivo para que el programa lo reconozca
        /// Estado.txt
        /// </summary>
        private string _extEstado;
        public string ExtEstado
        {
            get
            {
                confReader();
                if (_extEstado == null)
                {
                    _extEstado = (string)_confReader.GetValue("ExtEstado", typeof(string));
                }

                return _extEstado;
            }
        }

        /// <summary>
        /// Extension de archivo para que el programa lo reconozca
        /// </summary>
        private string _extPdf;
        public string ExtPdf
        {
            get
            {
                confReader();
                if (_extPdf == null)
                {
                    _extPdf = (string)_confReader.GetValue("ExtPdf", typeof(string));
                }

                return _extPdf;
            }
        }

        /// <summary>
        /// Extension de archivo para que el programa lo reconozca
        /// SeguimientoRG.txt
        /// </summary>
        private string _extRet;
        public string ExtRet
        {
            get
            {
                confReader();
                if (_extRet == null)
                {
                    _extRet = (string)_confReader.GetValue("ExtRet", typeof(string));
                }

                return _extRet;
            }
        }

        /// <summary>
        /// Extension de archivo para que el programa lo reconozca
        /// SeguimientoSimup.txt
        /// </summary>
        private string _extSimup;
        public string ExtSimup
        {
            get
            {
                confReader();
                if (_extSimup == null)
                {
                    _extSimup = (string)_confReader.GetValue("ExtSimup", typeof(string));
                }

                return _extSimup;
            }
        }

        /// <summary>
        /// Extension de archivo para que el programa lo reconozca
        /// Ready.txt
        /// </summary>
        private string _extReady;
        public string ExtReady
        {
            get
            {
                confReader();
                if (_extReady == null)
                {
                    _extReady = (string)_confReader.GetValue("ExtReady", typeof(string));
                }

                return _extReady;
            }
        }

        /// <summary>
        /// Extension de archivo para que el programa lo reconozca
        /// SeguimientoUsuario.txt
        /// </summary>
        private string _extUsuario;
        public string ExtUsuario
        {
            get
            {
                confReader();
                if (_extUsuario == null)
                {
                    _extUsuario = (string)_confReader.GetValue("ExtUsuario", typeof(string));
                }

                return _extUsuario;
            }
        }

        /// <summary>
        /// Direcciones de email a donde se enviaran los mail de error 
        /// </summary>
        private string _toMailError;

        /// <summary>
        /// Builds a new list on every access from the cached ToMailError string; only the raw
        /// string is cached, not the parsed addresses.
        /// </summary>
        public List<MailAddress> ListMailAddressTo
        {
            get
            {
                //Recupermamos la lista de mail
                confReader();
                if (_toMailError == null)
                {
                    // A missing ToMailError key throws here, so the Split below never sees a null
                    // string.
                    _toMailError = (string)_confReader.GetValue("ToMailError", typeof(string));
                }

                List<MailAddress> result = new List<MailAddress>();

                char[] delimiterChars ={';', ',',' '};
                string[] mails = _toMailError.Split(delimiterChars);

                foreach (string toMail in mails)
                {
                    // Skips the empty strings that Split yields for adjacent or trailing
                    // separators.
                    if (toMail.Trim().Length > 0 )
                    {
                        // Entries rejected by HelperValidation.isValidEmail are dropped without
                        // error, so the list can be empty even when the setting has text.
                        if (HelperValidation.isValidEmail(toMail))
                        {
                            // MailAddress can still throw FormatException if it rejects a string
                            // that the helper accepted.
                            result.Add(new MailAddress(toMail));
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Asunto del mail con el error
        /// </summary>
        private string _emailAsunto ;

        public string EmailAsunto
        {
            get
            {
                confReader();
                if (_emailAsunto == null)
                {
                    _emailAsunto = (string)_confReader.GetValue("EmailAsunto", typeof(string));
                }

                return _emailAsunto;
            }
        }
        /// <summary>
        /// Asunto del mail con comprobantes subidos
        /// </summary>
        private string _emailAsuntoResumen;
        
        public string EmailAsuntoResumen 
        {
            get
            {
                confReader();
                if (_emailAsuntoResumen == null)
                {
                    _emailAsuntoResumen = (string)_confReader.GetValue("EmailAsuntoResumen", typeof(string));
                }

                return _emailAsuntoResumen;
            }
        }

        /// <summary>
        /// Servidor SMTP a donde se envia el email
        /// </summary>
        private string _smtpServer;

        public string SmtpServer
        {
            get
            {
                confReader();

                if (_smtpServer == null)
                {
                    _smtpServer = (string)_confReader.GetValue("SmtpServer", typeof(string));
                }

                return _smtpServer;
            }
        }

        /// <summary>
        /// Usuario del SMTP
        /// </summary>
        private string _smtpUsuario;

        public string SmtpUsuario
        {
            get
            {
              confReader();
                if (_smtpUsuario == null)
                {
                    _smtpUsuario = (string)_confReader.GetValue("SmtpUsuario", typeof(string));
                }

                return _smtpUsuario;
            }
        }
        
        /// <summary>
        /// Password de SMTP
        /// </summary>
        private string _smtpPasword;

        public string SmtpPasword
        {
           get
            {
              confReader();
                if (_smtpPasword == null)
                {
                    _smtpPasword = (string)_confReader.GetValue("SmtpPasword", typeof(string));
                }

                return _smtpPasword;
            }
        }

        /// <summary>
        /// Establece si se utiliza el SSL  para autenticar contra el Servidor SMTP
        /// </summary>
        private int _smtpEnableSsl = -1;

        /// <summary>
        /// Uses -1 as the "not loaded" marker, so a configured value of -1 is reread from the
        /// config on every access.
        /// </summary>
        public int SmtpEnableSsl
        {
            get
            {
            
              confReader();
                if (_smtpEnableSsl == -1)
                {
                    // GetValue converts the text to Int32 and throws if the value is missing or
                    // not numeric.
                    _smtpEnableSsl= (Int32)_confReader.GetValue("SmtpEnableSsl", typeof(Int32));
                }

                return _smtpEnableSsl;
            }
        }

        /// <summary>
        /// Direccion que figurar como from(de quien )
        /// </summary>
        private string _emailFrom;

        public string EmailFrom
        {
           get
            {
              confReader();
                if (_emailFrom == null)
                {
                    // The config key is "From", not "EmailFrom"; renaming either side breaks the
                    // lookup.
                    _emailFrom = (string)_confReader.GetValue("From", typeof(string));
                }

                return _emailFrom;
            }
        }
        /// <summary>
        /// Tipo de Autenticacion con  el Servidor SMTP
        /// </summary>
        private Int32 _smtpAuth = -1;
        /// <summary>
        /// Same -1 sentinel as the other integer settings, so -1 cannot be cached as a real value.
        /// </summary>
        public Int32 SmtpAuth
        {
           get
            {
              confReader();
                if (_smtpAuth == -1)
                {
                    _smtpAuth= (Int32)_confReader.GetValue("SmtpAuth", typeof(Int32));
                }

                return _smtpAuth;
            }
        }

        /// <summary>
        /// Tiempo de espera entre cada verificacion de archivos 
        /// Para poder validar los comprobantes se verifican los archivos en las carpetas de origenes .
        /// </summary>

        private int _tiempoEsperaArchivos = -1;
        /// <summary>
        /// Integer wait between file checks; the same -1 sentinel applies, and the unit depends on
        /// the caller.
        /// </summary>
        public int TiempoEsperaArchivos
        {
            get
            {
                confReader();
                if (_tiempoEsperaArchivos == -1)
                {
                    _tiempoEsperaArchivos = (int)_confReader.GetValue("TiempoEsperaArchivos", typeof(int));
                }
                return _tiempoEsperaArchivos;
            }
        }

        /// <summary>
        /// TimeOut de respuestas 
        /// </summary>
        private Int32 _timeOut = -1;
        /// <summary>
        /// Cached after the first read unless the configured value is -1.
        /// </summary>
        public Int32 TimeOut
        {
           get
            {
              confReader();
                if (_timeOut == -1)
                {
                    _timeOut = (Int32)_confReader.GetValue("TimeOut", typeof(Int32));
                }

                return _timeOut;
            }
        }

        /// <summary>
        /// Para que el programa correr en modo debug
        ///  Muestra los mensaje de los logs por pantalla
        /// </summary>
        private Int32 _debug = -1;
        /// <summary>
        /// Integer flag read from config; callers decide which values turn on showing log messages
        /// on screen.
        /// </summary>
        public Int32 Debug
        {
            get
            {
                confReader();
                if (_debug == -1)
                {
                    _debug = (Int32)_confReader.GetValue("Debug", typeof(Int32));
                }

                return _debug;
            }
        }

        /// <summary>
        /// Tiempos de espera entre cada verificacion de archivos 
        /// Para poder validar los comprobantes se verifican los archivos en las carpetas de origenes
        /// </summary>

        private Int32 _tiempoBusquedaArchivos = -1;
        /// <summary>
        /// Separate key from TiempoEsperaArchivos although the summaries match; each is read and
        /// cached on its own.
        /// </summary>
        public Int32 TiempoBusquedaArchivos
        {
            get
            {
                confReader();
                if (_tiempoBusquedaArchivos == -1)
                {
                    _tiempoBusquedaArchivos = (Int32)_confReader.GetValue("TiempoBusquedaArchivos", typeof(Int32));
                }
                return _tiempoBusquedaArchivos;
            }
        }

        /// <summary>
        /// Enviar el mail con los error
        /// </summary>
        private int _sendMail = -1;
        /// <summary>
        /// Integer switch for sending error mail; the same -1 sentinel means -1 is never cached.
        /// </summary>
        public int SendMail
        {
            get
            {
                confReader();
                if (_sendMail == -1)
                {
                    _sendMail = (int)_confReader.GetValue("SendMail", typeof(int));
                }

                return _sendMail;
            }
        }


        /// <summary>
        /// Host de servidor Proxy
        /// </summary>
        private string _proxyHost;
        public string ProxyHost
        {
            get
            {
                confReader();
                if (_proxyHost == null)
                {
                    _proxyHost = (string)_confReader.GetValue("ProxyHost", typeof(string));
                }

                return _proxyHost;
            }
        }

        /// <summary>
        /// Puerto.
        /// </summary>
        private int _proxyPort = -1;
        /// <summary>
        /// A port of -1 would be reread on every access; any other integer is cached as is, with no
        /// range check.
        /// </summary>
        public int ProxyPort
        {
            get
            {
                confReader();
                if (_proxyPort == -1)
                {
                    _proxyPort = (int)_confReader.GetValue("ProxyPort", typeof(int));
                }

                return _proxyPort;
            }
        }

        /// <summary>
        /// Usuario del servidor Proxy
        /// </summary>
        private string _proxyUser;
        public string ProxyUser
        {
            get
            {
                confReader();
                if (_proxyUser == null)
                {
                    _proxyUser = (string)_confReader.GetValue("ProxyUser", typeof(string));
                }

                return _proxyUser;
            }
        }

        /// <summary>
        /// Password del servidor Proxy
        /// </summary>
        private string _proxyPassword;
        public string ProxyPassword
        {
            get
            {
                confReader();
                if (_proxyPassword == null)
                {
                    _proxyPassword = (string)_confReader.GetValue("ProxyPassword", typeof(string));
                }

                return _proxyPassword;
            }
        }

        /// <summary>
        /// Se usa proxy; 1 usa proxy, 0 no usa proxy
        /// </summary>
        private int _useProxy = -1;
        /// <summary>
        /// The summary gives 1 for use proxy and 0 for no proxy; values are not checked, so other
        /// integers reach callers unchanged.
        /// </summary>
        public int UseProxy
        {
            get
            {
                confReader();
                if (_useProxy == -1)
                {
                    _useProxy = (int)_confReader.GetValue("UseProxy", typeof(int));
                }

                return _useProxy;
            }
        }
        
        /// <summary>
        /// Condiguacion para Agrupar folder por mes,
        /// Para cumplir por normas de contabilidad
        /// </summary>
        private int _agruparPorMes = -1;
        /// <summary>
        /// Integer flag for grouping folders by month; cached with the -1 sentinel like the other
        /// flags.
        /// </summary>
        public int AgruparPorMes
        {
            get
            {
                confReader();
                if (_agruparPorMes == -1)
                {
                    _agruparPorMes = (int)_confReader.GetValue("AgruparPorMes", typeof(int));
                }

                return _agruparPorMes;
            }
        }

        /// <summary>
        /// Campo Empresa del XML,
        /// Va hasta 150 caracteres
        /// </summary>
        private string _empresa;
        /// <summary>
        /// The summary allows up to 150 characters; the length is not checked here.
        /// </summary>
        public string Empresa
        {
            get
            {
                confReader();
                if (_empresa == null)
                {
                    _empresa = (string)_confReader.GetValue("Empresa", typeof(string));
                }

                return _empresa;
            }
        }
        /// <summary>
        /// Campo Sucursal del XML,
        /// Hasta 150 caracteres
        /// </summary>
        private string _sucursal;
        /// <summary>
        /// The 150-character length is likewise not enforced when the value is read.
        /// </summary>
        public string Sucursal
        {
            get
            {
                confReader();
                if (_sucursal == null)
                {
                    _sucursal = (string)_confReader.GetValue("Sucursal", typeof(string));
                }

                return _sucursal;
            }
        }

    }
}
