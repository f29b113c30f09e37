// Plain loopback stand-in for the Talk platform (see TalkPlatform.cs): dotnet run --project stubs/TalkPlatformServer
// [-- --TalkPlatform:HttpPort=5090 --TalkPlatform:ConferencePort=5091]; settings in talkplatform.json beside it.
// Runs until stopped (Ctrl+C or SIGTERM).
using TalkPlatformServer;

await using var platform = await TalkPlatform.StartAsync(args);
Console.WriteLine($"Talk API and registration service on {platform.TalkApiUrl}, conference server on {platform.ConferenceUrl}");
await platform.WaitForShutdownAsync();
