/*
 * Formats exceptions into error texts, logs them and mails them as HTML. Each public sendMailError
 * overload builds a "\n"-separated text and logs it. It then goes through the private overload,
 * which swaps "\n" for "<br>" and uses the configured error subject. sendMail reads all SMTP and
 * recipient settings from ConfiguracionFactory.Configuracion on every call.
 */
using System;
using System.Collections.Generic;
using System.Media;
using System.Net.Mail;

namespace Alpha.Garretra
{
    public static class Mail
    {
        public static bool sendMailError(Exception ex)
        {

            string msgExcepcion = "Tipo Error: " + ex.GetType().ToString()
                        + "\n" + ex.Message + "\n" + ex.Source;
            MyLog.getLog().Error(msgExcepcion);

            return sendMailError(msgExcepcion);
        }

        public static bool sendMailError(string MsgError,Exception ex)
        {
            string msgExcepcion = "Tipo Error: " + ex.GetType().ToString()
                    + "\n" + ex.Message + "\n" + ex.Source;
            // The caller's text comes first with no separator, so callers add their own line break
            // if they want one.
            MsgError = MsgError + msgExcepcion;
            MyLog.getLog().Error(MsgError);
            
            return sendMailError(MsgError);
        }


        public static bool sendMailError(Exception ex,string fullPath,string ftpHost)
        {

            // File path and FTP host lead the text so the mail shows which upload failed.
            string msgExcepcion = "Problemas subiendo el archivo: " + fullPath +
                                    "\nFtp: " + ftpHost ;
             msgExcepcion +=  "Tipo Error: " + ex.GetType().ToString()
                        + "\n" + ex.Message + "\n" + ex.Source;
            MyLog.getLog().Error(msgExcepcion);
            return sendMailError(msgExcepcion);
        }

        /// <summary>
        /// Reading EmailAsunto happens before sendMail's try block, so an uninitialized
        /// configuration throws to the caller here instead of returning false.
        /// </summary>
        private static bool sendMailError(string msg)
        {
          
            return sendMail(msg.Replace("\n", "<br>"), ConfiguracionFactory.Configuracion.EmailAsunto);
        }

        /// <summary>
        /// Returns true when mail is disabled, when there are no recipients, or when Send succeeds.
        /// Any exception inside, including configuration or SMTP failures, is logged and turned
        /// into false.
        /// </summary>
        public static bool sendMail(string msg, string emailAsunto)
        {
            bool ok;
            try
            {
                if (ConfiguracionFactory.Configuracion.SendMail == 1)
                {
                    using (MailMessage mensaje = new MailMessage())
                    {
                        mensaje.From = new MailAddress(ConfiguracionFactory.Configuracion.EmailFrom);
                        mensaje.Subject = emailAsunto;
                        mensaje.Body = msg;
                        List<MailAddress> listaMail = ConfiguracionFactory.Configuracion.ListMailAddressTo;
                        if (listaMail != null)
                        {
                            foreach (MailAddress item in listaMail)
                            {
                                mensaje.To.Add(item);

                            }
                        }

                        using (SmtpClient servidorSMTP = new SmtpClient(ConfiguracionFactory.Configuracion.SmtpServer))
                        {
                            // Body is HTML, so callers separate lines with <br>; sendMailError turns the
                            // "\n" in error texts into <br>.
                            mensaje.IsBodyHtml = true;
                            servidorSMTP.EnableSsl = ConfiguracionFactory.Configuracion.SmtpEnableSsl == 1;        //Esta linea es obligatorio agregar por que si no da error, ya que el servidor tiene una forma segura de enviar.
                            servidorSMTP.UseDefaultCredentials = false;                //Es para saber si va a ser con credenciales
                            if (ConfiguracionFactory.Configuracion.SmtpAuth == 1)
                            {
                                servidorSMTP.Credentials = new System.Net.NetworkCredential(ConfiguracionFactory.Configuracion.SmtpUsuario,
                                    ConfiguracionFactory.Configuracion.SmtpPasword);
                            }
                            // Send is skipped when no recipient was added, which happens with a
                            // null or empty list.
                            if (mensaje.To.Count > 0)
                            {
                                servidorSMTP.Send(mensaje);
                            }
                        }
                    }
                }
                ok = true;
            }
            catch (Exception ex)
            {
                MyLog.getLog().Error("Mail->sendMailError() Error:" + ex.Message); 
                ok = false;
            }

            return ok;
            

        }

       
    }
}
