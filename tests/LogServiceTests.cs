/*
 * Checks that a message given to LogService.AddLog comes back from GetLogs, polling up to 50 times
 * 100 ms apart (about 5 seconds) before failing.
 */
using System;
using System.Threading.Tasks;
using SharedLibrary.Services;
using Xunit;

namespace SharedLibrary.Tests
{
    public class LogServiceTests
    {
        [Fact]
        public async Task AddedMessageComesBackFromGetLogs()
        {
            var message = "test " + Guid.NewGuid();
            var logService = new LogService("test-machine", "1.0");

            logService.AddLog(message);

            // AddLog cannot be awaited: poll until its row shows.
            for (int i = 0; i < 50; i++)
            {
                var row = (await logService.GetLogs()).Find(log => log.Message == message);
                if (row != null)
                {
                    // The row must be stamped in UTC within the last minute; a future stamp also
                    // fails.
                    Assert.InRange(row.InsertedOn, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);
                    return;
                }
                await Task.Delay(100);
            }
            Assert.Fail("GetLogs did not return the added message");
        }
    }
}
