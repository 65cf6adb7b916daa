// StatsServer: a stand-in for the game's stats server (http://en.stats-host.example/globe-master/stats/),
// for local runs. GameController.PostStatsJSONToPP posts each round's shots as a form field "json";
// run the game with http_proxy=http://127.0.0.1:PORT so those posts arrive here (absolute-form targets are fine).
// Usage: dotnet run --project stubs/StatsServer -- PORT [FILE]   (FILE defaults to ./stats.jsonl)
using System.Net;
using System.Text.Json;

if (args.Length < 1 || !int.TryParse(args[0], out var port) || port is < 1 or > 65535)
{
    Console.Error.WriteLine("usage: StatsServer PORT [FILE]");
    return 2;
}
var file = Path.GetFullPath(args.Length > 1 ? args[1] : "stats.jsonl");
Directory.CreateDirectory(Path.GetDirectoryName(file)!);
var fileLock = new object();

var builder = WebApplication.CreateBuilder(); // args are ours, not configuration
builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port)); // 127.0.0.1 only
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning); // no per-request log lines
var app = builder.Build();

// Any path: a proxy-style "POST http://host/globe-master/stats/" and a direct POST both land here.
app.MapPost("/{**path}", async (HttpRequest req) =>
{
    if (!req.HasFormContentType)
        return Results.Text("error: expected a form (application/x-www-form-urlencoded)\n", statusCode: 400);
    var form = await req.ReadFormAsync();
    var json = form["json"].ToString();
    if (string.IsNullOrEmpty(json))
        return Results.Text("error: missing form field \"json\"\n", statusCode: 400);
    try
    {
        using var _ = JsonDocument.Parse(json);
    }
    catch (JsonException e)
    {
        return Results.Text($"error: field \"json\" is not valid JSON: {e.Message}\n", statusCode: 400);
    }
    // Valid JSON can hold line breaks only as whitespace between tokens, so this keeps it one line.
    var line = json.Replace("\r", " ").Replace("\n", " ");
    lock (fileLock) File.AppendAllText(file, line + "\n");
    Console.WriteLine(line);
    return Results.Text("OK");
});

Console.WriteLine($"StatsServer: http://127.0.0.1:{port}/ -> {file}");
app.Run();
return 0;
