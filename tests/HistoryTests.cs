/*
 * Tests relative-time formatting and the game history kept through SqliteManager. Ago makes a
 * file-time stamp a given number of seconds in the past and passes it to DateUtils.GetTimeAgo,
 * which returns either a "count|key" string or "~". The history test first points
 * Application.persistentDataPath at a new temporary directory, so the count starts at zero. It
 * then saves five games, reads them back in pages ordered by createDate, checks the fields of the
 * newest row and clears the table. The finally block restores the path and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using HistoryModule;
using UnityEngine;
using Xunit;

public class HistoryTests
{
    static string Ago(double seconds)
    {
        // File-time ticks are 100 ns, so one second is 10,000,000 ticks; Ago(90) subtracts
        // 900,000,000. The cast to long drops any fraction of a tick.
        return DateUtils.GetTimeAgo(DateTime.Now.ToFileTimeUtc() - (long)(seconds * 10000000));
    }

    [Fact]
    public void TimeAgoPicksTheLargestUnitSingularOrPlural()
    {
        const int minute = 60, hour = 3600, day = 86400;
        // The extra fractions keep each elapsed time clear of a unit boundary, so the few ticks
        // that pass before GetTimeAgo reads the clock cannot change the count: 1.5 s floors to 1
        // and takes the singular key.
        Assert.Equal("1|second_ago", Ago(1.5));
        Assert.Equal("30|seconds_ago", Ago(30.5));
        Assert.Equal("1|minute_ago", Ago(90));
        Assert.Equal("45|minutes_ago", Ago(45 * minute + 30));
        Assert.Equal("1|hour_ago", Ago(1.5 * hour));
        Assert.Equal("5|hours_ago", Ago(5 * hour + 30));
        Assert.Equal("1|day_ago", Ago(1.5 * day));
        Assert.Equal("3|days_ago", Ago(3 * day + 30));
        Assert.Equal("1|month_ago", Ago(45 * day));
        Assert.Equal("3|months_ago", Ago(100 * day));
        Assert.Equal("1|year_ago", Ago(400 * day));
        Assert.Equal("2|years_ago", Ago(800 * day));
        // A zero or future offset gives "~" instead of a count.
        Assert.Equal("~", Ago(0));
        Assert.Equal("~", Ago(-3600));
    }

    [Fact]
    public void HistoryPagesInDateOrderAndClears()
    {
        // The localized word is read first because the saved name is expected to be this word, a
        // space and the level number.
        string levelText = LanguageManager.instance.GetStringByKey("level");
        string savedPath = Application.persistentDataPath;
        // A unique directory per run keeps runs from sharing a database file.
        string dir = Path.Combine(Path.GetTempPath(), "history_" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = dir;
        try
        {
            SqliteManager db = SqliteManager.instance;
            Assert.Equal(0, db.GetCount<HistoryData>());
            for (int level = 1; level <= 5; level++)
            {
                // For level 5 this passes {5, 1280}, true and 1. The row is expected to read back
                // as data "5,1280", name "<level> 5", win 1 and whoMoveFirst 1.
                db.SaveGameToDatabase(new List<int> { level, 256 * level }, level % 2 == 1, level, level % 2);
                // The pause gives each save a distinct createDate, so sorting on it reproduces the
                // insertion order.
                Thread.Sleep(5);
            }
            Assert.Equal(5, db.GetCount<HistoryData>());

            // Pages are 1-based with two rows each: page 1 holds levels 1–2, page 3 holds only
            // level 5, and page 4 is empty.
            Func<int, string, int[]> levels = (page, order) =>
                db.GetData<HistoryData>(page, 2, "createDate", order).Select(h => h.level).ToArray();
            Assert.Equal(new[] { 1, 2 }, levels(1, "ASC"));
            Assert.Equal(new[] { 3, 4 }, levels(2, "ASC"));
            Assert.Equal(new[] { 5 }, levels(3, "ASC"));
            Assert.Empty(levels(4, "ASC"));
            Assert.Equal(new[] { 5, 4 }, levels(1, "DESC"));

            HistoryData latest = db.GetData<HistoryData>(1, 1, "createDate", "DESC")[0];
            Assert.Equal("5,1280", latest.data);
            Assert.Equal(levelText + " 5", latest.name);
            Assert.Equal(1, latest.win);
            Assert.Equal(1, latest.whoMoveFirst);
            // The stamp uses the same file-time units as ToFileTimeUtc; 600,000,000 ticks means it
            // is at most 60 s old.
            Assert.InRange(DateTime.Now.ToFileTimeUtc() - latest.createDate, 0, 600000000);

            db.DeleteAllHistory();
            Assert.Equal(0, db.GetCount<HistoryData>());
            Assert.Empty(levels(1, "ASC"));
        }
        finally
        {
            Application.persistentDataPath = savedPath;
            // The recursive delete also removes the database file created under the directory.
            Directory.Delete(dir, true);
        }
    }
}
