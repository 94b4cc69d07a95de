using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using HarmonyLib;

namespace Tests.Drive
{
    /// <summary>
    /// A serial line to the stand-in drive (stubs/drive): a socat pseudo-terminal pair, with the
    /// drive on one end and <see cref="Port"/> the other end, which the program opens. The drive
    /// answers at <see cref="Station"/> with the identification below (0x1001: a one-axis unit of
    /// the multi-axis kind); <see cref="Set"/> and <see cref="Noise"/> reach it from the test's side.
    /// </summary>
    public sealed class DriveLine : IDisposable
    {
        public const ushort Station = 1;
        public static readonly ushort[] Identification = { 0x1001, 0x0203, 0, 0, 0x0105 };

        private readonly string folder = Path.Combine(Path.GetTempPath(), "driveline-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat;
        private readonly Process drive;

        public string Port { get { return Path.Combine(folder, "com"); } }

        static DriveLine()
        {
            // Mono's SerialPort has no ReceivedBytesThreshold: its setter throws
            // NotImplementedException, so SerialPortOpen, which sets it to 1 (the default on .NET
            // Framework), could never open a port under Mono. The setter is skipped there.
            if (Type.GetType("Mono.Runtime") != null)
            {
                new Harmony("Tests.Drive").Patch(AccessTools.PropertySetter(typeof(SerialPort), "ReceivedBytesThreshold"), new HarmonyMethod(typeof(DriveLine), nameof(SkipOnMono)));
            }
        }

        private static bool SkipOnMono()
        {
            return false;
        }

        public DriveLine()
        {
            Directory.CreateDirectory(folder);
            string driveEnd = Path.Combine(folder, "drive");
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + driveEnd) { UseShellExecute = false });
            for (int i = 0; i < 200 && !(File.Exists(Port) && File.Exists(driveEnd)); i++)
            {
                Thread.Sleep(50);
            }
            string identification = "";
            for (int i = 0; i < Identification.Length; i++)
            {
                identification += " " + (2150 + i) + "=" + Identification[i];
            }
            drive = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "drive"), driveEnd + " " + Station + identification)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            if (drive.StandardOutput.ReadLine() != "ready")
            {
                throw new InvalidOperationException("the stand-in drive did not start on " + driveEnd);
            }
        }

        public void Set(ushort address, ushort value)
        {
            Command("set " + address + " " + value);
        }

        /// <summary>The drive's next reply goes out with a broken CRC.</summary>
        public void Noise()
        {
            Command("noise");
        }

        /// <summary>Waits for the drive's answer, so that the change is made before the test goes on.</summary>
        private string Command(string line)
        {
            drive.StandardInput.WriteLine(line);
            drive.StandardInput.Flush();
            return drive.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            drive.StandardInput.Close();
            drive.WaitForExit(5000);
            socat.Kill();
            socat.WaitForExit(5000);
            Directory.Delete(folder, true);
        }
    }
}
