using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as example/ does, on the same scenes, with its save file in a temporary
/// place, and types the start's commands.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string save = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".save.json");
    readonly GameManager.ProgramRunMode mode;

    public Game(GameManager.ProgramRunMode mode = GameManager.ProgramRunMode.Game, int seed = 1)
    {
        this.mode = mode;
        UnityEngine.Random.InitState(seed);
        Console.SetOut(Output);
        Launch();
    }

    void Launch()
    {
        Engine.Reset();
        TJAds.RewardOutcome = TJ.DevKit.EventType.发放奖励;
        PlayerPrefs.FilePath = save;
        Scenes.Register(mode);
        Scenes.Start();
    }

    /// <summary>Quits and starts again on the same save.</summary>
    public void Restart()
    {
        Engine.Quit();
        Launch();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int mark = Output.GetStringBuilder().Length;
        foreach (var command in commands) Commands.Run(command, Output);
        return Output.ToString().Substring(mark);
    }

    public static GameManager.DevelopStr Data => GameManager.Instance.developData;
    public static GameManager.GameState State => GameManager.Instance.gameState;
    public static string Text(string path) => Commands.Find(path).GetComponent<Text>().text;
    public static int Count(string name) => Commands.Objects().Count(o => o.name == name && o.activeInHierarchy);
    public static bool Shown(string path) => Commands.Find(path)?.activeInHierarchy == true;

    /// <summary>Changes the progress, saves it and starts again on that save.</summary>
    public void Save(Action<GameManager.DevelopStr> change)
    {
        change(Data);
        GameManager.Instance.SaveData(true);
        Restart();
    }

    /// <summary>
    /// Holds the touch and moves the craft under the highest ball, aiming ahead of it, and away
    /// from any ball low enough to land on it, until the round ends or the time runs out.
    /// </summary>
    public void Play(float seconds, Func<bool> until = null)
    {
        until ??= () => State != GameManager.GameState.Playing;
        Do("touch 360");
        for (int i = 0; i < seconds * 10 && !until(); i++)
        {
            var player = Player.Instance;
            float x = player.transform.position.x, target = x;
            var balls = Creater.Instance.balls.Where(b => b && b.rigidbody2.simulated).ToList();
            var low = balls.Where(b => b.transform.position.y - 40 * b.transform.localScale.x < 450).ToList();
            float Safety(float at) => low.Count == 0 ? 999 : low.Min(b => Mathf.Abs(b.transform.position.x + b.rigidbody2.velocity.x * 0.3f - at));
            if (Safety(x) < 160)
            {
                target = Enumerable.Range(0, 31).Select(k => 60 + 20f * k).OrderByDescending(Safety).First();
            }
            else if (balls.Count > 0)
            {
                var aim = balls.OrderByDescending(b => b.transform.position.y).First();
                float lead = (aim.transform.position.y - 190) / 900;
                target = Math.Clamp(aim.transform.position.x + aim.rigidbody2.velocity.x * lead, 60, 660);
                if (Safety(target) < 160) target = x;
            }
            Do($"touch {target - player.keyPosOffset}");
            Engine.Step();
            Engine.Step();
        }
        Do("release");
    }

    /// <summary>Frames pass until the craft is hit and the revive panel opens.</summary>
    public static void UntilHit()
    {
        for (int i = 0; i < 60 * 30 && !ReliveArea.Instance.gameObject.activeSelf; i++) Engine.Step();
        Assert.True(ReliveArea.Instance.gameObject.activeSelf);
    }

    /// <summary>No script may have thrown: the engine would only have logged it.</summary>
    public void Dispose()
    {
        Console.SetOut(console);
        var errors = Engine.Errors.ToList();
        Engine.Reset();
        File.Delete(save);
        Assert.Empty(errors);
    }
}
