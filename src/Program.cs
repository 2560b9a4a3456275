/*
 * Prints each port name from GetAvailablePorts on its own line, exiting with 1 when the list is
 * null and 0 otherwise.
 */
using System;
using System.Collections.Generic;

namespace InstallationUtility
{
    class Program
    {
        static int Main()
        {
            List<string> portNames = new GetAvailablePorts().GetPortNames();
            if (portNames == null)
            {
                return 1;
            }
            foreach (string portName in portNames)
            {
                Console.WriteLine(portName);
            }
            return 0;
        }
    }
}
