/*
 * Checks that the library's version call returns a build date and a build time in the parseable
 * formats shown below.
 */
using System;
using System.Globalization;
using okFrontPanelDLL;
using Xunit;

public class okDLLTests
{
    [Fact]
    public void GetVersionGivesTheBuildDateAndTime()
    {
        okDLL.GetVersion(out String date, out String time);
        // AllowInnerWhite lets a single-digit day padded with an extra space still parse.
        DateTime.ParseExact(date, "MMM d yyyy", CultureInfo.InvariantCulture, DateTimeStyles.AllowInnerWhite);
        TimeSpan.ParseExact(time, @"hh\:mm\:ss", CultureInfo.InvariantCulture);
    }
}
