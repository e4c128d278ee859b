/*
 * Declares the read-only settings the rest of the program reads through
 * ConfiguracionFactory.Configuracion. Each file kind (Pdf, Ret, Ret_I, Simup, Estado, Ready,
 * Usuario, Seguimiento) has folder paths and, for most kinds, an extension. The shown code reads
 * OrigenRet and TiempoEsperaArchivos for file handling, and the mail settings in Mail. Several
 * switches are ints where 1 means on.
 */
using System.Collections.Generic;
using System.Web;
using System.Net.Mail;

namespace Alpha.Garretra
{
    public interface IConfiguracion
    {
        string OrigenPdf
        {
            get;
        }

        string DestinoPdf
        {
            get;
        }

        string PostPdf
        {
            get;
        }

        /// <summary>
        /// FileToProcess combines this folder with the partner file name, so it must be a valid
        /// directory path.
        /// </summary>
        string OrigenRet
        {
            get;
        }

        string DestinoRet
        {
            get;
        }

        string OrigenRet_I
        {
            get;
        }

        string DestinoRet_I
        {
            get;
        }

        string PostRet_I
        {
            get;
        }

        string PostRet
        {
            get;
        }

        string OrigenSimup
        {
            get;
        }

        string DestinoSimup
        {
            get;
        }

        string PostSimup
        {
            get;
        }

        string OrigenEstado
        {
            get;
        }

        string DestinoEstado
        {
            get;
        }

        string PostEstado
        {
            get;
        }

        string OrigenReady
        {
            get;
        }

        string DestinoReady
        {
            get;
        }

        string PostReady
        {
            get;
        }

        string ExtEstado
        {
            get;
        }

        string ExtPdf
        {
            get;
        }

        string ExtRet
        {
            get;
        }

        string ExtSimup
        {
            get;
        }

        string ExtReady
        {
            get;
        }

        string ExtUsuario
        {
            get;
        }

        string PostUsuario
        {
            get;
        }

        string OrigenUsuario
        {
            get;
        }

        string DestinoUsuario
        {
            get;
        }

        string OrigenSeguimiento
        {
            get;
        }

        string DestinoSeguimiento
        {
            get;
        }

        string PostSeguimiento
        {
            get;
        }

        /// <summary>
        /// Mail skips a null list, and sends nothing when the list is empty.
        /// </summary>
        List<MailAddress> ListMailAddressTo
        {
            get;
        }

        /// <summary>
        /// Used as the subject for every error mail, while sendMail callers may pass any other
        /// subject.
        /// </summary>
        string EmailAsunto
        {
            get;
        }

        string EmailAsuntoResumen
        {
            get;
        }

        string SmtpServer
        {
            get;
        }

        string SmtpUsuario
        {
            get;
        }

        string SmtpPasword
        {
            get;
        }

        /// <summary>
        /// Mail turns SSL on only when this equals 1; any other value leaves it off.
        /// </summary>
        int SmtpEnableSsl
        {
            get;
        }

        string EmailFrom
        {
            get;
        }

        /// <summary>
        /// Credentials are set only when this equals 1, built from SmtpUsuario and SmtpPasword.
        /// </summary>
        int SmtpAuth
        {
            get;
        }

        int TiempoBusquedaArchivos
        {
            get;
        }

        int TimeOut
        {
            get;
        }

        int Debug
        {
            get;
        }

        /// <summary>
        /// Compared against a file's age in minutes, so a file counts as old only when its age is
        /// strictly greater.
        /// </summary>
        int TiempoEsperaArchivos
        {
            get;
        }

        /// <summary>
        /// Any value other than 1 makes sendMail skip sending and still report success.
        /// </summary>
        int SendMail
        {
            get;
        }

        string ProxyHost
        {
            get;
        }

        int ProxyPort
        {
            get;
        }

        string ProxyUser
        {
            get;
        }

        string ProxyPassword
        {
            get;
        }

        int UseProxy
        {
            get;
        }

        int AgruparPorMes
        {
            get;
        }

        string Empresa
        {
            get;
        }

        string Sucursal
        {
            get;
        }
    }
}
