/*
 * Sends local files to configured HTTP endpoints as URL-encoded form posts, and computes the SHA-1
 * hex digests those posts carry. Each public Send method follows the same path: it builds a
 * date-based token, reads the file with readFile, Base64-encodes the bytes, hashes the Base64
 * text, and assembles a form body with the company and branch from ConfiguracionFactory. It then
 * hands that body to PostHttp with an endpoint URL taken from the same configuration. Every step
 * logs entry and exit, and a failure at any stage comes back to the caller as null rather than as
 * an exception.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Security.Cryptography;
using System.Web;
using Alpha.Garretra;

namespace Alpha.Garretra
{
    /// <summary>
    /// Stateless: every call reads its settings from ConfiguracionFactory.Configuracion afresh, so
    /// a configuration change shows up on the next call.
    /// </summary>
    public static class HttpPost
    {
        /// <summary>
        /// Returns the server's response body, or null if the file cannot be read, if anything
        /// throws, or if PostHttp fails. The file goes in the "xml" field and is posted to PostRet.
        /// </summary>
        public static string SendRet_C (string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendRet_C()******");
                // The token depends on the current local date, so it is computed per call; a call
                // made just after midnight gets the next day's token.
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                // readFile returns null on any read error, while an empty file yields an empty
                // array and is still posted with an empty payload.
                if (bytesArchivo != null)
                {
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    // The hash covers the Base64 text, not the raw bytes, so the receiver must
                    // hash the field exactly as it arrives after URL-decoding.
                    String hash64 = HashCode(archivoB64);
                    
                    // The Base64 text and the free-text values are URL-encoded because Base64
                    // contains '+', '/' and '='. The token and hash need no encoding because they
                    // are hex digits, and both are lowercased here because HashCode returns
                    // uppercase hex.
                    String valoresPost = String.Format("token={0}&xml={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostRet;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendRet_C Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendRet_C() " + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendRet_C()******");
            }
        }

        /// <summary>
        /// Same steps as SendRet_C, but posts to PostRet_I. It also sends the file in the "xml"
        /// field.
        /// </summary>
        public static string SendRet_I(string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendRet_I()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    String hash64 = HashCode(archivoB64);
                    
                    String valoresPost = String.Format("token={0}&xml={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostRet_I;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendRet_I Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendRet_I()" + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendRet_I()******");
            }
        }


        /// <summary>
        /// Same steps as SendRet_C, but the file goes in the "archivo" field and the body is posted
        /// to PostEstado.
        /// </summary>
        public static string SendEstados(string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendEstados()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    String hash64 = HashCode(archivoB64);
                    
                    String valoresPost = String.Format("token={0}&archivo={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostEstado;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendEstados Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendEstados() " + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendEstados()******");
            }
        }


        /// <summary>
        /// Posts the file in the "archivo" field to PostReady, using the same token, hash and form
        /// layout as SendEstados.
        /// </summary>
        public static string SendReady(string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendReady()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    String hash64 = HashCode(archivoB64);
                    
                    String valoresPost = String.Format("token={0}&archivo={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostReady;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendReady Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendReady()" + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendReady()******");
            }
        }


        /// <summary>
        /// Posts the file in the "archivo" field to PostPdf. Apart from the order in which it reads
        /// the configuration values, it matches SendEstados.
        /// </summary>
        public static string SendPdf(string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendPdf()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    String hash64 = HashCode(archivoB64);
                    
                    String valoresPost = String.Format("token={0}&archivo={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostPdf;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendPdf Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendPdf() " + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendPdf()******");
            }
        }
		
		/// <summary>
		/// Posts to PostSeguimiento. Unlike the other senders, this one writes nro_despacho into
		/// the form with no value.
		/// </summary>
		public static string SendSeguimiento(string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendSeguimiento()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    String hash64 = HashCode(archivoB64);
                    
                    // The fourth format argument is the empty string, so the despacho parameter
                    // never reaches the body.
                    String valoresPost = String.Format("token={0}&archivo={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), "", HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostSeguimiento;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendSeguimiento Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendSeguimiento() " + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendSeguimiento()******");
            }
        }


        /// <summary>
        /// Posts the file in the "simup" field to PostSimup. It builds the token inline from the
        /// same text that getTocken uses, so both paths give the same value on a given day.
        /// </summary>
        public static string SendSimup(string fullPath, string despacho)
        {
            MyLog.getLog().Debug("******Entro SendSimup()******");
            try
            {
                // The month and day are padded to two digits, so 5 March 2024 becomes
                // "2024-03-05". Without padding, "2024-3-5" would hash to a different token.
                string tocken = "TOKEN_PREFIX_PLACEHOLDER--" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString().PadLeft(2,'0') + "-" +DateTime.Now.Day.ToString().PadLeft(2, '0') + "--TOKEN_SECRET_PLACEHOLDER";
                // The hashed token is sent, never the plain date string. Its 40 uppercase hex
                // characters are lowercased when the form body is built.
                string hash = HashCode(tocken);
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;
                    String hash64 = HashCode(archivoB64);

                    String valoresPost = String.Format("token={0}&simup={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", hash.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostSimup;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);

                }
                else
                {
                    MyLog.getLog().Error("SendSimup Error accediendo al archivo: " + fullPath);
                    return null;
                }

            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendSimup()" + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendSimup()******");
            }
        }


        /// <summary>
        /// Posts the file in the "archivo" field to PostUsuario, using the same form layout as
        /// SendEstados.
        /// </summary>
        public static string SendUsuario(string fullPath, string despacho)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendUsuario()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    String hash64 = HashCode(archivoB64);
                    
                    String valoresPost = String.Format("token={0}&archivo={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), HttpUtility.UrlEncode(despacho), HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostUsuario;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendUsuario Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendUsuario()" + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendUsuario()******");
            }
        }


        /// <summary>
        /// An overload without despacho that otherwise does the same work as
        /// SendSeguimiento(string, string), including sending nro_despacho with no value.
        /// </summary>
        public static string SendSeguimiento(string fullPath)
        {
            try
            {
                MyLog.getLog().Debug("******Entro SendSeguimiento()******");
                string tocken = getTocken();
                byte[] bytesArchivo = readFile(fullPath);
                if (bytesArchivo != null)
                {
                    string empre = ConfiguracionFactory.Configuracion.Empresa;
                    string sucu = ConfiguracionFactory.Configuracion.Sucursal;

                    string archivoB64 = Convert.ToBase64String(bytesArchivo);
                    String hash64 = HashCode(archivoB64);
                    
                    String valoresPost = String.Format("token={0}&archivo={1}&hash={2}&nro_despacho={3}&Empresa={4}&Sucursal={5}", tocken.ToLower(), HttpUtility.UrlEncode(archivoB64), hash64.ToLower(), "", HttpUtility.UrlEncode(empre), HttpUtility.UrlEncode(sucu));
                    string urlPost = ConfiguracionFactory.Configuracion.PostSeguimiento;

                    MyLog.getLog().Debug("Post url: " + urlPost);
                    return PostHttp(urlPost, valoresPost);
                }
                else
                {
                    MyLog.getLog().Error("SendSeguimiento Error accediendo al archivo: " + fullPath);
                    return null;
                }
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("SendSeguimiento()" + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN SendSeguimiento()******");
            }

        }


        /// <summary>
        /// Devuelve hash en hexa con los ASCII de las letras enviadas
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string HashCode(string str)
        {
           // ASCII encoding suits Base64 text and the date token, since both are plain ASCII. Any
           // non-ASCII character in str would be encoded as '?' before hashing.
           System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
           byte[] bytes = encoding.GetBytes(str);
           SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
           // SHA-1 gives 20 bytes. BitConverter renders them as "AB-CD-…" in uppercase, and
           // removing the dashes leaves 40 hex characters.
           return BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", "");
        }

        /// <summary>
        /// Hashes raw bytes directly, with no text encoding step. The result is 40 uppercase hex
        /// characters, the same format as the string overload.
        /// </summary>
        public static string HashCode(byte[] str)
        {
           SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
           return BitConverter.ToString(sha1.ComputeHash(str)).Replace("-","");
        }

        /// <summary>
        /// Builds the daily token from fixed text around today's local date and returns its SHA-1
        /// hex in uppercase. Callers lowercase it before sending.
        /// </summary>
        public static string getTocken()
        {
            string tocken = "TOKEN_PREFIX_PLACEHOLDER--" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString().PadLeft(2,'0') + "-" +DateTime.Now.Day.ToString().PadLeft(2, '0') + "--TOKEN_SECRET_PLACEHOLDER";
            string hash = HashCode(tocken);
            return hash;
        }

        /// <summary>
        /// Builds a proxy with credentials from the configured host, port, user and password. If
        /// construction throws, it logs the error and returns null.
        /// </summary>
        public static WebProxy getMyProxy()
        {
            MyLog.getLog().Debug("******Entro getMyProxi()******");
            string ProxyHost = ConfiguracionFactory.Configuracion.ProxyHost;
            int ProxyPort = ConfiguracionFactory.Configuracion.ProxyPort;
            string ProxyUser = ConfiguracionFactory.Configuracion.ProxyUser;
            string ProxyPassword = ConfiguracionFactory.Configuracion.ProxyPassword;

            try
            {
                WebProxy proxy = new WebProxy(ProxyHost, ProxyPort);
                proxy.Credentials = new NetworkCredential(ProxyUser, ProxyPassword);
                return proxy;
            }
            catch (Exception e)
            {
                MyLog.getLog().Error(e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN getMyProxi()******");
            }
        }
        /// <summary>
        /// Posts PostData as a form body and returns the whole response text. It returns null on
        /// any exception, and GetResponse also throws a WebException for error HTTP status codes.
        /// </summary>
        public static string PostHttp(string url, string PostData)
        {
            MyLog.getLog().Debug("******Entro PostHttp()******");
            string Result = String.Empty;

            try
            {
                HttpWebRequest Http = (HttpWebRequest)WebRequest.Create(url);
                // The proxy is used only when UseProxy is exactly 1. If getMyProxy returns null,
                // assigning null to Proxy sends the request with no proxy.
                if (ConfiguracionFactory.Configuracion.UseProxy == 1)
                    Http.Proxy = getMyProxy();

                /* Open Connection, Add Headers, Post Data */
                Http.Method = "POST";
                Http.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 2.0.50727; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729; InfoPath.1; .NET4.0C; .NET4.0E)";
                // ContentLength must equal the bytes actually written. The StreamWriter below
                // writes UTF-8 without a byte-order mark, so the UTF-8 byte count of PostData
                // matches it.
                Http.ContentLength = Encoding.UTF8.GetByteCount(PostData);
                Http.ContentType = "application/x-www-form-urlencoded";

                Http.Accept = "image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/x-ms-application, application/vnd.ms-powerpoint, application/msword, */*";
                // With KeepAlive set to false, the connection is closed after each post instead of
                // being kept open for reuse.
                Http.KeepAlive = false;

                // Disposing the writer flushes it and closes the request stream. That must finish
                // before GetResponse, or the request body would be incomplete.
                using (StreamWriter sw = new StreamWriter(Http.GetRequestStream()))
                {
                    sw.Write(PostData);
                }

                /* Get Back Response */
                using (HttpWebResponse hWebResp = (HttpWebResponse)Http.GetResponse())
                using (StreamReader oResponse = new StreamReader(hWebResp.GetResponseStream()))
                {
                    // The response is read to its end before the using blocks dispose the stream
                    // and release the response.
                    Result = oResponse.ReadToEnd();
                }
                return Result;
            }
            catch (Exception e)
            {
                MyLog.getLog().Error("PostHttp()" + e.ToString());
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN PostHttp()******");
            }
        }

        /// <summary>
        /// Reads the whole file into memory. It returns null after logging any exception, including
        /// a missing file; otherwise it returns an array of the file's length.
        /// </summary>
        private static byte[] readFile(string pathSource)
        {
            MyLog.getLog().Debug("******Entro readFile()******");
            try
            {
                using (FileStream fs = new FileStream(pathSource, FileMode.Open, FileAccess.Read))
                {
                    byte[] results = new byte[fs.Length];

                    // The cast to int is needed because FileStream.Read takes an int count.
                    int bytesToRead = (int)fs.Length;
                    int arrayPos = 0;

                    // Read may return fewer bytes than requested, so the loop keeps reading until
                    // the expected count is filled. For a 10-byte file read as 6 and then 4,
                    // arrayPos ends at 10.
                    while (bytesToRead > 0)
                    {
                        int n = fs.Read(results, arrayPos, bytesToRead);
                        // If Read returns 0 because the file shrank while being read, the loop
                        // stops and the rest of the array stays zero-filled.
                        if (0 == n)
                            break;

                        arrayPos += n;
                        bytesToRead -= n;
                    }

                    return results;
                }
            }
            catch (FileNotFoundException fe)
            {
                MyLog.getLog().Error(fe.Message);
                return null;
            }
            catch (Exception e)
            {
                MyLog.getLog().Error(e.Message);
                return null;
            }
            finally
            {
                MyLog.getLog().Debug("******FIN readFile()******");
            }
            
        }
    }
}
