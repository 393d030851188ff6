// Stand-in for the suite's settings program, pckshdControler.exe: stores the settings that the
// launcher and the skin builder read, with the skin builder's labels in English, and prints them.
using System;
using Microsoft.Win32;

namespace PocketShield
{
    class PckshdControler
    {
        static void Store(RegistryKey key, string name, object value, RegistryValueKind kind)
        {
            key.SetValue(name, value, kind);
            Console.WriteLine(key.Name + "\\" + name + " = " + value);
        }

        static void Main(string[] args)
        {
            RegistryKey settings = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\PocketShield");
            Store(settings, "FirstTime", 0, RegistryValueKind.DWord);
            if (args.Length > 0)
                Store(settings, "TEMPL", args[0], RegistryValueKind.String);
            settings.Close();

            RegistryKey labels = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\PocketShield\SkinLoc");
            string[] english = {
                "lbScale", "Zoom", "lbMove", "Move by", "opclassic", "Classic", "opsplit", "Split",
                "btnBG", "Picture...", "opBattery", "Battery bar", "mnuSave", "Save", "mnuCancel", "Cancel",
                "warnExt", "Only .jpg and .gif pictures can be used.",
                "warnSplit", "The split layout needs a background picture." };
            for (int i = 0; i < english.Length; i += 2)
                Store(labels, english[i], english[i + 1], RegistryValueKind.String);
            labels.Close();
        }
    }
}
