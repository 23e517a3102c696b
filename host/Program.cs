// The start: does Unity's part and no more. It registers the scene table, starts the game server stand-in,
// loads the first scene ("initGame") and runs the player loop, reading commands from standard input:
//   wait N | call [Object/]Type.Method [args] | set Type.field value | tap | click TEXT | input NAME VALUE | touch X Y | contact A B | uncontact A B | press OBJECT [FRAMES] | show | quit
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var session = new Session(Console.Out);
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[i + 1]);
                if (args[i] == "--server-store") session.ServerStoreFile = Path.GetFullPath(args[i + 1]);
                if (args[i] == "--service-check") session.ServiceCheckFile = Path.GetFullPath(args[i + 1]);
            }
            session.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!session.Execute(line)) break;
            }
            session.Stop();
            return 0;
        }
    }
}
