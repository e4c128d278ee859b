/*
 * Holds one result line pairing a destination with a message, plus an index that callers can set.
 */
namespace Alpha.Garretra
{
    public class Resumen
    {
        /// <summary>
        /// Not set by the constructor, so it stays 0 until Indice is assigned.
        /// </summary>
        int _indice;
        string _destinacion;
        string _mensaje;
       
        public Resumen (string destinacion, string mensaje)
        {
            _destinacion = destinacion;
            _mensaje = mensaje;
        }
        
        public int Indice
        {
            get { return _indice; }
            set { _indice = value; }
        }

        public string Destinacion
        {
            get { return _destinacion; }
            set { _destinacion = value; }
        }

        public string Mensaje
        {
            get { return _mensaje; }
            set { _mensaje = value; }
        }

        /// <summary>
        /// Puts the message before the destination and ends with a newline, so "OK" and "D1" become
        /// "OK - D1\n". Joined results therefore form one line each.
        /// </summary>
        public override string ToString()
        {
            return _mensaje + " - " +  _destinacion + "\n";
        }
    }
}
