// The start: does the engine's part (scenes, frames, input, screen) and reads the commands of the
// README, one a line, from standard input or from the file given as the first argument.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // GAME_SEED fixes the engine's random numbers, so a run can be repeated.
        string seed = Environment.GetEnvironmentVariable("GAME_SEED");
        if (seed != null)
        {
            UnityEngine.Random.InitState(int.Parse(seed));
        }
        Scenes.Register();
        SceneManager.LoadScene(Scenes.First);
        EngineLoop.RunFrame();
        string line;
        while (!Application.quitRequested && (line = input.ReadLine()) != null)
        {
            // "#" starts a comment, at the start of a line or after a command.
            int comment = line.IndexOf('#');
            line = (comment >= 0 ? line.Substring(0, comment) : line).Trim();
            if (line.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line);
            if (line == "quit")
            {
                // The player closes the game: the engine raises OnApplicationQuit.
                Application.Quit();
                break;
            }
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message);
                Console.WriteLine(inner.StackTrace);
            }
        }
        return 0;
    }

    static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames":
                EngineLoop.RunFrames(int.Parse(words[1]));
                break;
            case "seconds":
                EngineLoop.RunSeconds(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "tap":
                Input.Tap();
                EngineLoop.RunFrame();
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                EngineLoop.RunFrame();
                break;
            case "call":
                // On the engine's thread, so that tasks the call continues run within the frames.
                // Calls separated by ";" run in one frame, as one button's listeners do.
                EngineLoop.RunOnMainThread(() =>
                {
                    foreach (string call in line.Substring(4).Split(';'))
                    {
                        string[] parts = call.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        Call(parts[0], parts.Skip(1).ToArray());
                    }
                });
                EngineLoop.RunFrame();
                break;
            case "texts":
                foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                {
                    if (text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
                    {
                        Console.WriteLine(PathOf(text.transform) + ": " + text.text);
                    }
                }
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // Invokes a method of the live component of that type, as a button's listener would.
    static void Call(string target, string[] args)
    {
        // "Name/Type.Method" picks the component on the object of that name, e.g. one card of a list.
        string owner = null;
        int slash = target.LastIndexOf('/');
        if (slash >= 0)
        {
            owner = target.Substring(0, slash);
            target = target.Substring(slash + 1);
        }
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot);
        string methodName = target.Substring(dot + 1);
        // The game's own types first, then the engine's (e.g. InputField.set_text to type a name).
        Type type = typeof(GameManager).Assembly.GetType(typeName) ?? typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName)
            ?? typeof(InputField).Assembly.GetTypes().First(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        // A button's listener may be a private handler that the code wires itself.
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
            .OrderByDescending(m => m.IsPublic).First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        object instance = null;
        if (!method.IsStatic)
        {
            instance = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => owner == null || c.gameObject.name == owner)
                .OrderByDescending(c => c.gameObject.activeInHierarchy).FirstOrDefault();
            if (instance == null)
            {
                throw new InvalidOperationException("no live " + typeName);
            }
        }
        ParameterInfo[] parameters = method.GetParameters();
        object[] values = new object[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            Type p = parameters[i].ParameterType;
            values[i] = p.IsEnum ? Enum.Parse(p, args[i], true) : Convert.ChangeType(args[i], p, System.Globalization.CultureInfo.InvariantCulture);
        }
        object result = method.Invoke(instance, values);
        if (method.ReturnType != typeof(void))
        {
            Console.WriteLine("= " + result);
        }
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
