/*
 * Starts a copy of the current executable with the current arguments, then quits this process.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

/// <summary>
/// 重启游戏：用相同的命令行启动一个新的游戏进程，然后退出当前进程（更新的程序集在新进程中生效）。
/// </summary>
public static class RestartUtil
{
    public static void Restart()
    {
        Process current = Process.GetCurrentProcess();
        string[] args = Environment.GetCommandLineArgs();
        ProcessStartInfo startInfo = new ProcessStartInfo(current.MainModule.FileName);
        // 由 dotnet 宿主运行时，第一个参数是程序集路径，也要传给新进程
        int first = string.Equals(args[0], startInfo.FileName, StringComparison.OrdinalIgnoreCase) ? 1 : 0;
        // args[0] is skipped when it equals the executable, e.g. [game.exe, -x] passes only -x.
        for (int i = first; i < args.Length; ++i) {
            startInfo.ArgumentList.Add(args[i]);
        }
        // Starts the executable directly rather than through the shell.
        startInfo.UseShellExecute = false;
        Debug.Log(string.Format("Restart game: {0}", startInfo.FileName));
        Process.Start(startInfo);
        UnityEngine.Application.Quit();
    }
}
