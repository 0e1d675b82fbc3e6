using System;
using System.IO;

namespace Player
{
    /// <summary>dotnet run --project player -- [SceneName] [script-file]: plays the script (stdin without a file) from the scene.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "SplashAndroid";
            using TextReader script = args.Length > 1 ? File.OpenText(args[1]) : Console.In;
            Runner.Echo = Console.WriteLine;
            Runner.Run(scene, script);
            return 0;
        }
    }
}
