// Stand-in for the phone running the app: starts the platform and the app, shows the top page as
// text and takes one command a line (or the answer to the question the app asked).
using System;
using PelleLor.SPS.MBL.Views.Shared;

namespace SpsDevice
{
    public static class Program
    {
        public static void Main()
        {
            Phone.Init();
            Phone.Print("Phone storage: " + Phone.StorageDir);
            Phone.Start(() => new App());
            Show();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Phone.Answer(line))
                {
                    if (line.Trim() == "quit")
                        break;
                    if (line.Trim().Length == 0)
                        continue;
                    Screen.Run(line);
                }
                Show();
            }
        }

        private static void Show()
        {
            Screen.Settle();
            if (!Phone.Asking)
                Screen.Print();
        }
    }
}
