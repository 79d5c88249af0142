/*
 * Tests that worksheets written as Atom feed files reach Worksheet.Parse through API.Sync,
 * checking header matching, row skipping, category grouping, cell parsers with their defaults, and
 * failures that are logged rather than thrown. Sync writes one worksheet list feed plus one cells
 * feed per title under a fresh temporary directory, points the STANDIN_WEB variable at it, clears
 * Play.Log, sets spreadsheetId and syncs. Each test then inspects the parsed sheets, the fields of
 * the worksheet it passed in, or the logged messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.Model;
using UnityEngine;
using Xunit;
using ZenroVex.Gdd;

// The game-design sheet: API.Sync -> Worksheet.Parse -> Sheet, Row, Category -> GameURL.
public class SheetTests
{
    /// <summary>
    /// Keeps the dictionary handed to Parse so tests can read every parsed sheet by its title.
    /// </summary>
    class Capture : Worksheet
    {
        public Dictionary<string, Sheet> Sheets;
        protected override void Parse(Dictionary<string, Sheet> sheets) { Sheets = sheets; }
    }

    /// <summary>Publishes worksheets (title, rows of cells; "" leaves a cell out) on a stand-in web of their own.</summary>
    static T Sync<T>(T worksheet, params (string title, string[][] rows)[] sheets) where T : Worksheet
    {
        string root = Path.Combine(Path.GetTempPath(), "sheet-" + Guid.NewGuid().ToString("N"));
        string atom = "<feed xmlns=\"http://www.w3.org/2005/Atom\" xmlns:gs=\"http://schemas.google.com/spreadsheets/2006\">";
        var worksheets = new List<string>();
        foreach (var (title, rows) in sheets)
        {
            // Cell (r, c) of the array is placed at spreadsheet row r+3, column c+2, so rows[0][0]
            // becomes R3C2; an empty value yields no entry at all.
            string cells = string.Concat(rows.SelectMany((row, r) => row.Select((value, c) => value == "" ? "" :
                $"<entry><title>R{r + 3}C{c + 2}</title><gs:cell row=\"{r + 3}\" col=\"{c + 2}\" inputValue=\"{value}\">{value}</gs:cell></entry>")));
            Directory.CreateDirectory(Path.Combine(root, "cells", title));
            File.WriteAllText(Path.Combine(root, "cells", title, "full"), atom + cells + "</feed>");
            // The link path cells/{title}/full matches the file written just above for this title.
            worksheets.Add($"<entry><title>{title}</title><link rel=\"http://schemas.google.com/spreadsheets/2006#cellsfeed\" href=\"https://spreadsheets.google.com/cells/{title}/full\"/></entry>");
        }
        Directory.CreateDirectory(Path.Combine(root, "feeds", "worksheets", "id", "public"));
        File.WriteAllText(Path.Combine(root, "feeds", "worksheets", "id", "public", "full"), atom + string.Concat(worksheets) + "</feed>");
        Environment.SetEnvironmentVariable("STANDIN_WEB", root);
        // Clearing the log first means Play.Logged assertions only see messages from this sync.
        Play.Log.Clear();
        worksheet.spreadsheetId = "id";
        API.Sync(worksheet);
        return worksheet;
    }

    static string[] R(params string[] cells) { return cells; }

    [Fact]
    public void Header_names_are_normalised_and_empty_or_repeated_ones_skipped()
    {
        // The first array row is the header; "Empty" has no rows and must come back as an empty
        // sheet.
        var sheets = Sync(ScriptableObject.CreateInstance<Capture>(), ("Empty", new string[0][]), ("Levels", new[] { R("Game  Name", "Speed", "speed", "", "Score"), R("a", "1", "2", "x", "3") })).Sheets;
        Assert.Empty(sheets["Empty"]);
        Sheet sheet = sheets["Levels"];
        Row row = sheet.Single();
        Assert.Equal("a", row.ParseString("gamename"));
        Assert.Equal(1, row.ParseInt("SPEED"));
        // The repeated "speed" is the third header cell (c = 2), so it sits at row 3, column 4,
        // hence R3C4.
        Assert.True(Play.Logged("[Levels] Duplicate column name: R3C4"));
        Assert.Equal(3, row.ParseInt("Score"));
    }

    [Fact]
    public void Rows_without_values_are_skipped_and_categories_group_the_rows_below()
    {
        // The rows ("", "") are dropped, leaving four data rows; the orphan row counts but falls
        // under no category.
        Sheet sheet = Sync(ScriptableObject.CreateInstance<Capture>(), ("S", new[] { R("Name", "Value"), R("", "orphan"), R("A", "1"), R("", ""), R("", "2"), R("B", "3") })).Sheets["S"];
        Assert.Equal(4, sheet.Count());
        List<Category> categories = sheet.GetCategories("Name").ToList();
        Assert.Equal(2, categories.Count);
        Assert.Equal("A", categories[0].ParseString("Name"));
        // Category A holds its own row (1) and the following row with an empty Name (2); B starts
        // a new group.
        Assert.Equal(new[] { 1, 2 }, categories[0].Select(r => r.ParseInt("Value")));
        Assert.Equal(new[] { 3 }, categories[1].Select(r => r.ParseInt("Value")));
    }

    [Fact]
    public void Parsers_fall_back_on_missing_or_bad_cells()
    {
        Row row = Sync(ScriptableObject.CreateInstance<Capture>(), ("S", new[] { R("Int", "Float", "Bool", "List", "Gap"), R("x", "2.5", " YES ", "1, 2,3", ""), R("7", "", "no", "", "y") })).Sheets["S"].First();
        // A present but unparsable cell gives 0, not the supplied default; the default is used
        // only when the column is missing.
        Assert.Equal(0, row.ParseInt("Int", 9));
        Assert.Equal(9, row.ParseInt("Missing", 9));
        Assert.Equal(2.5f, row.ParseFloat("Float"));
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Under de-DE the decimal separator is a comma, so this checks that "2.5" is parsed
        // independently of the current culture; finally restores it for later tests.
        try { Assert.Equal(2.5f, row.ParseFloat("Float")); } finally { CultureInfo.CurrentCulture = CultureInfo.InvariantCulture; }
        Assert.Equal(1.5f, row.ParseFloat("Missing", 1.5f));
        Assert.True(row.ParseBool("Bool"));
        Assert.False(row.ParseBool("Gap"));
        Assert.Equal("", row.ParseString("Gap"));
        Assert.Equal(new[] { 1, 2, 3 }, row.ParseSequence("List", int.Parse));
        // With no separators the value stays whole, and its spaces are dropped: "1, 2,3" becomes
        // "1,2,3".
        Assert.Equal(new[] { "1,2,3" }, row.ParseSequence("List", s => s, new char[0]));
        Assert.Empty(row.ParseSequence("Gap", s => s));
        // Logged by the lookups of the "Missing" column above.
        Assert.True(Play.Logged("[S] No column missing"));
    }

    [Fact]
    public void Game_list_keeps_every_game_when_its_own_link_is_absent()
    {
        GameURL games = Sync(ScriptableObject.CreateInstance<GameURL>(), ("PlayStore", new[] { R("Game Name", "Game URL", "Poster URL"), R("One", "u1", "p1"), R("Two", "u2", "p2") }));
        Assert.Equal(new[] { "u1", "u2" }, games.gameURL);
        games.GetRandomGame();
        Assert.Contains(games.randomGameUrl, games.gameURL);
        Assert.Null(games.randomTexture);
    }

    [Fact]
    public void A_failed_or_empty_feed_is_logged_not_thrown()
    {
        // With no worksheets the list feed has no entries, which is reported as an unpublished
        // spreadsheet.
        GameURL games = Sync(ScriptableObject.CreateInstance<GameURL>());
        Assert.True(Play.Logged("Please check if spreadsheet is published to web"));
        games.spreadsheetId = "unknown";
        API.Sync(games);
        Assert.True(Play.Logged("Failed to sync with google data: System.IO.IOException: 404 Not Found"));
        // A sheet not named PlayStore ends in a logged KeyNotFoundException and leaves gameName
        // empty.
        GameURL other = Sync(ScriptableObject.CreateInstance<GameURL>(), ("Other", new[] { R("Game Name"), R("x") }));
        Assert.True(Play.Logged("Failed to sync with google data: System.Collections.Generic.KeyNotFoundException"));
        Assert.Empty(other.gameName);
    }
}
