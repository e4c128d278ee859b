/*
 * Wraps one existing file path and derives name parts and related paths from it. The file must
 * exist when the object is built. The name parts are computed on first use and cached. Most
 * helpers treat the name without extension as a one-letter type ("C" or "I") followed by a
 * 16-character key. The key is used to find the partner file of the other type under the
 * configured OrigenRet folder. Age checks compare the file's creation time with the configured
 * wait in minutes.
 */
using System;
using System.IO;

namespace Alpha.Garretra
{
    public class FileToProcess
    {
        private string _fullPath;
        private string _fileName;
        private string _fileNameWithoutExtension;
        private string _directoryName;
        private string _extension;

        public string FullPath
        {
            get
            {
                return _fullPath;
            }
        }

        /// <summary>
        /// Existence is checked only here; if the file is deleted later, the properties still
        /// return values and only file calls fail.
        /// </summary>
        public FileToProcess(string fullPath)
        {
            _fullPath = fullPath;
            if (!(exist()))
            {
                throw  new Exception("El archivo " + fullPath + " no existe ");               
            }
        }

        public string FileName
        {
            get
            {
                if (_fileName == null)
                {
                    _fileName = Path.GetFileName(_fullPath);
                }
                return _fileName;

            }
        }

        public string FileNameWithoutExtension
        {
            get
            {
                if (_fileNameWithoutExtension == null)
                {

                    _fileNameWithoutExtension = Path.GetFileNameWithoutExtension(_fullPath);
                }
                return _fileNameWithoutExtension;
            }
        }

        public string DirectoryName
        {
            get
            {
                if (_directoryName == null)
                {
                    _directoryName = Path.GetDirectoryName(_fullPath);
                }

                return _directoryName;
            }
        }

        public string Extension
        {
            get
            {
                if (_extension == null) {
                    _extension = Path.GetExtension(_fullPath);
                }
                return _extension;                   
            }
        }

        /// <summary>
        /// The type letter is the first character of the name without extension; an empty name
        /// makes Substring throw.
        /// </summary>
        public string getTipoArchivo()
        {
            return FileNameWithoutExtension.Substring(0, 1);
        }

        private bool isOficializado()
        {
            if (FileNameWithoutExtension.Length == 17)
            {
                string tipoArchivo = getTipoArchivo();
                if (tipoArchivo == "C" || tipoArchivo == "I")
                {
                    return true;
                }
            }
            MyLog.getLog().Debug(FileNameWithoutExtension + " el archivo no corresponde a una destinacion oficializadas.");
            return false;
        }

        private bool isOld()
        {
            DateTime dateFile = System.IO.File.GetCreationTime(_fullPath);
            DateTime dateNow = DateTime.Now;
            // Example: with TiempoEsperaArchivos = 5, a file created 6 minutes ago gives 6 > 5, so
            // it counts as old; exactly 5 minutes is not enough.
            TimeSpan amountTime = dateNow - dateFile;

            return (amountTime.TotalMinutes > ConfiguracionFactory.Configuracion.TiempoEsperaArchivos);
        }

        public bool isValidFile()
        {
            return isOld();
        }

        private bool exist()
        {
            MyLog.getLog().Debug("El archivo " + _fullPath + "  existe:" + File.Exists(_fullPath).ToString());
            return File.Exists(_fullPath);
        }

        //quita la extension y la inicial
        public string getDestinacion()
        {
            string destinacion = Path.GetFileNameWithoutExtension(_fullPath);
            // Names of 16 characters or fewer come back whole; longer names skip the first
            // character and keep the next 16, so "C1234567890123456" gives "1234567890123456".
            if (destinacion.Length <= 16)
            {
                return destinacion;
            }
            return destinacion.Substring(1, 16);
        }

        public string getFullPathToFileRetI()
        {
            // Needs at least 17 characters in the name or Substring throws; the partner path keeps
            // this file's extension.
            string destinacion = FileNameWithoutExtension.Substring(1,16);

            return Path.Combine(ConfiguracionFactory.Configuracion.OrigenRet, "I" + destinacion + Extension);
        }

        public string getFullPathToFileRetC()
        {
            string destinacion = FileNameWithoutExtension.Substring(1,16);

            return Path.Combine(ConfiguracionFactory.Configuracion.OrigenRet, "C" + destinacion + Extension);
        }

        /// <summary>
        /// A C file returns a fresh copy of itself, which checks existence again. Otherwise the C
        /// partner is looked up in OrigenRet, not in this file's own folder, and the constructor
        /// throws if it is missing.
        /// </summary>
        public FileToProcess getFileC()
        {
            if (getTipoArchivo() == "C")
            {
                return new FileToProcess(this._fullPath);
            }
            else
            {
                return new FileToProcess(getFullPathToFileRetC());
            }
        }

        public FileToProcess getFileI()
        {
            if (getTipoArchivo() == "I")
            {
                return new FileToProcess(this._fullPath);
            }
            else
            {
                return new FileToProcess(getFullPathToFileRetI());
            }
        }
    }
}
