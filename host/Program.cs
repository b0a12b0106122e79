// The start: plays Unity's part for the game in src/. Reads commands, one a line, from standard input or the file
// named as the first argument (see GameHost.Execute for the list).
using System;
using System.IO;

public static class Program {
    public static int Main(string[] args) {
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        GameHost host = new GameHost(Console.Out);
        host.Start();
        string line;
        while ((line = input.ReadLine()) != null && host.Execute(line)) {
        }
        return 0;
    }
}
