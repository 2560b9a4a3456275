/*
 * Lists the names of the ports known to the Windows print spooler as a sorted list of strings.
 * GetPortNames calls the native EnumPorts twice: first to learn the buffer size, then to fill an
 * unmanaged buffer with PORT_INFO_2 records. It then copies each record into managed structs and
 * collects their port names. On failure it prints the error, waits for Enter and returns null
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace InstallationUtility
{
    class GetAvailablePorts
    {
        /// <summary>
        /// Binds to the ANSI export, so the strings in the returned records are single-byte and
        /// match the struct's default Ansi marshalling.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "EnumPortsA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int EnumPorts(
            String pName,
            int Level,
            IntPtr lpbPorts,
           int cbBuf,
            ref int pcbNeeded,
            ref int pcReturned
        );

        public List<string> GetPortNames()
        {
            Int32 needed = 0;
            Int32 returned = 0;
            IntPtr pReturnedArray = IntPtr.Zero;
            IntPtr pPorts = IntPtr.Zero;

            List<string> lstPortNames = new List<string>();
            PORT_INFO_2[] arrayPortInfo = null;

            // With a zero-length buffer this call only fills needed with the byte count to
            // allocate; its return value is ignored.
            EnumPorts("", 2, pReturnedArray, 0, ref needed, ref returned);
            try
            {
                pReturnedArray = Marshal.AllocHGlobal(needed + 1);
                // A zero return means failure, and the error code is read from GetLastWin32Error
                // because SetLastError is true.
                if (EnumPorts("", 2, pReturnedArray, needed, ref needed, ref returned) != 0)
                {
                    pPorts = pReturnedArray;
                    arrayPortInfo = new PORT_INFO_2[returned];
                    for (Int32 i = 0; i < returned; i++)
                    {
                        arrayPortInfo[i] = (PORT_INFO_2)Marshal.PtrToStructure(pPorts, typeof(PORT_INFO_2));
                        // Records lie back to back, so entry i starts at base + i ×
                        // SizeOf(PORT_INFO_2).
                        pPorts = (IntPtr)((Int64)(pPorts) + System.Runtime.InteropServices.Marshal.SizeOf(typeof(PORT_INFO_2)));
                    }
                    pPorts = IntPtr.Zero;
                }
                else
                {
                    throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error());
                }

                for (Int32 i = 0; i < returned; i++)
                {
                    lstPortNames.Add(arrayPortInfo[i].pPortName);
                }
                //Sort ascending the list
                lstPortNames.Sort();
                return lstPortNames;
            }
            catch (Exception exc)
            {
                // Any failure, including the Win32Exception above, ends here, and the caller
                // receives null rather than an empty list.
                Console.WriteLine(string.Format("Error getting available ports: {0}", exc.Message));
                Console.ReadLine();
                return null;
            }
            finally
            {
                // PtrToStructure already copied the names into managed strings, so freeing the
                // buffer here leaves the returned list valid.
                if (pReturnedArray != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pReturnedArray);
                    pReturnedArray = IntPtr.Zero;
                    pPorts = IntPtr.Zero;
                }
            }
        } //End Function GetPortNames

        /// <summary>
        /// Bits combine, so a port that is both write and read has the value 3.
        /// </summary>
        [Flags]
        public enum PortType
        {
            write = 1,
            read = 2,
            redirected = 4,
            net_attached = 8
        }
        public struct PORT_INFO_2
        {
            public string pPortName;
            public string pMonitorName;
            public string pDescription;
            public PortType fPortType;
            internal int Reserved;
        }

    }
}
