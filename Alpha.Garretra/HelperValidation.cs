/*
 * Static input checks for a Windows Forms app, plus two small helpers that report the running
 * assembly's version and the machine name. Most checks take a string and return false rather than
 * throw when parsing fails. The cuit check removes dashes and spaces, requires 11 characters, and
 * compares the last character with a mod-11 check digit computed from the first ten. The form
 * check reads the messages an ErrorProvider already holds for a control collection.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Net.Mail;
using System.Reflection;


namespace Alpha.Garretra
{
    public static class HelperValidation
    {
        public static string getAppVersion()
        {
            // Reads the version of the assembly containing this class, not of the calling
            // assembly.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        public static string getHostName()
        {
            return Environment.MachineName;
        }

        public static bool esFechaTareaDiaria(DateTime fechaInicio, DateTime fechaFin)
        {
            // Only month and day are compared, so 5 March 2023 and 5 March 2024 count as the same
            // day.
            if (fechaInicio.Month != fechaFin.Month || fechaInicio.Day != fechaFin.Day)
            {
                return false;
            }
            return true;
        }
        public static bool FechaFinCorrecta(DateTime fechaInicio, DateTime fechaFin)
        {
            // Strict comparison: equal start and end return false.
            if (fechaInicio < fechaFin)
            {
                return true;
            }
            return false;
        }

            

        private static int CalcularDigitoCuit(string cuit)
        {
            try
            {
                // Each of the first ten digits is multiplied by the weight at the same position,
                // and the products are summed.
                int[] _mults = new int[10] { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };
                char[] cuitNro = cuit.ToCharArray();
                int _total = 0;

                // Realiza la sumatoria.
                for (int _i = 0; _i < _mults.Length; _i++)
                    _total += (int.Parse(cuitNro[_i].ToString()) * _mults[_i]);

                // Calcula el cociente y a partir de el calcula el resultado.
                int _resto = _total % 11;

                // Remainder 0 gives 0, 1 gives 9, anything else gives 11 minus the remainder. For
                // "2012345678", the sum is 148 and 148 % 11 = 5, so the digit is 6.
                return _resto == 1 ? 9 : _resto == 0 ? 0 : 11 - _resto;

            }
            catch
            {
                // A non-digit character or a string shorter than ten characters lands here, and -1
                // can never equal a single parsed digit.
                return -1;
            }
        }

        public static bool isValidCuit(string value)
        {
            // The caller must pass a non-null string, because Trim runs before isCuitValido's own
            // null check.
            return (value.Trim().Length > 0 && isCuitValido(value));
        }

        public static bool isValidEmailOptativo(string value)
        {
            // Empty or whitespace-only input counts as valid. Any other input must match the same
            // pattern that isValidEmail uses.
            if (value.Trim().Length > 0 &&
                !Regex.IsMatch(value.Trim(), @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
        @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        public static bool isValidMultiEmail(string value)
        {
            // Runs like "; " produce empty pieces. These are skipped below, so an empty or
            // all-separator string returns true.
            char[] delimitador = new char[] { ';', ',',' ' };
            string[] MultiEmail = value.Split(delimitador);
            bool esValidoMultiEmail = true;
            
            foreach (string email in MultiEmail)
            {
                if (email.Trim().Length > 0)
                {
                    esValidoMultiEmail = esValidoMultiEmail && isValidEmail(email);
                }
            }
            return esValidoMultiEmail;
        }
        public static bool isValidEmail(string value)
        {
            // The pattern accepts either a quoted local part or one without doubled dots, and a
            // domain given as a bracketed dotted quad or as labels ending in two to six letters.
            if (value.Trim().Length > 0 &&
                Regex.IsMatch(value.Trim(), @"^(?("")("".+?""@)|(([0-9a-zA-Z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-zA-Z])@))" +
        @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,6}))$"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool isValidPositiveNumericIncludeZero(string value)
        {
            bool retorno = false;
            if (isValidNumeric(value))
            {
                // decimal.Parse runs a second time here, under the same culture rules that
                // isValidNumeric accepted.
                decimal _Valor = decimal.Parse(value);
                if (_Valor >= 0)
                    return true;
                else
                    return false;
            }
            return retorno;
        }
        public static bool isValidPositiveNumeric(string value)
        {
            bool retorno = false;
            if (isValidNumeric(value))
            {
                decimal _Valor = decimal.Parse(value);
                // Zero is rejected here but accepted by isValidPositiveNumericIncludeZero.
                if (_Valor > 0)
                    return true;
                else
                    return false;
            }
            return retorno;
        }
        public static bool isValidNumeric(string value)
        {
            bool retorno;
            try
            {
                // A null value, bad format or out-of-range value throws and returns false. Formats
                // follow the current culture.
                decimal.Parse(value);
                retorno = true;
            }
            catch
            {
                retorno = false;
            }
            return retorno;
        }
        public static bool isValidDateTime(string value)
        {
            bool retorno;
            try
            {
                DateTime.Parse(value);
                retorno = true;
            }
            catch
            {
                retorno = false;
            }
            return retorno;
        }
        public static bool isValidDateTimeWithNull(string value)
        {
            bool retorno;
            try
            {
                // Blank input is valid. A null value throws at Trim and is caught, returning
                // false.
                if (value.Trim().Length > 0)
                    DateTime.Parse(value);

                return true;
            }
            catch
            {
                retorno = false;
            }
            return retorno;
        }
        public static bool isValidInteguer(string value)
        {
            bool retorno;
            try
            {
                // Values outside the int range, such as "3000000000", throw OverflowException and
                // return false.
                int.Parse(value);
                retorno = true;
            }
            catch
            {
                retorno = false;
            }
            return retorno;

        }
        public static bool isValidForm(Control.ControlCollection controls, ErrorProvider errorProvider)
        {
            // Only the direct children in the collection are checked, so nested controls are not
            // inspected. The first one with a non-empty message ends the loop.
            foreach (Control control in new System.Collections.ArrayList(controls))
            {
                if (errorProvider.GetError(control) != "")
                {
                    return false;
                }
            }
            return true; //no Error 
        }

        private static bool isInRangue(string value, string regexString)
        {
            if (value.Trim().Length > 0)
            {
                // The pattern is not anchored, so a match anywhere in the value is enough.
                Match match = Regex.Match(value, regexString);
                return match.Success;
            }
            else return false;
        }
        private static bool isAlphaNumeric(string value)
        {
            return isInRangue(value, "[^a-zA-Z0-9]");
        }
        private static bool isCuitValido(string cuit)
        {

            if (cuit == null)
                return false;
            cuit = cuit.Replace("-", string.Empty);
            cuit = cuit.Replace(" ", string.Empty);

            if (cuit.Trim().Length != 11)
                return false;

            int _Verificador = CalcularDigitoCuit(cuit);
            // Substring(10) is the final character, the check digit; a character that is not a
            // digit makes the value invalid.
            int _Ultimo;
            // If the last character is not a digit, the value is invalid even when the check digit
            // computed above is valid.
            if (!int.TryParse(cuit.Substring(10), out _Ultimo))
                return false;
            return (_Verificador == _Ultimo);
        }
    }
}
