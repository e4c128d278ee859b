/*
 * Supplies folders, file suffixes and extensions, mail, proxy, timing and company values as
 * read-only properties behind IConfiguracion. Each getter first makes sure the one shared
 * AppSettingsReader exists, then reads its key once and keeps the result in a backing field.
 * Strings use null as the "unread" marker and integers use -1. Folder and suffix keys carry a
 * trailing "2", while the others use the property name or a variant of it, so the property name
 * alone does not tell which entry is read. ListMailAddressTo is the only property that derives a
 * value: it splits the cached recipient string and keeps the pieces HelperValidation.isValidEmail
 * accepts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Mail;

namespace Alpha.Garretra
{
    /// <summary>
    /// Each setting is read from appSettings on first use and cached, so later edits to the file
    /// are not seen until a new instance is made.
    /// </summary>
    public class ConfiguracionAlpha : IConfiguracion
    {
        /// <summary>
        /// Filled lazily by getAppPath; it holds the working directory at the first call, not the
        /// folder of the executable.
        /// </summary>
        string _AppPath;
        /// <summary>
        /// Shared by every getter. It stays null until the first property get, so creating an
        /// instance touches no configuration.
        /// </summary>
        AppSettingsReader _confReader;
        #region Origen y Destino y Postfij Seguimiento
        /// <summary>
        /// Private backing fields, so only the configuration can fill them. Once a field is
        /// non-null, the appSettings entry is not read again for this instance.
        /// </summary>
        string _origenSeguimiento;
        string _origenPdf;
        string _destinoSeguimiento;
        string _destinoPdf;
       
        /// <summary>
        /// These suffix fields are public, so a caller may set them directly and bypass the
        /// configuration read; a non-null value is never replaced.
        /// </summary>
        public string _postSeguimiento;
        /// <summary>
        /// Same rule as _postSeguimiento. Assigning null from outside makes the next PostPdf get
        /// read "PostPdf2" again.
        /// </summary>
        public string _postPdf;
        #endregion
        #region Origen y Destino y Postfij Rets
        /// <summary>
        /// The plain Ret pair. The "_I" pair below has its own keys, so the two kinds can point at
        /// different destinations.
        /// </summary>
        string _origenRet;
        string _destinoRet;

        string _origenRet_I;
        string _destinoRet_I;
       
        /// <summary>
        /// Public like the other suffix fields. A value set here before the first get means
        /// "PostRet_I2" or "PostRet2" is never read.
        /// </summary>
        public string _postRet_I;
        public string _postRet;
        #endregion
        #region Origen y Destino y Postfij Simup
        /// <summary>
        /// Public like the suffix fields: any value assigned from outside wins over the
        /// configuration entry.
        /// </summary>
        public string _origenSimup;
        /// <summary>
        /// Public as well. Setting this field to null restores the configured DestinoSimup on the
        /// next get.
        /// </summary>
        public string _destinoSimup;
       
        public string _postSimup;
        #endregion
        #region Origen y Destino y Postfij AT_39
        /// <summary>
        /// The Estado trio is public too. A caller can redirect the Estado folders or suffix
        /// without touching the configuration file.
        /// </summary>
        public string _origenEstado;
        public string _destinoEstado;
        
        public string _postEstado;
        #endregion
        #region Origen y Destino y Postfij AT_40
        /// <summary>
        /// Public Ready trio. The same override-or-read rule applies, keyed by "OrigenReady2",
        /// "DestinoReady2" and "PostReady2".
        /// </summary>
        public string _origenReady;
        public string _destinoReady;
       
        public string _postReady;
        #endregion
        #region Origen y Destino y Postfij AT_52
        
        /// <summary>
        /// Public Usuario trio, read from the keys that end in "Usuario2" unless assigned first.
        /// </summary>
        public string _origenUsuario;
        public string _destinoUsuario;
        
        public string _postUsuario;
        #endregion
        #region Extensiones
        /// <summary>
        /// Private and read only from unsuffixed keys. No caller can override an extension.
        /// </summary>
        string _extEstado;
        string _extPdf;
        string _extRet;
        string _extSimup;
        string _extReady;
        string _extUsuario;
        #endregion
        #region Emails
        /// <summary>
        /// Raw recipient text as configured. ListMailAddressTo splits it on each get.
        /// </summary>
        string _toMailError;
        string _emailAsunto;
        string _emailAsuntoResumen;
        /// <summary>
        /// SMTP values follow the same null-means-unread rule. An entry holding an empty string is
        /// cached as "" and not read again.
        /// </summary>
        string _smtpServer;
        string _smtpUsuario;
        string _smtpPasword;
        string _emailFrom;
        #endregion
        #region Proxy
        /// <summary>
        /// The proxy port and the on/off flag are integers declared further down with the -1
        /// sentinel. These three hold text only.
        /// </summary>
        string _proxyHost;
        string _proxyUser;
        string _proxyPassword;
        #endregion
        #region Configuracion
        /// <summary>
        /// Read from the unsuffixed keys "Empresa" and "Sucursal".
        /// </summary>
        string _empresa;
        string _sucursal;
        #endregion

        /// <summary>
        /// The working directory is captured once; a later change of Environment.CurrentDirectory
        /// does not move this path.
        /// </summary>
        public string getAppPath()
        {
            // Example: the first call made while the current directory is C:\work stores C:\work.
            // A call made after a change to C:\other still returns C:\work.
            if (_AppPath == null)
                _AppPath = Environment.CurrentDirectory;
            return _AppPath;
        }

        /// <summary>
        /// Creates the reader on first use; every property calls this before reading, so no
        /// property depends on another having run first.
        /// </summary>
        void confReader()
        {
            // Only the reader object is created once. Each GetValue call below still goes to
            // appSettings, but the null checks limit it to one call per key.
            if (_confReader == null)
                _confReader = new AppSettingsReader();
        }

        #region Origenes y Destinos
        public string OrigenSeguimiento
        {
            // Null marks "not yet read". The key ends in "2", so the appSettings entry must carry
            // that suffix or GetValue throws.
            get
            {
                confReader();
                // Only null triggers the read, so an empty configured value is kept as "" for the
                // life of the instance.
                if (_origenSeguimiento == null)
                    _origenSeguimiento = (string)_confReader.GetValue("OrigenSeguimiento2", typeof(String));

                return _origenSeguimiento;
            }
        }
        public string OrigenPdf
        {
            get
            {
                confReader();
                // Reads "OrigenPdf2". Factory lists "*.pdf" files from this folder.
                if (_origenPdf == null)
                    _origenPdf = (string)_confReader.GetValue("OrigenPdf2", typeof(String));

                return _origenPdf;
            }
        }
        public string DestinoSeguimiento
        {
            get
            {
                confReader();
                // Reads "DestinoSeguimiento2" once. A missing key throws here on every get,
                // because the field stays null.
                if (_destinoSeguimiento == null)
                    _destinoSeguimiento = (string)_confReader.GetValue("DestinoSeguimiento2", typeof(String));
                return _destinoSeguimiento;
            }
        }
        public string DestinoPdf
        {
            get
            {
                confReader();
                if (_destinoPdf == null)
                    _destinoPdf = (string)_confReader.GetValue("DestinoPdf2", typeof(String));
                return _destinoPdf;
            }
        }
        /// <summary>
        /// _postSeguimiento is public. If a caller has already assigned it, this getter returns
        /// that value and never reads "PostSeguimiento2".
        /// </summary>
        public string PostSeguimiento
        {
            get
            {
                confReader();
                if (_postSeguimiento == null)
                    _postSeguimiento = (string)_confReader.GetValue("PostSeguimiento2", typeof(String));
                return _postSeguimiento;
            }
        }
        public string PostPdf
        {
            get
            {
                confReader();
                if (_postPdf == null)
                    _postPdf = (string)_confReader.GetValue("PostPdf2", typeof(String));
                return _postPdf;
            }
        }

        public string OrigenRet
        {
            get
            {
                // OrigenRet serves as the source folder for both the C-prefixed and the I-prefixed
                // Ret lists in Factory.
                confReader();
                if (_origenRet == null)
                    _origenRet = (string)_confReader.GetValue("OrigenRet2", typeof(String));
                return _origenRet;
            }
        }
        public string DestinoRet
        {
            get
            {
                confReader();
                if (_destinoRet == null)
                    _destinoRet = (string)_confReader.GetValue("DestinoRet2", typeof(String));
                return _destinoRet;
            }
        }

        public string OrigenRet_I
        {
            get
            {
                confReader();
                // Reads "OrigenRet_I2". Factory's Ret lists use OrigenRet, not this value.
                if (_origenRet_I == null)
                    _origenRet_I = (string)_confReader.GetValue("OrigenRet_I2", typeof(String));
                return _origenRet_I;
            }
        }
        public string DestinoRet_I
        {
            get
            {
                confReader();
                if (_destinoRet_I == null)
                    _destinoRet_I = (string)_confReader.GetValue("DestinoRet_I2", typeof(String));
                return _destinoRet_I;
            }
        }

        public string PostRet_I
        {
            get
            {
                confReader();
                if (_postRet_I == null)
                    _postRet_I = (string)_confReader.GetValue("PostRet_I2", typeof(String));
                return _postRet_I;
            }
        }
        /// <summary>
        /// PostRet and PostRet_I use separate keys ("PostRet2", "PostRet_I2") although both kinds
        /// are read from the same OrigenRet folder.
        /// </summary>
        public string PostRet
        {
            get
            {
                confReader();
                // This uses String instead of string in the cast. Both name the same type, so the
                // result is the same as in the getters above.
                if (_postRet == null)
                    _postRet = (String)_confReader.GetValue("PostRet2", typeof(String));
                return _postRet;
            }
        }

        public string OrigenSimup
        {
            get
            {
                confReader();
                // _origenSimup is public. A caller-assigned non-null path skips "OrigenSimup2"
                // entirely.
                if (_origenSimup == null)
                    _origenSimup = (String)_confReader.GetValue("OrigenSimup2", typeof(String));
                return _origenSimup;
            }
        }
        public string DestinoSimup
        {
            get
            {
                confReader();
                if (_destinoSimup == null)
                    _destinoSimup = (String)_confReader.GetValue("DestinoSimup2", typeof(String));
                return _destinoSimup;
            }
        }
        public string PostSimup
        {
            get
            {
                confReader();
                if (_postSimup == null)
                    _postSimup = (String)_confReader.GetValue("PostSimup2", typeof(String));
                return _postSimup;
            }
        }

        public string OrigenEstado
        {
            get
            {
                confReader();
                // Reads "OrigenEstado2". Factory lists "*.ESTADO" files from this folder.
                if (_origenEstado == null)
                    _origenEstado = (String)_confReader.GetValue("OrigenEstado2", typeof(String));
                return _origenEstado;
            }
        }
        public string DestinoEstado
        {
            get
            {
                confReader();
                if (_destinoEstado == null)
                    _destinoEstado = (String)_confReader.GetValue("DestinoEstado2", typeof(String));
                return _destinoEstado;
            }
        }
        public string PostEstado
        {
            get
            {
                confReader();
                if (_postEstado == null)
                    _postEstado = (String)_confReader.GetValue("PostEstado2", typeof(String));
                return _postEstado;
            }
        }

        public string OrigenReady
        {
            get
            {
                confReader();
                // Reads "OrigenReady2". Factory lists "*.READY" files from this folder.
                if (_origenReady == null)
                    _origenReady = (String)_confReader.GetValue("OrigenReady2", typeof(String));
                return _origenReady;
            }
        }
        public string DestinoReady
        {
            get
            {
                confReader();
                if (_destinoReady == null)
                    _destinoReady = (String)_confReader.GetValue("DestinoReady2", typeof(String));
                return _destinoReady;
            }
        }
        public string PostReady
        {
            get
            {
                confReader();
                if (_postReady == null)
                    _postReady = (String)_confReader.GetValue("PostReady2", typeof(String));
                return _postReady;
            }
        }

        #region nuevos usuario
        public string OrigenUsuario
        {
            get
            {
                confReader();
                // Reads "OrigenUsuario2". Factory lists "*.USUARIO" files from this folder.
                if (_origenUsuario == null)
                    _origenUsuario = (String)_confReader.GetValue("OrigenUsuario2", typeof(String));
                return _origenUsuario;
            }
        }
        public string DestinoUsuario
        {
            get
            {
                confReader();
                if (_destinoUsuario == null)
                    _destinoUsuario = (String)_confReader.GetValue("DestinoUsuario2", typeof(String));
                return _destinoUsuario;
            }
        }
        public string PostUsuario
        {
            get
            {
                confReader();
                if (_postUsuario == null)
                    _postUsuario = (String)_confReader.GetValue("PostUsuario2", typeof(String));
                return _postUsuario;
            }
        }
        #endregion
        #endregion
        #region Extensiones
        /// <summary>
        /// Extension keys have no "2" suffix, unlike the folder and suffix keys above.
        /// </summary>
        public string ExtEstado
        {
            get
            {
                confReader();
                if (_extEstado == null)
                    _extEstado = (String)_confReader.GetValue("ExtEstado", typeof(String));
                return _extEstado;
            }
        }
        public string ExtPdf
        {
            get
            {
                confReader();
                // Reads "ExtPdf" with no suffix. A public field cannot replace this value.
                if (_extPdf == null)
                    _extPdf = (String)_confReader.GetValue("ExtPdf", typeof(String));
                return _extPdf;
            }
        }
        public string ExtRet
        {
            get
            {
                confReader();
                if (_extRet == null)
                    _extRet = (String)_confReader.GetValue("ExtRet", typeof(String));
                return _extRet;
            }
        }

        public string ExtSimup
        {
            get
            {
                confReader();
                if (_extSimup == null)
                    _extSimup = (String)_confReader.GetValue("ExtSimup", typeof(String));
                return _extSimup;
            }
        }
        public string ExtReady
        {
            get
            {
                confReader();
                // Reads "ExtReady" once, under the same caching rule as the other extensions.
                if (_extReady == null)
                    _extReady = (String)_confReader.GetValue("ExtReady", typeof(String));
                return _extReady;
            }
        }

        public string ExtUsuario
        {
            get
            {
                confReader();
                if (_extUsuario == null)
                    _extUsuario = (String)_confReader.GetValue("ExtUsuario", typeof(String));
                return _extUsuario;
            }
        }
        #endregion
        #region Emails
        /// <summary>
        /// This list is rebuilt on every get; only the raw ToMailError string is cached.
        /// </summary>
        public List<MailAddress> ListMailAddressTo
        {
            get
            {
                confReader();
                // The raw string is cached, but the parsing below runs again on every get. An edit
                // to the field therefore never happens, and a missing "ToMailError" key throws on
                // each get.
                if (_toMailError == null)
                    _toMailError = (String)_confReader.GetValue("ToMailError", typeof(String));

                List<MailAddress> _listMailAddressTo = new List<MailAddress>();
                char[] delimitador = new char[] { ';', ',', ' ' };
                // An empty configured value splits into a single empty piece, which yields an
                // empty list.
                string[] lista = _toMailError.Split(delimitador);
                foreach (string strToMail in lista)
                {
                    // Empty pieces and entries the regex rejects are dropped silently, so a
                    // mistyped address only shrinks the list. If every entry fails, the list is
                    // empty rather than null.
                    if (strToMail.Trim().Length > 0 && HelperValidation.isValidEmail(strToMail))
                    {
                        // The piece goes to MailAddress as split, without trimming. Because space
                        // is a separator, a piece never contains a space.
                        _listMailAddressTo.Add(new MailAddress(strToMail));
                    }
                }

                // A new list each time, so a caller that adds or removes entries does not change
                // what later gets return.
                return _listMailAddressTo;
            }
        }
        public string EmailAsunto
        {
            get
            {
                confReader();
                if (_emailAsunto == null)
                    _emailAsunto = (String)_confReader.GetValue("EmailAsunto", typeof(String));

                return _emailAsunto;
            }
        }
        public string EmailAsuntoResumen
        {
            get
            {
                confReader();
                if (_emailAsuntoResumen == null)
                    _emailAsuntoResumen = (String)_confReader.GetValue("EmailAsuntoResumen", typeof(String));

                return _emailAsuntoResumen;
            }
        }
        
        public string SmtpServer
        {
            get
            {
                confReader();
                // Reads "SmtpServer" once per instance.
                if (_smtpServer == null)
                    _smtpServer = (String)_confReader.GetValue("SmtpServer", typeof(String));

                return _smtpServer;
            }
        }
        public string SmtpUsuario
        {
            get
            {
                confReader();
                if (_smtpUsuario == null)
                    _smtpUsuario = (String)_confReader.GetValue("SmtpUsuario", typeof(String));

                return _smtpUsuario;
            }
        }
        public string SmtpPasword
        {
            get
            {
                confReader();
                // The key is spelled "SmtpPasword", matching the property, so the configuration
                // entry must use that spelling.
                if (_smtpPasword == null)
                    _smtpPasword = (String)_confReader.GetValue("SmtpPasword", typeof(String));

                return _smtpPasword;
            }
        }
        /// <summary>
        /// -1 marks "not yet read" for the integer settings. A configured value of -1 is therefore
        /// read again on every get.
        /// </summary>
        private int _smtpEnableSsl = -1;
        public int SmtpEnableSsl
        {
            get
            {
                confReader();
                if (_smtpEnableSsl == -1)
                    _smtpEnableSsl = (int)_confReader.GetValue("SmtpEnableSsl", typeof(int));

                return _smtpEnableSsl;
            }
        }
        public string EmailFrom
        {
            get
            {
                confReader();
                // The key is "From", not "EmailFrom".
                if (_emailFrom == null)
                    _emailFrom = (String)_confReader.GetValue("From", typeof(String));

                return _emailFrom;
            }
        }
        private int _smtpAuth = -1;
        public int SmtpAuth
        {
            get
            {
                confReader();
                // Same conversion as SmtpEnableSsl. The entry must be integer text.
                if (_smtpAuth == -1)
                    _smtpAuth = (int)_confReader.GetValue("SmtpAuth", typeof(int));
                return _smtpAuth;
            }
        }
        #endregion
        #region Configuracion
        /// <summary>
        /// Same -1 sentinel as the SMTP flags: each of these is read once unless its configured
        /// value is itself -1.
        /// </summary>
        private int _tiempoEsperaArchivos = -1;
        /// <summary>
        /// These three start at -1 like _tiempoEsperaArchivos and share its re-read rule.
        /// </summary>
        private int _timeOut = -1;
        private int _debug = -1;
        private int _tiempoBusquedaArchivos = -1;
        private int _sendMail = -1;
        public int TiempoBusquedaArchivos
        {
            get
            {
                confReader();
                // Reads "TiempoBusquedaArchivos" as an int. A configured 0 is cached, because only
                // -1 means unread.
                if (_tiempoBusquedaArchivos == -1)
                    _tiempoBusquedaArchivos = (int)_confReader.GetValue("TiempoBusquedaArchivos", typeof(int));
                return _tiempoBusquedaArchivos;
            }
        }
        public int TimeOut
        {
            get
            {
                confReader();
                // Reads "TimeOut" as an int once, unless its configured value is -1.
                if (_timeOut == -1)
                    _timeOut = (int)_confReader.GetValue("TimeOut", typeof(int));
                return _timeOut;
            }
        }
        public int Debug
        {
            get
            {
                confReader();
                // Reads "Debug" as an integer, not a boolean, so the entry must hold integer text.
                if (_debug == -1)
                    _debug = (int)_confReader.GetValue("Debug", typeof(int));
                return _debug;
            }
        }
        public int TiempoEsperaArchivos
        {
            get
            {
                confReader();
                // The if governs only the single assignment below, despite its indentation.
                if(_tiempoEsperaArchivos==-1)
                _tiempoEsperaArchivos = (int)_confReader.GetValue("TiempoEsperaArchivos", typeof(int));
                return _tiempoEsperaArchivos;
            }
        }
        public int SendMail
        {
            get
            {
                confReader();
                // Reads "SendMail" as an int under the same sentinel rule.
                if (_sendMail == -1)
                    _sendMail = (int)_confReader.GetValue("SendMail", typeof(int));
                return _sendMail;
            }
        }
        #endregion
        #region Proxy
        public string ProxyHost
        {
            get
            {
                confReader();
                // Reads "ProxyHost" once. It is cached whether or not UseProxy is set.
                if (_proxyHost == null)
                    _proxyHost = (String)_confReader.GetValue("ProxyHost", typeof(String));
                return _proxyHost;
            }
        }
        /// <summary>
        /// A configured port of -1 would be read again on every get, because -1 is the unread
        /// marker.
        /// </summary>
        private int _proxyPort = -1;
        public int ProxyPort
        {
            get
            {
                confReader();
                if (_proxyPort == -1)
                    _proxyPort = (int)_confReader.GetValue("ProxyPort", typeof(int));
                return _proxyPort;
            }
        }
        public string ProxyUser
        {
            get
            {
                confReader();
                // Read from "ProxyUser". Like the host, it is fetched only when this getter runs.
                if (_proxyUser == null)
                    _proxyUser = (String)_confReader.GetValue("ProxyUser", typeof(String));
                return _proxyUser;
            }
        }
        
        public string ProxyPassword
        {
            get
            {
                confReader();
                if (_proxyPassword == null)
                    _proxyPassword = (String)_confReader.GetValue("ProxyPassword", typeof(String));
                return _proxyPassword;
            }
        }

        /// <summary>
        /// Integer flag with the -1 sentinel. The entry must hold integer text.
        /// </summary>
        private int _useProxy = -1;
        public int UseProxy
        {
            get
            {
                confReader();
                if (_useProxy == -1)
                    _useProxy = (int)_confReader.GetValue("UseProxy", typeof(int));
                return _useProxy;
            }
        }

        /// <summary>
        /// Placed next to the proxy values but read from its own "AgruparPorMes" key, with the same
        /// -1 sentinel.
        /// </summary>
        private int _agruparPorMes = -1;
        public int AgruparPorMes
        {
            get
            {
                confReader();
                if (_agruparPorMes == -1)
                    _agruparPorMes = (int)_confReader.GetValue("AgruparPorMes", typeof(int));
                return _agruparPorMes;
            }
        }
        #endregion
        #region Empresa Sucursal
        public string Empresa
        {
            get
            {
                confReader();
                // Reads "Empresa" once per instance.
                if (_empresa == null)
                    _empresa = (String)_confReader.GetValue("Empresa", typeof(String));
                return _empresa;
            }
        }
        public string Sucursal
        {
            get
            {
                confReader();
                // Reads "Sucursal" once per instance.
                if (_sucursal == null)
                    _sucursal = (String)_confReader.GetValue("Sucursal", typeof(String));
                return _sucursal;
            }
        }
        #endregion
    }
}
