/*
 * Provides process-wide settings from static, lazily filled fields. The application path and the
 * two integers read from the app settings are each loaded on first access and reused afterwards.
 * The active IConfiguracion must be chosen with setFileConfiguracion before anything reads
 * Configuracion, which FileToProcess and Mail both do.
 */
using System;
using System.Web;
using System.Configuration;

namespace Alpha.Garretra
{
    public static class ConfiguracionFactory
    {
        private static string _AppPath = null;
        private static AppSettingsReader _confReader = null;
        private static int _cascada = -1;
        private static int _default = -1;

        public static string getAppPath( )
        {
            // The directory is captured only on the first call, so later changes to the current
            // directory are not seen.
            if (_AppPath == null)
            {
                _AppPath = Environment.CurrentDirectory;                                
            }
            return _AppPath;       
        }

        /// <summary>
        /// Creates the shared reader once; both integer properties call this first so the reader is
        /// never null when they use it.
        /// </summary>
        private static void confReader()
        {
            if (_confReader == null)
            {
                _confReader = new AppSettingsReader();
            }
        }

      
        public static int Cascada
        {
            get
            {
                confReader();
                // -1 means "not read yet", so a configured value of -1 is read again on every
                // access; GetValue throws if the key is missing or not an int.
                if (_cascada == -1)
                {
                    _cascada = (int)_confReader.GetValue("Cascada", typeof(int));
                }
                return _cascada;
            }
        }

        public static int Default
        {
            get
            {
                confReader();
                if (_default == -1)
                {
                    _default = (int)_confReader.GetValue("Default", typeof(int));
                }
                return _default;
            }
        }

        public static IConfiguracion _configuracion = null;
        /// <summary>
        /// A value of 1 selects Configuracion and any other value selects ConfiguracionAlpha;
        /// calling again replaces the earlier choice for all later readers.
        /// </summary>
        public static void setFileConfiguracion(int nroconfiguracion)
        {
            if (nroconfiguracion == 1)
            {
                _configuracion = new Configuracion();
            }
            else {
                _configuracion = new ConfiguracionAlpha();                
            }
        }

        public static IConfiguracion Configuracion
        {
            get
            {
                // Reading it before setFileConfiguracion throws.
                if (_configuracion == null) {
                    throw new Exception("Error no se inicializo la cascada");
                }
                return _configuracion;
            }

            
        }
        
    }
    
}
