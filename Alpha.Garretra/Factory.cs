/*
 * Turns the contents of the configured incoming folders into lists of FileToProcess, one method
 * per file kind. Each method fetches its source folder from ConfiguracionFactory.Configuracion and
 * lists it with a fixed search pattern. It then wraps each path in a FileToProcess in a second
 * step. The first step reports failures by mail and carries on. The second step catches only
 * FileNotFoundException, and any other exception raised there reaches the caller. The two Ret
 * methods share OrigenRet and split its files by the first letter of the name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Alpha.Garretra
{
    /// <summary>
    /// Each method lists one kind of incoming file from its configured folder. A folder error is
    /// mailed and yields an empty list; a FileNotFoundException while building the list yields
    /// null, so callers must handle both.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Result order is whatever Directory.GetFiles returns. No sorting is applied, and each
        /// entry holds the full path.
        /// </summary>
        public static List<FileToProcess> getListFilesPdfs()
        {
            // Null here is the signal that listing failed. The second step relies on it to skip
            // the loop.
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            // Reading the configured folder also happens inside this try, so an exception from the
            // configuration lands in the general catch and is mailed. With a three-letter
            // extension such as *.pdf, GetFiles also matches longer extensions that begin with
            // pdf.
            try
            {
                // Folder errors do not propagate. _files stays null, and an empty list is returned
                // after the mail is sent.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenPdf, "*.pdf");
            }
            catch (UnauthorizedAccessException uae)
            {

                // Each catch branch does the same thing. The specific types come before Exception,
                // as C# requires for overlapping catches.
                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }

            try
            {
                // _files is null only when GetFiles failed above.
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        // Every listed path is written at Debug level, one entry per file.
                        MyLog.getLog().Debug(_filestr);
                    }

                // Empty when the folder failed or held no matching file. The caller cannot tell
                // these two cases apart.
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error(fe.Message);
                Mail.sendMailError("RecorrerDir", fe);
                // Null here, as opposed to an empty list, means wrapping the paths failed. Entries
                // built before the failure are discarded.
                return null;
            }
        }

        public static List<FileToProcess> getListFilesSimups()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                // Pattern "*.SIMUP". The flow is the same two steps as getListFilesPdfs.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenSimup, "*.SIMUP");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }

            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        MyLog.getLog().Debug(_filestr);
                    }
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error(fe.Message);
                Mail.sendMailError("RecorrerDir", fe);
                return null;
            }
        }

        public static List<FileToProcess> getListFilesEstado()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                // Pattern "*.ESTADO" in OrigenEstado. Its error text names this method.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenEstado, "*.ESTADO");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }
            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        MyLog.getLog().Debug(_filestr);
                    }
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error("Error getListFilesEstado" + fe.Message);
                Mail.sendMailError("getListFilesEstado", fe);
                return null;
            }
        }

        public static List<FileToProcess> getListFilesReady()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                // Pattern "*.READY" in OrigenReady.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenReady, "*.READY");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }
            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        MyLog.getLog().Debug(_filestr);
                    }
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error("Error getListFilesReady" + fe.Message);
                Mail.sendMailError("getListFilesReady", fe);
                return null;
            }
        }


        public static List<FileToProcess> getListFilesUsuario()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                // Pattern "*.USUARIO" in OrigenUsuario.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenUsuario, "*.USUARIO");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }
            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        MyLog.getLog().Debug(_filestr);
                    }
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error("Error getListFilesUsuario" + fe.Message);
                Mail.sendMailError("getListFilesUsuario", fe);
                return null;
            }
        }

        public static List<FileToProcess> getListFilesSeguimiento()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                // Pattern "*.SEGUIMIENTO" in OrigenSeguimiento.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenSeguimiento, "*.SEGUIMIENTO");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }
            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        MyLog.getLog().Debug(_filestr);
                    }
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                // The log and mail text name getListFilesUsuario, so failures from this method are
                // reported under that name.
                MyLog.getLog().Error("Error getListFilesUsuario" + fe.Message);
                Mail.sendMailError("getListFilesUsuario", fe);
                return null;
            }
        }
        /// <summary>
        /// Lists the Ret files whose names start with C. getListFilesRets_I reads the same folder
        /// for names starting with I.
        /// </summary>
        public static List<FileToProcess> getListFilesRets_C()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                // The pattern selects by name prefix: every file in OrigenRet whose name starts
                // with C, with any extension. These files are not logged one by one.
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenRet, "C*.*");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }
            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                    }
                // Same empty-or-null contract as the other methods, but without per-file Debug
                // lines.
                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error(fe.Message);
                Mail.sendMailError("getListFilesRets_C", fe);
                return null;
            }

        }
        public static List<FileToProcess> getListFilesRets_I()
        {
            string[] _files = null;
            List<FileToProcess> _lstFilesHelper = new List<FileToProcess>();
            try
            {
                _files = Directory.GetFiles(ConfiguracionFactory.Configuracion.OrigenRet, "I*.*");
            }
            catch (UnauthorizedAccessException uae)
            {

                Mail.sendMailError(uae);
            }
            catch (DirectoryNotFoundException unfe)
            {

                Mail.sendMailError(unfe);
            }
            catch (Exception e)
            {
                Mail.sendMailError(e);
            }
            try
            {
                if (_files != null)
                    foreach (string _filestr in _files)
                    {
                        _lstFilesHelper.Add(new FileToProcess(_filestr));
                        MyLog.getLog().Debug(_filestr);
                    }

                return _lstFilesHelper;

            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error("getListFilesRets_I" + fe.Message);
                Mail.sendMailError("getListFilesRets_I", fe);
                // Null signals that wrapping failed, as in the other methods.
                return null;
            }

        }
    }
}
