/*
 * End-to-end tests of one pass of the command-line program. Each test creates a fresh Programa,
 * sets configuration overrides and input files, and runs the executable to completion. It then
 * checks the requests the fake web service recorded, the mails the fake SMTP server captured, and
 * where the files ended up. Overrides must be set before Correr, which writes them into the copied
 * config.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Alpha.Garretra.Tests
{
    /// <summary>
    /// Una pasada del programa de linea de comandos contra el web service y el SMTP de prueba.
    /// </summary>
    public class PasadaTests
    {
        const string Ret = "Origen/Ret/C1234567890123456.RET";
        const string Pdf = "Origen/Pdf/D0001.pdf";
        /// <summary>
        /// Archive subfolder name, as the month followed by the four-digit year, taken once from
        /// the test process's clock.
        /// </summary>
        static readonly string Mes = DateTime.Now.ToString("MMyyyy");

        [Fact]
        public void SubeCadaTipoASuUrlYLoArchivaPorMes()
        {
            // archivo, URL, campo del archivo, nro_despacho, destino
            string[][] casos =
            {
                new[] { Ret, "/ret", "xml", "1234567890123456", "Destino/Ret" },
                new[] { "Origen/Ret/I1234567890123456.RET", "/ret_i", "xml", "1234567890123456", "Destino/Ret_I" },
                new[] { Pdf, "/pdf", "archivo", "D0001", "Destino/Pdf" },
                new[] { "Origen/Simup/S0001.SIMUP", "/simup", "simup", "S0001", "Destino/Simup" },
                new[] { "Origen/Estado/E0001.ESTADO", "/estado", "archivo", "E0001", "Destino/Estado" },
                new[] { "Origen/Ready/R0001.READY", "/ready", "archivo", "R0001", "Destino/Ready" },
                new[] { "Origen/Usuario/U0001.USUARIO", "/usuario", "archivo", "U0001", "Destino/Usuario" },
                new[] { "Origen/Seguimiento/G0001.SEGUIMIENTO", "/seguimiento", "archivo", "", "Destino/Seguimiento" },
            };
            using (var programa = new Programa())
            {
                // A value with non-ASCII letters checks that config text reaches the form field
                // unchanged.
                programa.Ajustes["Empresa"] = "Compañía";
                foreach (string[] caso in casos)
                {
                    programa.Archivo(caso[0], "contenido de " + caso[0]);
                }

                programa.Correr();

                foreach (string[] caso in casos)
                {
                    // Exactly one upload per file must reach the URL of its type.
                    Pedido pedido = Assert.Single(programa.Web.Recibidos(caso[1]));
                    string base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("contenido de " + caso[0]));
                    // The file field carries the base64 of the file's bytes, which here are ASCII
                    // text.
                    Assert.Equal(base64, pedido.Campos[caso[2]]);
                    // The hash is taken over the base64 text, not the raw file, and is sent in
                    // lowercase like the token.
                    Assert.Equal(HttpPost.HashCode(base64).ToLower(), pedido.Campos["hash"]);
                    Assert.Equal(HttpPost.getTocken().ToLower(), pedido.Campos["token"]);
                    Assert.Equal(caso[3], pedido.Campos["nro_despacho"]);
                    Assert.Equal("Compañía", pedido.Campos["Empresa"]);
                    // A successful upload moves the source away, into the destination of its type
                    // under the month folder.
                    Assert.False(File.Exists(programa.Ruta(caso[0])));
                    Assert.True(File.Exists(programa.Ruta(Path.Combine(caso[4], Mes, Path.GetFileName(caso[0])))));
                }
            }
        }

        [Fact]
        public void SinAgruparPorMesReemplazaElArchivoDelDestino()
        {
            using (var programa = new Programa())
            {
                // With grouping off, the file goes straight into Destino/Pdf, replacing the older
                // file there, and no month folder is made.
                programa.Ajustes["AgruparPorMes"] = "0";
                programa.Archivo("Destino/Pdf/D0001.pdf", "viejo");
                programa.Archivo(Pdf, "nuevo");

                programa.Correr();

                Assert.Equal("nuevo", File.ReadAllText(programa.Ruta("Destino/Pdf/D0001.pdf")));
                Assert.False(Directory.Exists(programa.Ruta("Destino/Pdf/" + Mes)));
            }
        }

        [Fact]
        public void ArchivoJovenQuedaParaOtraPasada()
        {
            using (var programa = new Programa())
            {
                // A file written just before the pass is younger than this wait, so it is neither
                // sent nor moved.
                programa.Ajustes["TiempoEsperaArchivos"] = "5";
                programa.Archivo(Pdf, "pdf");

                programa.Correr();

                Assert.Empty(programa.Web.Pedidos);
                Assert.True(File.Exists(programa.Ruta(Pdf)));
            }
        }

        [Fact]
        public void SoloOkSinImportarEspaciosNiMayusculasArchivaYLoDemasVaAlResumen()
        {
            using (var programa = new Programa())
            {
                // Only a reply that reads OK after trimming and ignoring case counts as success.
                // The padded reply archives the RET, while the PDF's rejection text leaves it in
                // Origen.
                programa.Web.Respuesta = ruta => ruta == "/pdf" ? "rechazado por prueba" : " OK \r\n";
                programa.Archivo(Ret, "ret");
                programa.Archivo(Pdf, "pdf");

                programa.Correr();

                Assert.True(File.Exists(programa.Ruta("Destino/Ret/" + Mes + "/C1234567890123456.RET")));
                Assert.True(File.Exists(programa.Ruta(Pdf)));
                // The summary line is the reply text, " - " and the file name, in the Resumen
                // format.
                Assert.Contains(programa.Smtp.Recibidos("Alpha.Garretra - Resumen"), c => c.Datos.Contains("rechazado por prueba - D0001.pdf"));
            }
        }

        [Fact]
        public void ServicioInalcanzableDejaElArchivoYVaAlResumen()
        {
            using (var programa = new Programa())
            {
                // Nothing listens on port 1, so the connection fails. The file stays, and the
                // summary names it after whatever error text the program reports.
                programa.Ajustes["PostPdf"] = "http://localhost:1/pdf";
                programa.Archivo(Pdf, "pdf");

                programa.Correr();

                Assert.True(File.Exists(programa.Ruta(Pdf)));
                Assert.Contains(programa.Smtp.Recibidos("Alpha.Garretra - Resumen"), c => c.Datos.Contains(" - D0001.pdf"));
            }
        }

        [Fact]
        public void CascadaCorreLasDosConfiguraciones()
        {
            using (var programa = new Programa())
            {
                // Cascada runs both configurations in turn; the second one reads Origen2 and posts
                // to URLs under /2.
                programa.Ajustes["Cascada"] = "1";
                programa.Archivo(Pdf, "uno");
                programa.Archivo("Origen2/Pdf/D0002.pdf", "dos");

                programa.Correr();

                Assert.Single(programa.Web.Recibidos("/pdf"));
                Assert.Single(programa.Web.Recibidos("/2/pdf"));
                Assert.True(File.Exists(programa.Ruta("Destino2/Pdf/" + Mes + "/D0002.pdf")));
            }
        }

        [Fact]
        public void SinCascadaCorreSoloLaConfiguracionDefault()
        {
            using (var programa = new Programa())
            {
                // Without cascade only the Default configuration runs, so choosing 2 leaves the
                // first origin's PDF unsent.
                programa.Ajustes["Default"] = "2";
                programa.Archivo(Pdf, "uno");
                programa.Archivo("Origen2/Pdf/D0002.pdf", "dos");

                programa.Correr();

                Assert.Empty(programa.Web.Recibidos("/pdf"));
                Assert.Single(programa.Web.Recibidos("/2/pdf"));
                Assert.True(File.Exists(programa.Ruta(Pdf)));
            }
        }

        [Fact]
        public void ErroresYResumenVanDesdeFromALasDireccionesValidas()
        {
            using (var programa = new Programa())
            {
                // The malformed middle entry is dropped, and only the two valid addresses receive
                // mail.
                programa.Ajustes["ToMailError"] = "errores@example.com; no-es-mail,otro@example.com";
                // Programa creates Origen folders only from the shipped values, so this folder
                // does not exist on disk.
                programa.Ajustes["OrigenPdf"] = "NoExiste";
                // A plain file where the Estado destination folder should be makes moving the
                // estado file fail.
                programa.Archivo("Destino/Estado", "un archivo donde va la carpeta");
                programa.Archivo("Origen/Estado/E0001.ESTADO", "estado");
                programa.Archivo(Ret, "ret");

                programa.Correr();

                Correo[] errores = programa.Smtp.Recibidos("Alpha.Garretra - Error");
                // One error mail comes from the missing PDF origin and one from the blocked move.
                // The RET is still processed and appears in the single summary.
                Assert.Equal(2, errores.Length);
                Assert.Contains(errores, c => c.Datos.Contains("DirectoryNotFoundException"));
                Assert.True(File.Exists(programa.Ruta("Origen/Estado/E0001.ESTADO")));
                Correo resumen = Assert.Single(programa.Smtp.Recibidos("Alpha.Garretra - Resumen"));
                Assert.Contains("ok - C1234567890123456.RET", resumen.Datos);
                // Error and summary mails alike use the configured sender, the filtered recipient
                // list and no SMTP login when SmtpAuth is not set.
                Assert.All(programa.Smtp.Correos, c =>
                {
                    Assert.Equal("garretra@example.com", c.De);
                    Assert.Equal(new[] { "errores@example.com", "otro@example.com" }, c.Para.ToArray());
                    Assert.Null(c.Usuario);
                });
            }
        }

        [Fact]
        public void SmtpAuthEnviaUsuarioYClave()
        {
            using (var programa = new Programa())
            {
                // With SmtpAuth on, the single summary mail logs in with AUTH PLAIN using these
                // settings.
                programa.Ajustes["SmtpAuth"] = "1";
                programa.Ajustes["SmtpUsuario"] = "usuario";
                programa.Ajustes["SmtpPasword"] = "clave";
                programa.Archivo(Ret, "ret");

                programa.Correr();

                Correo resumen = Assert.Single(programa.Smtp.Correos);
                Assert.Equal("usuario", resumen.Usuario);
                Assert.Equal("clave", resumen.Clave);
            }
        }

        [Fact]
        public void SendMailDistintoDeUnoNoEnviaNada()
        {
            using (var programa = new Programa())
            {
                // Uploads still happen, but neither the error for the missing folder nor the
                // summary is mailed.
                programa.Ajustes["SendMail"] = "0";
                programa.Ajustes["OrigenPdf"] = "NoExiste";
                programa.Archivo(Ret, "ret");

                programa.Correr();

                Assert.Single(programa.Web.Recibidos("/ret"));
                Assert.Empty(programa.Smtp.Correos);
            }
        }

        [Fact]
        public void UseProxyEnviaCadaPostPorElProxyConSusCredenciales()
        {
            using (var programa = new Programa())
            {
                // The fake web service also acts as the proxy and answers 407 until it sees these
                // credentials.
                programa.Web.ProxyCredencial = "proxyusuario:proxyclave";
                programa.Ajustes["UseProxy"] = "1";
                programa.Ajustes["ProxyHost"] = "localhost";
                programa.Ajustes["ProxyPort"] = programa.Web.Puerto.ToString();
                programa.Ajustes["ProxyUser"] = "proxyusuario";
                programa.Ajustes["ProxyPassword"] = "proxyclave";
                // The .invalid domain never resolves, so the upload can only succeed by going
                // through the proxy.
                programa.Ajustes["PostPdf"] = "http://webservice.invalid/pdf";
                programa.Archivo(Pdf, "pdf");

                programa.Correr();

                // A request sent through a proxy carries the absolute URI in its request line. Any
                // rejected first attempt is not recorded, hence Single.
                Pedido pedido = Assert.Single(programa.Web.Pedidos);
                Assert.StartsWith("POST http://webservice.invalid/pdf ", pedido.Linea);
                Assert.True(File.Exists(programa.Ruta("Destino/Pdf/" + Mes + "/D0001.pdf")));
            }
        }
    }
}
