/*
 * Test fixture that lays out a private working folder for one run of the program. Preparar copies
 * the executable, Alpha.Garretra.dll and log4net.dll from the test output. It rewrites the
 * executable's config so web URLs, origin folders, overrides and SMTP point at this fixture.
 * Correr runs one pass under mono, while Iniciar and Detener start and stop the service under
 * mono-service through its lock file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace Alpha.Garretra.Tests
{
    /// <summary>
    /// Una carpeta de trabajo nueva con el programa de linea de comandos o el servicio copiados
    /// desde la salida de la compilacion, su .config con los ajustes que se despachan mas los de
    /// Ajustes, las URL Post en ServicioWebFalso y el SMTP en SmtpFalso.
    /// </summary>
    public class Programa : IDisposable
    {
        /// <summary>
        /// A random name per instance keeps parallel tests from sharing files.
        /// </summary>
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "garretra-" + Guid.NewGuid().ToString("N"));
        public readonly ServicioWebFalso Web = new ServicioWebFalso();
        public readonly SmtpFalso Smtp = new SmtpFalso();
        public readonly Dictionary<string, string> Ajustes = new Dictionary<string, string>();
        string _candado;

        public Programa()
        {
            Directory.CreateDirectory(Carpeta);
        }

        public string Ruta(string relativa)
        {
            return Path.Combine(Carpeta, relativa);
        }

        public void Archivo(string relativa, string contenido)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Ruta(relativa)));
            File.WriteAllText(Ruta(relativa), contenido);
        }

        /// <summary>
        /// Una pasada del programa de linea de comandos, como lo arranca el README.
        /// </summary>
        public void Correr()
        {
            Ejecutar("mono", Preparar("Alpha.Garretra.Service.cmd.exe"));
        }

        public void Iniciar()
        {
            _candado = Ruta("servicio.lock");
            Ejecutar("mono-service", "-l:" + _candado + " -d:" + Carpeta + " " + Preparar("Alpha.Garretra.Service.exe"));
            // The lock file holds the service's process id, so its appearance means the service
            // has started.
            Esperar(() => File.Exists(_candado));
        }

        public void Detener()
        {
            // kill without a signal number sends SIGTERM, letting the service shut down normally
            // and send its farewell.
            Ejecutar("kill", File.ReadAllText(_candado).Trim());
        }

        public static void Esperar(Func<bool> condicion)
        {
            // Polls every 100 ms up to 300 times, about 30 seconds, then asserts the condition
            // once more so a timeout fails the test.
            for (int i = 0; i < 300 && !condicion(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condicion());
        }

        string Preparar(string exe)
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string archivo in new[] { exe, "Alpha.Garretra.dll", "log4net.dll" })
            {
                // File.Copy does not overwrite, so each instance can prepare only one executable
                // run.
                File.Copy(Path.Combine(bin, archivo), Ruta(archivo));
            }
            XDocument config = XDocument.Load(Path.Combine(bin, exe + ".config"));
            foreach (XElement ajuste in config.Root.Element("appSettings").Elements("add"))
            {
                string clave = (string)ajuste.Attribute("key");
                string valor = ((string)ajuste.Attribute("value")).Replace("http://localhost:8080", "http://localhost:" + Web.Puerto);
                // Origen folders are created from the shipped value, before any override replaces
                // it.
                if (clave.StartsWith("Origen"))
                {
                    Directory.CreateDirectory(Ruta(valor));
                }
                // Only keys already present in the shipped appSettings are rewritten; an Ajustes
                // key missing from that config has no effect.
                ajuste.SetAttributeValue("value", Ajustes.ContainsKey(clave) ? Ajustes[clave] : valor);
            }
            // Mail goes through the fake SMTP server via the standard system.net mailSettings
            // section.
            config.Root.Add(XElement.Parse("<system.net><mailSettings><smtp><network host=\"localhost\" port=\"" + Smtp.Puerto + "\" /></smtp></mailSettings></system.net>"));
            config.Save(Ruta(exe + ".config"));
            return Ruta(exe);
        }

        void Ejecutar(string programa, string argumentos)
        {
            var inicio = new ProcessStartInfo(programa, argumentos) { WorkingDirectory = Carpeta, UseShellExecute = false, RedirectStandardOutput = true };
            using (Process proceso = Process.Start(inicio))
            {
                // Reading all output before WaitForExit keeps a full output pipe from blocking the
                // child.
                File.AppendAllText(Ruta("salida.txt"), proceso.StandardOutput.ReadToEnd());
                proceso.WaitForExit();
            }
        }

        public void Dispose()
        {
            // A service that still holds its lock file is killed, so a failed test leaves no
            // process running.
            if (_candado != null && File.Exists(_candado))
            {
                Ejecutar("kill", "-9 " + File.ReadAllText(_candado).Trim());
            }
            Web.Dispose();
            Smtp.Dispose();
            Directory.Delete(Carpeta, true);
        }
    }
}
