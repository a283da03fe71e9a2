/*
 * Runs the built TestRandom program as a separate dotnet process inside a fresh temporary folder,
 * then checks its console output and the RANDOM.DAT file it leaves there. Each test deletes its
 * folder afterward.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace TestRandom
{
    public class ProgramTests
    {
        [Fact]
        public void CreatesRandomFileWhenMissing()
        {
            string dir = NewFolder();
            try
            {
                string output = RunProgram(dir);
                Assert.StartsWith("RANDOM.DAT DOES NOT EXIST. CREATING.", output);
                byte[] data = File.ReadAllBytes(Path.Combine(dir, "RANDOM.DAT"));
                Assert.Equal(8388608, data.Length);
                // Expects the first two 4096-byte blocks to differ, so the file is not one block
                // repeated.
                Assert.False(data.Take(4096).SequenceEqual(data.Skip(4096).Take(4096)));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CountsBitsWhenFileExists()
        {
            string dir = NewFolder();
            try
            {
                File.WriteAllBytes(Path.Combine(dir, "RANDOM.DAT"), new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF, 0xFF });
                string output = RunProgram(dir);
                Assert.Contains("RANDOM.DAT ALREADY EXISTS.", output);
                // The nine bytes hold 1+3+3+5+3+5+5+7+8 = 40 set bits out of 72, which leaves 32
                // clear bits.
                Assert.Contains("Zeros: 32", output);
                Assert.Contains("Ones : 40", output);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string RunProgram(string dir)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TestRandom.dll"));
            // The program looks for and creates RANDOM.DAT relative to this folder.
            start.WorkingDirectory = dir;
            start.RedirectStandardOutput = true;
            using (Process program = Process.Start(start))
            {
                // Reading all output before waiting keeps a full pipe buffer from blocking the
                // child process.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                Assert.Equal(0, program.ExitCode);
                return output;
            }
        }
    }
}
