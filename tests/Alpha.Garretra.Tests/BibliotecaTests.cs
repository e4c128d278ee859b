using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Alpha.Garretra.Tests
{
    public class HelperValidationTests
    {
        [Fact]
        public void CuitConDigitoVerificador()
        {
            // Hyphens and spaces are both accepted between the three groups. The body must be
            // exactly eight digits, and both the body and the check position must be numeric.
            Assert.True(HelperValidation.isValidCuit("20-12345678-6"));
            Assert.True(HelperValidation.isValidCuit("20 12345678 6"));
            // Under the CUIT mod-11 weighting, these two bodies give 10 and 11 as the raw check
            // value; the asserts fix them as 9 and 0.
            Assert.True(HelperValidation.isValidCuit("20-00000001-9"));
            Assert.True(HelperValidation.isValidCuit("20-00000006-0"));
            Assert.False(HelperValidation.isValidCuit("20-12345678-7"));
            Assert.False(HelperValidation.isValidCuit("20-1234567-6"));
            Assert.False(HelperValidation.isValidCuit("20-1234567A-6"));
            Assert.False(HelperValidation.isValidCuit("20-12345678-A"));
        }

        [Fact]
        public void Emails()
        {
            // Surrounding spaces are tolerated and a domain without a dot suffix fails. The
            // optional variant accepts blank text. The multi-address variant splits on semicolons
            // and commas, skips empty entries, and fails if any entry is invalid.
            Assert.True(HelperValidation.isValidEmail(" errores@example.com "));
            Assert.False(HelperValidation.isValidEmail("errores@example"));
            Assert.True(HelperValidation.isValidEmailOptativo("  "));
            Assert.False(HelperValidation.isValidEmailOptativo("errores"));
            Assert.True(HelperValidation.isValidMultiEmail("a@example.com; b@example.org,,c@example.net"));
            Assert.False(HelperValidation.isValidMultiEmail("a@example.com;b"));
        }

        [Fact]
        public void Numeros()
        {
            Assert.True(HelperValidation.isValidNumeric("-12"));
            Assert.False(HelperValidation.isValidNumeric("doce"));
            // Zero separates the two positive checks: the strict one rejects it and the
            // IncludeZero one accepts it.
            Assert.False(HelperValidation.isValidPositiveNumeric("0"));
            Assert.True(HelperValidation.isValidPositiveNumeric("3"));
            Assert.True(HelperValidation.isValidPositiveNumericIncludeZero("0"));
            Assert.False(HelperValidation.isValidPositiveNumericIncludeZero("-1"));
            Assert.True(HelperValidation.isValidInteguer("12"));
            Assert.False(HelperValidation.isValidInteguer("1.5"));
        }

        [Fact]
        public void Fechas()
        {
            Assert.True(HelperValidation.isValidDateTime("2024-03-05"));
            Assert.False(HelperValidation.isValidDateTime("mañana"));
            Assert.True(HelperValidation.isValidDateTimeWithNull(" "));
            Assert.False(HelperValidation.isValidDateTimeWithNull("mañana"));
            // Dates a year apart and with a different time of day still match, while consecutive
            // days do not.
            Assert.True(HelperValidation.esFechaTareaDiaria(new DateTime(2020, 3, 5), new DateTime(2021, 3, 5, 10, 0, 0)));
            Assert.False(HelperValidation.esFechaTareaDiaria(new DateTime(2020, 3, 5), new DateTime(2020, 3, 6)));
            Assert.True(HelperValidation.FechaFinCorrecta(new DateTime(2020, 3, 5), new DateTime(2020, 3, 6)));
            // An end equal to the start is rejected, so the end must be strictly later.
            Assert.False(HelperValidation.FechaFinCorrecta(new DateTime(2020, 3, 5), new DateTime(2020, 3, 5)));
        }

        [Fact]
        public void FormularioConErrorNoEsValido()
        {
            var formulario = new Form();
            var nombre = new TextBox();
            var cuit = new TextBox();
            formulario.Controls.Add(nombre);
            formulario.Controls.Add(cuit);
            var errores = new ErrorProvider();

            bool sinErrores = false;
            // The call runs on a background thread with a ten-second Join, so a call that never
            // returns fails the test instead of hanging the run. Join also makes the thread's
            // write to sinErrores visible here.
            var hilo = new Thread(() => sinErrores = HelperValidation.isValidForm(formulario.Controls, errores)) { IsBackground = true };
            hilo.Start();
            Assert.True(hilo.Join(10000));
            Assert.True(sinErrores);

            // Validity follows the ErrorProvider: once one control carries error text, the same
            // untouched controls are reported invalid.
            errores.SetError(cuit, "CUIT invalido");
            Assert.False(HelperValidation.isValidForm(formulario.Controls, errores));
        }
    }

    public class FileToProcessTests : IDisposable
    {
        // OrigenRet del App.config de las pruebas.
        const string Carpeta = "RetPrueba";
        readonly string _c = Path.Combine(Carpeta, "C1234567890123456.RET");
        readonly string _i = Path.Combine(Carpeta, "I1234567890123456.RET");

        public FileToProcessTests()
        {
            Directory.CreateDirectory(Carpeta);
            File.WriteAllText(_c, "c");
            ConfiguracionFactory.setFileConfiguracion(1);
        }

        public void Dispose()
        {
            Directory.Delete(Carpeta, true);
        }

        [Fact]
        public void DestinacionYTipo()
        {
            var archivo = new FileToProcess(_c);
            // For a RET name, the leading type letter and the extension are dropped:
            // C1234567890123456.RET gives 1234567890123456 with type C. D0001.pdf keeps its whole
            // base name.
            Assert.Equal("1234567890123456", archivo.getDestinacion());
            Assert.Equal("C", archivo.getTipoArchivo());
            File.WriteAllText(Path.Combine(Carpeta, "D0001.pdf"), "d");
            Assert.Equal("D0001", new FileToProcess(Path.Combine(Carpeta, "D0001.pdf")).getDestinacion());
        }

        [Fact]
        public void ContraparteRetEnOrigenRet()
        {
            File.WriteAllText(_i, "i");
            // Each side finds its counterpart in the same folder, and asking a C file for its C
            // file returns itself. The expected values are the relative paths built from Carpeta.
            Assert.Equal(_c, new FileToProcess(_i).getFileC().FullPath);
            Assert.Equal(_i, new FileToProcess(_c).getFileI().FullPath);
            Assert.Equal(_c, new FileToProcess(_c).getFileC().FullPath);
        }

        [Fact]
        public void ArchivoInexistenteLanza()
        {
            // Assert.Throws checks the exact type, so the missing file and the missing counterpart
            // must both raise plain Exception, not a subclass.
            Assert.Throws<Exception>(() => new FileToProcess(_i));
            Assert.Throws<Exception>(() => new FileToProcess(_c).getFileI());
        }
    }

    public class HashYResumenTests
    {
        [Fact]
        public void HashCodeEsSha1EnHexaMayuscula()
        {
            // Both overloads must give the same 40-digit uppercase hex digest for the same text;
            // uploads send this value lowercased.
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", HttpPost.HashCode("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", HttpPost.HashCode(new byte[] { 97, 98, 99 }));
        }

        [Fact]
        public void ResumenToString()
        {
            // The status comes first, then " - " and the file name, ending in a single newline;
            // the summary mails are searched for this shape.
            Assert.Equal("ok - D0001.pdf\n", new Resumen("D0001.pdf", "ok").ToString());
        }
    }
}
