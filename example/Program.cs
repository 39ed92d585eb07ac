using System;
using System.IO;
using System.Text;
using UnityEngine;

// The start: plays the engine's part. It builds the scenes, loads the first theme, then runs the
// frames on typed commands (see README.md). The mode is the first argument.
Console.OutputEncoding = Encoding.UTF8;
var mode = args.Length > 0 ? Enum.Parse<GameManager.ProgramRunMode>(args[0]) : GameManager.ProgramRunMode.Game;
Scenes.Register(mode);
Console.WriteLine($"mode {mode}; save file {Path.GetFullPath(PlayerPrefs.FilePath)}");
Scenes.Start();
string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line, Console.Out))
{
}
Engine.Quit();
