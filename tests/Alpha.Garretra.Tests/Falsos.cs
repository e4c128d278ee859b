using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Alpha.Garretra.Tests
{
    /// <summary>
    /// Un pedido HTTP que recibio ServicioWebFalso.
    /// </summary>
    public class Pedido
    {
        public string Linea;
        public string Ruta;
        /// <summary>
        /// Header names compare case-insensitively, as HTTP defines them.
        /// </summary>
        public Dictionary<string, string> Cabeceras = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Campos = new Dictionary<string, string>();
        /// <summary>
        /// Arrival time, used to measure the gap between repeated uploads.
        /// </summary>
        public DateTime Hora;
    }

    /// <summary>
    /// Servidor TCP de prueba en 127.0.0.1 que atiende de a una conexion por vez; cada hijo lee y
    /// responde sobre el lector y el escritor ASCII de la conexion.
    /// </summary>
    public abstract class ServidorFalso : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system pick a free port, which is read back into Puerto once
        /// listening starts.
        /// </summary>
        readonly TcpListener _escucha = new TcpListener(IPAddress.Loopback, 0);
        public int Puerto;

        protected ServidorFalso()
        {
            _escucha.Start();
            Puerto = ((IPEndPoint)_escucha.LocalEndpoint).Port;
            // Derived field initializers run before this base constructor, so the subclass's lists
            // already exist when the first connection arrives.
            new Thread(Escuchar) { IsBackground = true }.Start();
        }

        void Escuchar()
        {
            try
            {
                while (true)
                {
                    using (TcpClient cliente = _escucha.AcceptTcpClient())
                    using (NetworkStream red = cliente.GetStream())
                    {
                        var escritor = new StreamWriter(red, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                        // Any failure while serving one connection is dropped, so the loop goes on
                        // to the next one.
                        try { Atender(new StreamReader(red, Encoding.ASCII), escritor); }
                        catch (Exception) { }
                    }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        protected abstract void Atender(StreamReader lector, StreamWriter escritor);

        public void Dispose()
        {
            _escucha.Stop();
        }
    }

    /// <summary>
    /// El web service que recibe los archivos, o un proxy con autenticacion Basic cuando
    /// ProxyCredencial tiene "usuario:clave". Responde lo que diga Respuesta para cada ruta.
    /// </summary>
    public class ServicioWebFalso : ServidorFalso
    {
        public readonly List<Pedido> Pedidos = new List<Pedido>();
        public Func<string, string> Respuesta = ruta => "ok";
        public string ProxyCredencial;

        public Pedido[] Recibidos(string ruta)
        {
            // ToArray copies under the lock because Atender adds to the list on the listener
            // thread.
            lock (Pedidos) return Pedidos.Where(p => p.Ruta == ruta).ToArray();
        }

        protected override void Atender(StreamReader lector, StreamWriter escritor)
        {
            var pedido = new Pedido { Linea = lector.ReadLine(), Hora = DateTime.Now };
            string linea;
            while (!string.IsNullOrEmpty(linea = lector.ReadLine()))
            {
                int dos = linea.IndexOf(':');
                // The name is everything before the first colon; the value is the rest, trimmed.
                pedido.Cabeceras[linea.Substring(0, dos)] = linea.Substring(dos + 1).Trim();
            }
            string valor;
            // A client that sent Expect with 100-continue waits for this interim reply before it
            // sends the body.
            if (pedido.Cabeceras.TryGetValue("Expect", out valor) && valor.Contains("100"))
            {
                escritor.Write("HTTP/1.1 100 Continue\r\n\r\n");
            }
            // With ASCII decoding one char is one byte, so Content-Length counts chars. Read may
            // return fewer than asked, hence the loop.
            char[] cuerpo = new char[int.Parse(pedido.Cabeceras["Content-Length"])];
            for (int leidos = 0; leidos < cuerpo.Length; )
            {
                leidos += lector.Read(cuerpo, leidos, cuerpo.Length - leidos);
            }
            // Sin HttpUtility: en Mono carga la configuracion web y el App.config de las pruebas
            // deja de verse.
            foreach (string par in new string(cuerpo).Split('&'))
            {
                string[] partes = par.Split('=');
                // Plus becomes a space before unescaping, so an encoded plus survives: a+b%2B
                // decodes to "a b+".
                pedido.Campos[partes[0]] = Uri.UnescapeDataString(partes[1].Replace('+', ' '));
            }
            // Resolving against a base URI yields the path whether the request line holds a plain
            // path or the absolute URI sent to a proxy; either form of the PDF URL gives /pdf.
            pedido.Ruta = new Uri(new Uri("http://localhost"), pedido.Linea.Split(' ')[1]).AbsolutePath;

            string esperada = ProxyCredencial == null ? null
                : "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(ProxyCredencial));
            // This check runs after the body is read. A missing or different Proxy-Authorization
            // gets 407 and the request is not recorded, so only the authenticated retry counts.
            if (esperada != null && (!pedido.Cabeceras.TryGetValue("Proxy-Authorization", out valor) || valor != esperada))
            {
                escritor.Write("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"garretra\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                return;
            }
            lock (Pedidos) Pedidos.Add(pedido);
            string respuesta = Respuesta(pedido.Ruta);
            // Content-Length uses the string length, which matches the byte count only because the
            // writer is ASCII.
            escritor.Write("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + respuesta.Length + "\r\nConnection: close\r\n\r\n" + respuesta);
        }
    }

    /// <summary>
    /// Un mail que recibio SmtpFalso, con el usuario y la clave de AUTH PLAIN si los hubo.
    /// </summary>
    public class Correo
    {
        public string De;
        public List<string> Para = new List<string>();
        public string Datos;
        public string Usuario;
        public string Clave;

        public string Asunto
        {
            get
            {
                // Only the header block before the first blank line is used. Folded lines, a CRLF
                // followed by a space or tab, are joined so a long subject reads as one line, and
                // Substring(9) drops the "Subject: " prefix.
                string cabeceras = Datos.Substring(0, Datos.IndexOf("\r\n\r\n")).Replace("\r\n ", " ").Replace("\r\n\t", " ");
                return cabeceras.Split(new[] { "\r\n" }, StringSplitOptions.None)
                    .First(l => l.StartsWith("Subject: ")).Substring(9);
            }
        }
    }

    /// <summary>
    /// Servidor SMTP que guarda cada mail; ofrece AUTH PLAIN.
    /// </summary>
    public class SmtpFalso : ServidorFalso
    {
        public readonly List<Correo> Correos = new List<Correo>();

        public Correo[] Recibidos(string asunto)
        {
            lock (Correos) return Correos.Where(c => c.Asunto == asunto).ToArray();
        }

        protected override void Atender(StreamReader lector, StreamWriter escritor)
        {
            var correo = new Correo();
            escritor.WriteLine("220 falso");
            string linea;
            while ((linea = lector.ReadLine()) != null)
            {
                // Commands are matched on an uppercase copy, while values are taken from the
                // original line.
                string orden = linea.ToUpperInvariant();
                if (orden.StartsWith("EHLO"))
                {
                    escritor.WriteLine("250-falso");
                    escritor.WriteLine("250 AUTH PLAIN");
                }
                else if (orden.StartsWith("AUTH PLAIN "))
                {
                    // The AUTH PLAIN payload is base64 of three NUL-separated parts: authorization
                    // identity, user and password. Only the last two are stored.
                    string[] partes = Encoding.UTF8.GetString(Convert.FromBase64String(linea.Substring(11))).Split('\0');
                    correo.Usuario = partes[1];
                    correo.Clave = partes[2];
                    escritor.WriteLine("235 ok");
                }
                else if (orden.StartsWith("MAIL FROM:"))
                {
                    correo.De = linea.Substring(10).Trim(' ', '<', '>');
                    escritor.WriteLine("250 ok");
                }
                else if (orden.StartsWith("RCPT TO:"))
                {
                    correo.Para.Add(linea.Substring(8).Trim(' ', '<', '>'));
                    escritor.WriteLine("250 ok");
                }
                else if (orden == "DATA")
                {
                    escritor.WriteLine("354 seguir");
                    var datos = new StringBuilder();
                    // The body runs until a line holding only a dot, and each line is stored with
                    // its CRLF restored.
                    while ((linea = lector.ReadLine()) != ".")
                    {
                        datos.Append(linea).Append("\r\n");
                    }
                    correo.Datos = datos.ToString();
                    lock (Correos) Correos.Add(correo);
                    escritor.WriteLine("250 ok");
                }
                else if (orden == "QUIT")
                {
                    escritor.WriteLine("221 chau");
                    return;
                }
                else
                {
                    // Any other command is acknowledged with 250 so the client keeps going.
                    escritor.WriteLine("250 ok");
                }
            }
        }
    }
}
