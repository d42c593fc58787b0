// Stand-in for the app's back end: serves it on 127.0.0.1 (the port is the first argument, 5080 if none).
using Invite.Server;
using Microsoft.Extensions.Hosting;

var server = InviteServer.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
System.Console.WriteLine($"Invite stand-in server on {server.BaseUrl}");
server.App.WaitForShutdown();
