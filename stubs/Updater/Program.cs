// Stand-in for the maker's updater, which cannot be had: it writes the arguments it was started
// with (the download address) into Updater.args.txt beside it and exits.
using System;
using System.IO;

namespace Updater
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Updater.args.txt"), string.Join(" ", args));
        }
    }
}
