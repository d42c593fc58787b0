// Stand-in for the phone: starts the real App through AppHost and takes typed commands to use it.
using System;
using System.Linq;
using Invite.Host;

string dataDir = args.Length > 0 ? args[0] : System.IO.Path.Combine(Environment.CurrentDirectory, "invite-data");
using var host = new AppHost(dataDir);
Console.WriteLine("commands: show | tap TEXT (row > TEXT) | type NAME VALUE (\"NAME\" with spaces) | answer BUTTON | scroll [LIST] | back | push EVENTO [opened] | gps LAT LON | gps none | wait TEXT | quit");
Console.Write(host.Idle());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    string rest = words.Length > 1 ? words[1] : "";
    try
    {
        switch (words[0])
        {
            case "show": break;
            case "tap": host.Tap(rest); break;
            case "type":
                // A name with spaces (a placeholder) is quoted: type "Correo electrónico" VALUE
                string[] nameValue = rest.StartsWith("\"") ? rest.Substring(1).Split('"', 2) : rest.Split(' ', 2);
                host.Type(nameValue[0], nameValue.Length > 1 ? nameValue[1].TrimStart() : "");
                break;
            case "answer": host.Answer(rest); break;
            case "scroll": host.Scroll(rest == "" ? null : rest); break;
            case "back": host.Back(); break;
            case "push": host.Push(rest.Split(' ')[0], rest.EndsWith(" opened")); break;
            case "gps": host.Gps(rest == "none" ? null : double.Parse(rest.Split(' ')[0]), rest == "none" ? null : double.Parse(rest.Split(' ')[1])); break;
            case "wait": host.WaitFor(rest); break;
            case "quit": return;
            case "": continue;
            default: Console.WriteLine("unknown command"); continue;
        }
        Console.Write(host.Idle());
    }
    catch (Exception ex)
    {
        Console.WriteLine("error: " + ex.Message);
    }
}
