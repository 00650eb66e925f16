// Stand-in for Parallax Propellent (propellent.exe), which loads a binary into a Propeller chip that
// is not here: given "<binary>" /EEPROM it checks the binary and says how many bytes it would load.
using System;
using System.IO;

namespace Propellent
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0 || !File.Exists(args[0]))
            {
                Console.WriteLine("No binary to load: " + (args.Length == 0 ? "none given." : args[0] + " does not exist."));
                return 1;
            }
            string target = Array.IndexOf(args, "/EEPROM") >= 0 ? "EEPROM" : "RAM";
            Console.WriteLine("Would load " + new FileInfo(args[0]).Length + " bytes of " + args[0] + " into " + target + ".");
            return 0;
        }
    }
}
