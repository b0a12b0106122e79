// The start: plays Unity's part for the game in src/. Reads commands, one a line, from standard input or the file
// named as the first argument (see GameHost.Execute for the list). With --relay it runs the Photon relay instead.
using System;
using System.IO;
using System.Threading;

public static class Program {
    public static int Main(string[] args) {
        if (args.Length > 0 && args[0] == "--relay") {
            PhotonRelay relay = PhotonRelay.Start(PhotonRelay.SettingPort());
            Console.WriteLine("relay on 127.0.0.1:" + relay.Port);
            Thread.Sleep(Timeout.Infinite);
        }
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        GameHost host = new GameHost(Console.Out);
        host.Start();
        string line;
        while ((line = input.ReadLine()) != null && host.Execute(line)) {
        }
        return 0;
    }
}
