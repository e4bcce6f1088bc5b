/*
 * Parses the command line, builds a GamePlayer and feeds it one command per input line, echoing
 * each command after "> " before the screen it produces. --seed, --scene, --spawn-type, --npc and
 * --screen each take the next argument; any other argument is opened as the command file. Reading
 * stops on quit or end of input, and end of input sends quit, so the engine player is quit either
 * way.
 */
using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// Starts the game as the engine player would (scene Login), then reads the player's commands,
    /// one a line, from stdin or a file; EOF quits.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int? seed = null;
            string scene = "Login";
            int width = 720, height = 1280, spawnType = 0, npc = 12;
            TextReader input = Console.In;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seed": seed = int.Parse(args[++i]); break;
                    case "--scene": scene = args[++i]; break;
                    case "--spawn-type": spawnType = int.Parse(args[++i]); break;
                    case "--npc": npc = int.Parse(args[++i]); break;
                    case "--screen":
                        // "--screen 1080x1920" splits at x into width 1080 and height 1920.
                        string[] size = args[++i].Split('x');
                        width = int.Parse(size[0]);
                        height = int.Parse(size[1]);
                        break;
                    default: input = File.OpenText(args[i]); break;
                }
            }
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            GamePlayer player = new GamePlayer(seed, scene, width, height, spawnType, npc);
            Console.WriteLine(player.Screen());
            Console.WriteLine(GamePlayer.Help);
            string line;
            while (!player.quit && (line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                Console.WriteLine(player.Run(line));
            }
            if (!player.quit) player.Run("quit");
        }
    }
}
