/*
 * Checks that the data logger's saved text starts with a fixed column header and has one
 * comma-separated line per frame, with the time first, including milliseconds.
 */
using MyApp.Models;
using MyApp.Views;
using System;
using Xunit;

namespace MyApp.Tests
{
    public class DataLoggerTests
    {
        [Fact]
        public void SavedTextHasTheHeaderAndOneDecodedLinePerFrame()
        {
            var entries = new[]
            {
                new DataLogEntry(new byte[] { 35, 102, 128, 75, 100, 200, 0, 125, 45, 0, 0, 0, 20, 0, 0 }) { Time = new DateTime(2024, 5, 1, 12, 0, 1, 250) },
                new DataLogEntry(new byte[15]) { Time = new DateTime(2024, 5, 1, 12, 0, 1, 300) },
            };

            string text = DataLoggerPage.BuildLogText(entries, 2500);

            // The all-zero frame still gives -40 for both temperatures, so those columns are not
            // the raw byte values.
            Assert.Equal("Time,RPM,MAP,TPS,Lambda,Water Temp,Air Temp,Battery,Injector,Timing\n" +
                         "12:00:01.250,3500,100,50,75,60,140,12.5,4.5,20\n" +
                         "12:00:01.300,0,0,0,0,-40,-40,0,0,0\n", text);
        }
    }
}
