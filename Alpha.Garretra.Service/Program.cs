using System.ServiceProcess;


namespace Alpha.Garretra.Service
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new Service1() 
			};
            // Hands the service to the Service Control Manager and blocks until every listed
            // service has stopped.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
