// The library's example: dotnet run --project example -- RECIPIENT MESSAGE
// Sends one HTML e-mail to RECIPIENT, logs MESSAGE, then prints every logged row.
using System;
using System.Net;
using System.Threading.Tasks;
using SharedLibrary.Services;

string recipient = args[0], message = args[1];
await EmailSender.SendEmailAsync(recipient, "SharedLibrary example", "<p>" + WebUtility.HtmlEncode(message) + "</p>");

var logs = new LogService(Environment.MachineName, "1.0");
logs.AddLog(message);
// AddLog cannot be awaited: wait until GetLogs shows the message.
var rows = await logs.GetLogs();
for (int i = 0; i < 50 && !rows.Exists(row => row.Message == message); i++)
{
    await Task.Delay(100);
    rows = await logs.GetLogs();
}
foreach (var row in rows)
    Console.WriteLine($"{row.InsertedOn:u} {row.Message}");
