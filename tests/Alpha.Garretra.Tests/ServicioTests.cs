/*
 * Runs the long-lived service under mono-service and follows it through the welcome mail, the
 * timed passes and the goodbye mail after a normal stop.
 */
using System.Linq;
using System.Threading;
using Xunit;

namespace Alpha.Garretra.Tests
{
    /// <summary>
    /// El servicio bajo mono-service, como lo arranca y detiene el README.
    /// </summary>
    public class ServicioTests
    {
        static bool Saludo(Programa programa, string inicio)
        {
            // Locks the list because the SMTP listener thread appends to it while the test polls.
            lock (programa.Smtp.Correos) return programa.Smtp.Correos.Any(c => c.Asunto.StartsWith(inicio));
        }

        [Fact]
        public void SaludaCorreUnaPasadaPorTickYSeDespide()
        {
            using (var programa = new Programa())
            {
                programa.Ajustes["TiempoBusquedaArchivos"] = "2000";
                // Every upload is rejected, so the PDF stays in Origen and each pass posts it
                // again, giving one request per tick.
                programa.Web.Respuesta = ruta => "rechazado";
                programa.Archivo("Origen/Pdf/D0001.pdf", "pdf");

                programa.Iniciar();
                Programa.Esperar(() => Saludo(programa, "******** Welcome Alpha.Garretra"));
                Programa.Esperar(() => programa.Web.Recibidos("/pdf").Length >= 2);
                programa.Detener();
                Programa.Esperar(() => Saludo(programa, "******** Bye Bye Alpha.Garretra"));

                Pedido[] pedidos = programa.Web.Recibidos("/pdf");
                // Two consecutive posts more than 1500 ms apart show that passes are spaced by
                // this setting, read as milliseconds.
                Assert.True((pedidos[1].Hora - pedidos[0].Hora).TotalMilliseconds > 1500);
            }
        }

        [Fact]
        public void ConMenosUnoNoCorrePasadas()
        {
            using (var programa = new Programa())
            {
                // With -1 no pass runs: five seconds after the welcome, no upload has been made.
                programa.Ajustes["TiempoBusquedaArchivos"] = "-1";
                programa.Archivo("Origen/Pdf/D0001.pdf", "pdf");

                programa.Iniciar();
                Programa.Esperar(() => Saludo(programa, "******** Welcome Alpha.Garretra"));
                Thread.Sleep(5000);
                programa.Detener();
                Programa.Esperar(() => Saludo(programa, "******** Bye Bye Alpha.Garretra"));

                Assert.Empty(programa.Web.Pedidos);
            }
        }
    }
}
