/*
 * Runs the built program as a child process with WINSPOOL_PORTS set to a port table path, then
 * checks what it prints and its exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace InstallationUtility.Tests
{
    public class GetAvailablePortsTests
    {
        private static (string Output, int ExitCode) Run(string portTable)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet", "InstallationUtility.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            startInfo.Environment["WINSPOOL_PORTS"] = portTable;
            using (Process process = Process.Start(startInfo))
            {
                process.StandardInput.Close();
                // Output is read to the end before WaitForExit so a full output pipe cannot stall
                // the child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (output, process.ExitCode);
            }
        }

        [Fact]
        public void ListsPortsSorted()
        {
            string portTable = Path.GetTempFileName();
            // Unsorted names plus an empty line; the expected output omits the blank and lists the
            // rest in order.
            File.WriteAllText(portTable, "LPT1:\nCOM2:\n\nFILE:\nCOM1:\n");
            var (output, exitCode) = Run(portTable);
            // Deleting before the asserts removes the file even when an assert fails.
            File.Delete(portTable);

            Assert.Equal("COM1:\nCOM2:\nFILE:\nLPT1:\n", output);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void MissingTableGivesError()
        {
            var (output, exitCode) = Run(Path.Combine(AppContext.BaseDirectory, "missing.txt"));

            Assert.StartsWith("Error getting available ports:", output);
            Assert.Equal(1, exitCode);
        }
    }
}
