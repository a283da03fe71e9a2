/*
 * On the first run, the program writes 2048 blocks of 4096 pseudorandom bytes (8 MB) to RANDOM.DAT
 * and stops. On later runs it reads that file back and counts its zero and one bits. It does this
 * by splitting each byte into two 4-bit nibbles and adding each nibble's bit counts to totals
 * passed by ref from Main.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace TestRandom
{
    class Program
    {
        private const int _4k = 4096;
        private const int _8MB = 8388608;

        static void Main(string[] args)
        {
            System.Random Rng = new System.Random();
            byte[] rng_array = new byte[_4k];

            // These totals start at zero and are filled only on the branch that reads an existing
            // file, so a run that creates the file counts nothing.
            ulong rzeros = 0;
            ulong rones = 0;

            //CRATE RANDOM FILE AND FIND BYTE COUNTS
            if (!File.Exists("RANDOM.DAT"))
            {
                Console.WriteLine("RANDOM.DAT DOES NOT EXIST. CREATING.");
                WriteRandomData(Rng, rng_array);
            }
            else
            {
                Console.WriteLine("RANDOM.DAT ALREADY EXISTS.");
                ReadRandomData(ref rzeros, ref rones);
            }
        }

        private static void ReadRandomData(ref ulong zeros, ref ulong ones)
        {
            BinaryReader randomReader = new BinaryReader(File.Open("RANDOM.DAT", FileMode.Open, FileAccess.Read, FileShare.Read));
            byte[] reader_buffer = new byte[_4k];

            // The loop makes 2048 reads of 4096 bytes, matching the size WriteRandomData produces.
            for(long i=0; i<2048; i++)
            {
                // ReadBytes returns fewer bytes, or none, once the end of the file is reached, so
                // the inner loop uses the returned length.
                reader_buffer = randomReader.ReadBytes(_4k);
                for (int j = 0; j < reader_buffer.Length; j++)
                {
                    // For example, byte 183 gives hi 11 and lo 7, and each nibble adds 1 zero and
                    // 3 ones, so the byte adds 2 zeros and 6 ones in total.
                    int hi = reader_buffer[j]/16;
                    int lo = reader_buffer[j]%16;
                    IncrementBinomialCount(ref zeros, ref ones, hi);
                    IncrementBinomialCount(ref zeros, ref ones, lo);
                }

                // This prints a progress dot only at i = 0 and i = 1024.
                if (i % 1024 == 0)
                    Console.Write(".");
            }
            Console.WriteLine("Done.");

            Console.WriteLine("Zeros: {0}",zeros);
            Console.WriteLine("Ones : {0}",ones);
            randomReader.Close();

        }

        /// <summary>
        /// Each case adds the nibble's set-bit count to ones and the rest of its 4 bits to zeros,
        /// so every valid nibble adds exactly 4 bits. Nibble 6 (0110), for example, adds 2 and 2.
        /// </summary>
        private static void IncrementBinomialCount(ref ulong zeros, ref ulong ones, int nibble)
        {
            switch(nibble)
            {
                case 0:
                    zeros += 4;
                    break;
                case 1:
                    zeros += 3;
                    ones += 1;
                    break;
                case 2:
                    zeros += 3;
                    ones += 1;
                    break;
                case 3:
                    zeros += 2;
                    ones += 2;
                    break;
                case 4:
                    zeros += 3;
                    ones += 1;
                    break;
                case 5:
                    zeros += 2;
                    ones += 2;
                    break;
                case 6:
                    zeros += 2;
                    ones += 2;
                    break;
                case 7:
                    zeros += 1;
                    ones += 3;
                    break;
                case 8:
                    zeros += 3;
                    ones += 1;
                    break;
                case 9:
                    zeros += 2;
                    ones += 2;
                    break;
                case 10:
                    zeros += 2;
                    ones += 2;
                    break;
                case 11:
                    zeros += 1;
                    ones += 3;
                    break;
                case 12:
                    zeros += 2;
                    ones += 2;
                    break;
                case 13:
                    zeros += 1;
                    ones += 3;
                    break;
                case 14:
                    zeros += 1;
                    ones += 3;
                    break;
                case 15:
                    ones += 4;
                    break;
                // Callers here pass only values from 0 to 15, so this branch is not reached from
                // ReadRandomData.
                default:
                    Console.WriteLine("A critical error occured!");
                    break;
            }

        }

        private static void WriteRandomData(Random rng, byte[] rngArray)
        {
            // The output file is opened with a 4096-byte buffer, the same size as each block
            // written.
            BinaryWriter numberWriter = new BinaryWriter(File.Create("RANDOM.DAT", _4k));
            // The array is filled before the loop and refilled after each write, so each block
            // written holds fresh bytes.
            rng.NextBytes(rngArray);
            for (long i = 0; i < 2048; i++)
            {
                numberWriter.Write(rngArray);
                if (i % _4k == 0)
                    Console.Write(".");
                rng.NextBytes(rngArray);
            }

            Console.WriteLine("Done.");

            numberWriter.Flush();
            numberWriter.Close();
        }
    }
}
