using System;
using System.IO;

using log4net.Config;

using Ixtelin.Daltevia.Common;

namespace Ixtelin.Example
{
    /// <summary>
    /// Uses the library as a calling program would. Arguments: the text to write, then a language
    /// code (a Windows LCID such as 1031).
    /// </summary>
    internal static class Program
    {
        private const string AppIdentifier = "Ixtelin.Example";

        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Ixtelin.Example.exe TEXT LANGUAGE_CODE");
                return 1;
            }

            // Prints the library's debug traces on the console.
            BasicConfigurator.Configure();

            SystemInfo info = SystemInfo.Instance;
            // The <Platform> element holds every SystemInfo fact.
            Console.WriteLine(info.ToCOPPlatform());

            MachineID machine = SystemInfo.GetMachineID();
            Console.WriteLine("MacAddress: {0}", machine.MacAddress);
            Console.WriteLine("VolumeSerialNumber: {0}", machine.VolumeSerialNumber);
            Console.WriteLine("SystemOSId: {0}", machine.SystemOSId);

            string file = Path.Combine(Path.GetTempPath(), AppIdentifier + ".txt");
            SafeFile.WriteAllText(file, args[0]);
            Console.WriteLine("Written to: {0}", file);

            LanguageSelector language = LanguageSelector.FindByCode(args[1]) ?? LanguageSelector.FindDefaultLanguage();
            language.SaveLanguage(AppIdentifier);
            LanguageSelector saved = LanguageSelector.ReadRegistry(AppIdentifier);
            Console.WriteLine("Language: {0} ({1})", saved.LanguageName, saved.LanguageCode);

            bool keep = RzMessageBox.ShowYESNO("Keep " + saved.LanguageName + "?");
            Console.WriteLine("Keep language: {0}", keep ? "yes" : "no");
            return 0;
        }
    }
}
