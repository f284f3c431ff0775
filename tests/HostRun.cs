using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;

// Runs the host as a player would start it: a fresh process, a command script, a data folder.
public sealed class HostRun : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public HostRun()
    {
        Directory.CreateDirectory(DataDir);
    }

    public string Run(params string[] commands)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.Environment["GAME_DATA_DIR"] = DataDir;
        info.Environment["GAME_SEED"] = "1";
        using (Process process = Process.Start(info))
        {
            var stderr = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output + stderr.Result;
        }
    }

    // A saved file as the game left it: the profile (pi.txt) or the PlayerPrefs file.
    public JObject Read(string file)
    {
        return JObject.Parse(File.ReadAllText(Path.Combine(DataDir, file)));
    }

    // Changes a saved file between two starts, as the days between two sessions would.
    public void Edit(string file, Action<JObject> change)
    {
        JObject data = Read(file);
        change(data);
        File.WriteAllText(Path.Combine(DataDir, file), data.ToString());
    }

    public void Dispose()
    {
        Directory.Delete(DataDir, true);
    }
}
