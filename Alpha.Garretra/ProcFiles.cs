/*
 * Uploads files from watched folders and archives the ones the remote side accepts. Recorrer reads
 * Cascada and Default through ConfiguracionFactory, so a missing or non-integer Cascada setting
 * throws before any pass runs, then sets the shared static configuration and calls eight folder
 * passes in a fixed order, once per configuration. Each pass gets its list from Factory, keeps
 * files older than TiempoEsperaArchivos minutes, sends each through the matching HttpPost method,
 * moves a file answered ok with moverFile, and mails its collected Resumen entries under
 * EmailAsuntoResumen. The passes, the age check, moverFile and Mail all read the configuration at
 * call time, so it must be set before the first pass and stays shared until the next switch.
 * getMD5 and convertToHex together turn a file's bytes into a lowercase hex MD5 string, and
 * moverFilePDF performs the moverFile steps with DestinoPdf as the target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Net.Mail;

namespace Alpha.Garretra
{
    /// <summary>
    /// Drives one pass over every configured folder, uploading files that are old enough and
    /// archiving those the web service accepts.
    /// </summary>
    public static class ProcFiles     
    {

        /// <summary>
        /// Runs the eight folder passes in a fixed order for each configuration; each pass catches
        /// its own errors, so one failing folder does not stop the others.
        /// </summary>
        public static void Recorrer()
        {
            

            // With Cascada equal to 1 both configurations are processed in turn, and any other
            // value runs just the one named by Default.
            if (ConfiguracionFactory.Cascada == 1)
            {
                //Primera Configuracion
                ConfiguracionFactory.setFileConfiguracion(1);
                // Every pass below reads ConfiguracionFactory.Configuracion at call time, so the
                // configuration must be set first.
                RecorrerDirRet_C();
                // Each pass builds its own file list when it starts, so a file that arrives in a
                // folder after its pass has begun waits for the next call to Recorrer.
                RecorrerDirRet_I();
                RecorrerDirPdf();
                // From this pass on, summaries list only failures, while the three passes before
                // this one list every file they attempted.
                RecorrerDirSimups();
                RecorrerDirEstado();
                RecorrerDirReady();
                RecorrerDirUsuario();
                RecorrerDirSeguimiento();

                //Segunda Configuracion
                ConfiguracionFactory.setFileConfiguracion(2);
                // Switching here replaces the shared configuration, so paths, mail settings and
                // the age limit of the second set apply from this point on.
                RecorrerDirRet_C();
                // Because every pass fetches its list outside its try, an exception from any
                // listing in the first series escapes Recorrer, and this second configuration is
                // then never set or processed.
                RecorrerDirRet_I();
                RecorrerDirPdf();
                RecorrerDirSimups();
                RecorrerDirEstado();
                RecorrerDirReady();
                RecorrerDirUsuario();
                // When this returns, the second configuration stays active in ConfiguracionFactory
                // until the next Recorrer sets it again.
                RecorrerDirSeguimiento();
            }
            else
            {
                //Configuracion por defecto
                ConfiguracionFactory.setFileConfiguracion(ConfiguracionFactory.Default);

                // Default goes straight to setFileConfiguracion, so a Default of 1 runs
                // Configuracion, and any other value, 2 or 0 alike, runs ConfiguracionAlpha.
                RecorrerDirRet_C();
                RecorrerDirRet_I();
                RecorrerDirPdf();
                RecorrerDirSimups();
                RecorrerDirEstado();
                RecorrerDirReady();
                RecorrerDirUsuario();
                RecorrerDirSeguimiento();
            }
            
        }

        /// <summary>
        /// Uploads I*.RET files; every uploaded file goes into the summary mail, and those answered
        /// "ok" are moved to DestinoRet_I.
        /// </summary>
        private static void RecorrerDirRet_I()
        {
            // Results for this pass only: each entry pairs a file name with either the web service
            // reply or an error text, and the whole list becomes one summary mail at the end.
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirRet_I()******");
            // The file list is fetched outside the try, so an exception while listing escapes this
            // method and skips the later passes in Recorrer.
            List<FileToProcess> listFilesRets_I = Factory.getListFilesRets_I();
            
            // This outer try mainly guards the summary building and sending; per-file failures are
            // caught by the inner try and do not reach it.
            try
            {
                // If Factory returns null, the foreach throws NullReferenceException into the
                // outer catch, which logs it and sends no summary.
                foreach (FileToProcess file in listFilesRets_I)
                {
                    try
                    {
                        // Only the age check is applied here; files younger than
                        // TiempoEsperaArchivos minutes are left where they are for a later pass.
                        if (file.isValidFile())
                        {
                            // getDestinacion strips the extension and, for names over 16
                            // characters, the leading letter, e.g. I1234567890123456.RET sends
                            // 1234567890123456, while a name of 16 or fewer characters is sent
                            // whole.
                            string resultado = HttpPost.SendRet_I(file.FullPath, file.getDestinacion());
                            // The reply is compared trimmed and case-insensitively, so " OK "
                            // counts as success; a null reply goes to the null branch below.
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                // A failed move is reported by its own error mail inside moverFile
                                // and does not remove the file from this summary.
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoRet_I);
                                // The summary keeps the reply exactly as returned, untrimmed, so
                                // an accepted file may show as "OK" or " ok " depending on the
                                // service.
                                listaResumen.Add(new Resumen(file.FileName, resultado));
                            }
                            else
                            {
                                // A null reply gets a fixed message because the summary needs text
                                // for the file; any other non-ok reply is passed on verbatim
                                // below.
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo I*.RET al webservice.");
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo I*.RET al webservice."));
                                }
                                else
                                {
                                    // A rejected file is not moved, so it stays in the watched
                                    // folder and is tried again, and summarised again, on each
                                    // later pass while it remains there.
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            // Example: with TiempoEsperaArchivos at 5, a file created 3 minutes
                            // ago ends up here; the check is strictly greater than, so it is
                            // uploaded only once more than 5 minutes have passed.
                            MyLog.getLog().Debug(file.FileName + " Ret I muy Joven");
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // A per-file exception is recorded and the loop carries on with the next
                        // file.
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        // Only the message is logged, without the stack trace, and the same text
                        // is what the summary shows for this file.
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                // A summary mail goes out only when at least one file was attempted; a pass with
                // only young files sends nothing.
                if (listaResumen.Count > 0)
                {
                    // Example: two entries build the body first<br>second<br>, ending with a
                    // trailing <br>.
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirRet_I Subidos: " + resumen.ToString());
                        // Entries are joined with <br> because sendMail sends the body as HTML.
                        msg = msg +resumen.ToString() + "<br>";
                    }
                    // The returned bool is ignored; sendMail logs its own failure and returns
                    // false instead of throwing, so a mail error does not end the pass.
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                // Reached only if something outside the per-file try throws; the message is logged
                // and no error mail is sent.
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirRet_I()******");
            }
        }

        /// <summary>
        /// Same flow as RecorrerDirRet_I for C*.RET files, archived to DestinoRet.
        /// </summary>
        private static void RecorrerDirRet_C()
        {
            // Mirrors RecorrerDirRet_I step for step, so a change to the reply check or the
            // summary format belongs in both.
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirRet()******");
            // Ret C runs first in Recorrer, so an exception while listing here escapes and stops
            // all seven passes that follow it.
            List<FileToProcess> listFilesRets_C = Factory.getListFilesRets_C();
            try
            {
                foreach (FileToProcess file in listFilesRets_C)
                {
                    try
                    {
                        if (file.isValidFile()) { 
                        
                            string resultado = HttpPost.SendRet_C(file.FullPath,file.getDestinacion()); 
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                MyLog.getLog().Debug(file.FileName + "Subio ok");
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoRet);
                                listaResumen.Add(new Resumen(file.FileName, resultado));
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo RET al webservice.");
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo RET al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Ret C muy Joven");
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirRet_C Subidos: " + resumen.ToString());
                        msg = msg +resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirRet()******");
            }
        }

        /// <summary>
        /// Uploads SIMUP files to DestinoSimup; unlike the RET and PDF passes, only failures are
        /// added to the summary, so a fully successful pass sends no mail.
        /// </summary>
        private static void RecorrerDirSimups()
        {
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirSimups()******");
            List<FileToProcess> listFilesSimups = Factory.getListFilesSimups();
            try
            {
                foreach (FileToProcess file in listFilesSimups)
                {
                    try
                    {
                        if (file.isValidFile()) { 
                        
                            string resultado = HttpPost.SendSimup(file.FullPath, file.getDestinacion());
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                // moverFile mails its own errors, so a failed archive move of an
                                // accepted SIMUP file still produces an error mail even though
                                // this summary stays empty.
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoSimup);
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo SIMUP al webservice.");
                                    // The summary text writes simup in lower case while the log
                                    // line uses SIMUP; both mark the same null reply.
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo simup al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Simup muy Joven");
                        }
                    }
                    catch (Exception ex)
                    {
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                // Since only failures are listed, a mail from this pass means at least one SIMUP
                // file was rejected, got no reply or threw.
                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirSimups Subidos: " + resumen.ToString());
                        msg = msg + resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirSimups()******");
            }
        }

        /// <summary>
        /// Uploads Estado files to DestinoEstado; only failures reach the summary.
        /// </summary>
        private static void RecorrerDirEstado()
        {
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirEstado()******");
            List<FileToProcess> listFilesEstado = Factory.getListFilesEstado();
            try
            {
                foreach (FileToProcess file in listFilesEstado)
                {
                    try
                    {
                        // isValidFile reads TiempoEsperaArchivos from ConfiguracionFactory on
                        // every call, so the age limit follows whichever configuration Recorrer
                        // set last.
                        if (file.isValidFile())
                        { 

                            string resultado = HttpPost.SendEstados(file.FullPath, file.getDestinacion());
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoEstado);
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo Estado al webservice.");
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo Estado al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo Estado: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Estado muy Joven");
                        }
                            
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the age check, getDestinacion or the upload all land
                        // here, and the file is listed in the summary with that message.
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirEstado Subidos: " + resumen.ToString());
                        msg = msg + resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirEstado()******");
            }
        }

        /// <summary>
        /// Uploads Ready files to DestinoReady; only failures reach the summary.
        /// </summary>
        private static void RecorrerDirReady()
        {
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirReady()******");
            List<FileToProcess> listFilesReady = Factory.getListFilesReady();
            try
            {
                foreach (FileToProcess file in listFilesReady)
                {
                    try
                    {
                        if (file.isValidFile())
                        {

                            string resultado = HttpPost.SendReady(file.FullPath, file.getDestinacion());
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                // Accepted Ready files go to DestinoReady of the current
                                // configuration, inside a month folder when AgruparPorMes is 1.
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoReady);
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo Ready al webservice.");
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo Ready al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo Ready: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Ready muy Joven");
                        }
                            
                    }
                    catch (Exception ex)
                    {
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirReady Subidos: " + resumen.ToString());
                        msg = msg + resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirReady()******");
            }
        }

        /// <summary>
        /// Uploads Usuario files to DestinoUsuario; only failures reach the summary.
        /// </summary>
        private static void RecorrerDirUsuario()
        {
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirUsuario()******");
            // Fetched outside the try, so a listing error here skips both this pass and
            // RecorrerDirSeguimiento.
            List<FileToProcess> listFilesUsuario = Factory.getListFilesUsuario();
            try
            {
                foreach (FileToProcess file in listFilesUsuario)
                {
                    try
                    {
                        if (file.isValidFile())
                        {

                            string resultado = HttpPost.SendUsuario(file.FullPath, file.getDestinacion());
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoUsuario);
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo Usuario al webservice.");
                                    // The summary wording matches the log line above, so mail and
                                    // log can be matched by file name.
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo Usuario al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo Usuario: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Archivo Usuario muy Joven.");
                        }
                    }
                    catch (Exception ex)
                    {
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirUsuario Subidos: " + resumen.ToString());
                        msg = msg + resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirUsuario()******");
            }
        }

        /// <summary>
        /// Uploads Seguimiento files to DestinoSeguimiento; only failures reach the summary, and
        /// the log lines reuse the Usuario wording.
        /// </summary>
        private static void RecorrerDirSeguimiento()
        {
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirSeguimiento()******");
            List<FileToProcess> listSeguimientos = Factory.getListFilesSeguimiento();
            try
            {
                // This is the last pass of each series, so its summary, when there is one, is the
                // final summary mail for that configuration.
                foreach (FileToProcess file in listSeguimientos)
                {
                    try
                    {
                        if (file.isValidFile())
                        {

                            string resultado = HttpPost.SendSeguimiento(file.FullPath, file.getDestinacion());
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoSeguimiento);
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo Seguimiento al webservice.");
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo Seguimiento al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo Usuario: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Archivo Usuario muy Joven.");
                        }
                    }
                    catch (Exception ex)
                    {
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirUsuario Subidos: " + resumen.ToString());
                        msg = msg + resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirUsuario()******");
            }
        }
        
        /// <summary>
        /// Uploads PDFs to DestinoPdf; like the RET passes, every attempted file is added to the
        /// summary.
        /// </summary>
        private static void RecorrerDirPdf()
        {
            List<Resumen> listaResumen = new List<Resumen>();
            MyLog.getLog().Debug("******Entro a RecorrerDirPdf()******");
            List<FileToProcess> listaFilesPdf = Factory.getListFilesPdfs();
            try
            {
                foreach (FileToProcess file in listaFilesPdf)
                {
                    try
                    {
                        if (file.isValidFile())
                        {
 
                            // PDF uploads are keyed by getDestinacion too, so a PDF named
                            // X1234567890123456.pdf sends 1234567890123456, and a short name is
                            // sent whole.
                            string resultado = HttpPost.SendPdf(file.FullPath, file.getDestinacion());
                            if (resultado != null && resultado.Trim().ToLower() == "ok")
                            {
                                // moverFile with DestinoPdf gives the same target folder as
                                // moverFilePDF below, with month grouping applied the same way.
                                moverFile(file.FullPath
                                        , ConfiguracionFactory.Configuracion.DestinoPdf);
                                listaResumen.Add(new Resumen(file.FileName, resultado));
                            }
                            else
                            {
                                if (resultado == null)
                                {
                                    MyLog.getLog().Error("Error enviando el archivo PDF al webservice.");
                                    listaResumen.Add(new Resumen(file.FileName, "Error enviando el archivo PDF al webservice."));
                                }
                                else
                                {
                                    MyLog.getLog().Error("Error: " + resultado + " en el archivo: " + file.FileName);
                                    listaResumen.Add(new Resumen(file.FileName, resultado));
                                }
                            }
                        }
                        else
                        {
                            MyLog.getLog().Debug(file.FileName + " Pdf muy Joven");
                        }
                    }
                    catch (Exception ex)
                    {
                        listaResumen.Add(new Resumen(file.FileName, ex.Message));
                        MyLog.getLog().Error(ex.Message);
                    }
                }

                if (listaResumen.Count > 0)
                {
                    string msg = "";
                    foreach (Resumen resumen in listaResumen)
                    {
                        MyLog.getLog().Debug("RecorrerDirPdf Subidos: " + resumen.ToString());
                        msg = msg + resumen.ToString() + "<br>";
                    }
                    Mail.sendMail(msg, ConfiguracionFactory.Configuracion.EmailAsuntoResumen);
                }
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error(ex.Message);
            }
            finally
            {
                MyLog.getLog().Debug("******Salio a RecorrerDirPdf()******");
            }
        }

        /// <summary>
        /// Moves a processed file into pathDestino, or into a month folder under it, replacing any
        /// file of the same name there; errors are logged and mailed, never rethrown.
        /// </summary>
        private static void moverFile(string file, string pathDestino)
        {
            // Declared before the try, but the error log below prints only the source path, not
            // this destination.
            string fileDestino = "";
            try
            {
                MyLog.getLog().Debug("******Entro moverFile()******");
                string subDirectory = "";
                // AgruparPorMes is read from the configuration active at the time of the move; any
                // value other than 1 writes straight into pathDestino.
                if (ConfiguracionFactory.Configuracion.AgruparPorMes == 1)
                {
                    // The folder name is month then year, e.g. March 2024 gives "032024"; it uses
                    // the time of the move, not the file's date.
                    subDirectory = DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Year.ToString().PadLeft(4, '0');
                    // The month folder sits directly under pathDestino; if pathDestino is empty,
                    // Path.Combine returns just the month name and the folder is made relative to
                    // the current directory.
                    fileDestino = Path.Combine(pathDestino, subDirectory);
                }
                else {
                    fileDestino = pathDestino;
                  
                }

                // CreateDirectory also builds any missing parent folders.
                if (!Directory.Exists(fileDestino))
                {
                    Directory.CreateDirectory(fileDestino);
                }

                fileDestino = Path.Combine(fileDestino,Path.GetFileName(file));
                // File.Move throws when the target exists, so an earlier copy is deleted first and
                // the newest upload wins.
                if (File.Exists(fileDestino))
                {
                    File.Delete(fileDestino);
                }

                // If the source vanished after upload, nothing is moved and no error is raised.
                if (File.Exists(file))
                {
                    MyLog.getLog().Debug("Moviendo archivo " + file + " destino " + fileDestino);
                    // After the move the source folder no longer holds the file, so later listings
                    // of that folder do not include it.
                    File.Move(file, fileDestino);
                }
            }
            catch (Exception ex)
            {
                // The details go to the Debug log here, while Mail.sendMailError(ex) also logs
                // them at Error level and mails them under EmailAsunto.
                MyLog.getLog().Debug("Error moverFile() origen : " + file + " Error: " + ex.ToString());
                Mail.sendMailError(ex);
            }
            finally
            {
                MyLog.getLog().Debug("******Fin moverFile()******");
            }
        }

        /// <summary>
        /// Builds lowercase hex, two characters per byte with the high nibble first, e.g. 0x3F
        /// gives "3f".
        /// </summary>
        private static string convertToHex(byte[] data)
        {

            // Each byte adds exactly two characters, so the result is 2 * data.Length long, and an
            // empty array gives an empty string.
            string hex = "";
            for (int i = 0; i < data.Length; i++)
            {
                // First pass handles the high nibble; the loop then switches to the low nibble for
                // the second character.
                int high = (data[i] >> 4) & 15;
                // Worked example for 0x3F: high starts at 3 and yields '3', then becomes 0x3F & 15
                // = 15 and yields 'a' + 5 = 'f'.
                for (int loop = 0; loop < 2; loop++)
                {
                    // After masking with 15, high is always between 0 and 15, so each value maps
                    // to one of 0-9 or a-f.
                    if ((0 <= high) && (high <= 9))
                    {
                        hex += (char)('0' + high);
                    }
                    else
                    {
                        hex += (char)('a' + high - 10);
                    }

                    // Setting high after appending means the second iteration uses the low nibble;
                    // the value set on the second iteration is dropped when the outer loop moves
                    // to the next byte.
                    high = data[i] & 15;
                }

            }
            return hex;
        }

        /// <summary>
        /// Reads the whole file into memory and returns its MD5 as lowercase hex.
        /// </summary>
        private static string getMD5(string AbsolutePath)
        {
            // FileMode.Open throws if the file is missing, and that exception goes to the caller.
            Stream fs = new FileStream(AbsolutePath, FileMode.Open);

            // The length is taken before reading, so the buffer matches the file size at the
            // moment it was opened.
            long size = fs.Length;
            byte[] bytes = new byte[size];
            // A single Read call is assumed to fill the buffer, and the cast to int limits this to
            // files under 2 GB.
            fs.Read(bytes, 0, (int)size);
            // The stream is closed before hashing, so MD5 runs over the in-memory copy rather than
            // the open file.
            fs.Close();

            // MD5 yields 16 bytes, so the string returned is always 32 lowercase hex characters.
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            return convertToHex(md5.ComputeHash(bytes));
        }

        //PDF
        private static void moverFilePDF(string file)
        {
            // Performs the same steps as moverFile, but the target is always DestinoPdf of the
            // current configuration, so callers pass only the source path.
            try
            {
                MyLog.getLog().Debug("******Entro moverFilePDF()******");
                string subDirectory = "";
                string fileDestino = "";
                if (ConfiguracionFactory.Configuracion.AgruparPorMes == 1)
                {
                    // Same month-then-year name as moverFile: month 1 gives 01 followed by the
                    // four-digit year.
                    subDirectory = DateTime.Now.Month.ToString().PadLeft(2, '0') + DateTime.Now.Year.ToString().PadLeft(4, '0');
                    fileDestino = Path.Combine(ConfiguracionFactory.Configuracion.DestinoPdf, subDirectory);
                }
                else {
                    subDirectory = "";
                    // Path.Combine with an empty second part returns DestinoPdf unchanged, so this
                    // branch targets DestinoPdf itself.
                    fileDestino = Path.Combine(ConfiguracionFactory.Configuracion.DestinoPdf, subDirectory);
                }

                if (!Directory.Exists(fileDestino))
                {
                    Directory.CreateDirectory(fileDestino);
                }

                fileDestino = Path.Combine(fileDestino, Path.GetFileName(file));
                // An existing PDF of the same name in the target folder is removed first, so
                // File.Move below does not throw for an existing target.
                if (File.Exists(fileDestino))
                {
                    File.Delete(fileDestino);
                }

                // A missing source means the move is skipped without an error, as in moverFile.
                if (File.Exists(file))
                {
                    File.Move(file, fileDestino);
                }
            }
            catch (Exception ex)
            {
                // This debug line omits the source path; the error mail carries the exception
                // type, message and source.
                MyLog.getLog().Debug("Error moverFilePDF() " + ex.ToString());
                Mail.sendMailError(ex);
            }
            finally
            {
                MyLog.getLog().Debug("******Fin moverFilePDF()******");
            }
        }
        
    }
}
