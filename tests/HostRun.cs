using System;
using System.Diagnostics;
using System.IO;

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

    public void Dispose()
    {
        Directory.Delete(DataDir, true);
    }
}
