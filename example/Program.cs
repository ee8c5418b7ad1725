// The library's example: dotnet run --project example -- RECIPIENT MESSAGE
// Sends one HTML e-mail to RECIPIENT, logs MESSAGE, then prints every logged row.
using System;
using System.Net;
using System.Threading.Tasks;
using SharedLibrary.Services;

string recipient = args[0], message = args[1];
await EmailSender.SendEmailAsync(recipient, "SharedLibrary example", "<p>" + WebUtility.HtmlEncode(message) + "</p>");

var logService = new LogService(Environment.MachineName, "1.0");
logService.AddLog(message);
// AddLog cannot be awaited: wait until GetLogs shows the message.
var rows = await logService.GetLogs();
for (int i = 0; i < 50 && !rows.Exists(row => row.Message == message); i++)
{
    await Task.Delay(100);
    rows = await logService.GetLogs();
}
foreach (var row in rows)
    Console.WriteLine($"{row.InsertedOn:u} {row.Message}");
