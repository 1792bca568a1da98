// Stand-in for the Android device's screen and touch: starts the app on the stand-in host and reads
// commands from standard input, one a line, printing the screen after each (see README.md).
using System.Collections.Concurrent;
using Android.Host;

var host = new AndroidHost();
try
{
    Console.Write(host.Start());
}
catch (Exception e)
{
    Console.WriteLine($"! the app did not start: {e.Message}");
    return 1;
}
var commands = new BlockingCollection<string>();
new Thread(() =>
{
    for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
        commands.Add(line);
    commands.CompleteAdding();
}) { IsBackground = true }.Start();
while (!host.Stopped && !commands.IsCompleted)
{
    try
    {
        if (commands.TryTake(out var command))
        {
            Console.WriteLine($"> {command}");
            Console.Write(host.Send(command));
        }
        else
            host.RunUntil(() => commands.Count > 0 || commands.IsAddingCompleted);
    }
    catch (Exception e)
    {
        Console.WriteLine($"! {e.GetType().Name}: {e.Message}");
    }
}
return 0;
