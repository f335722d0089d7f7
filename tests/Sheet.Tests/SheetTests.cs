/*
 * Drives the spreadsheet app through the MauiHost screen with text commands, then checks the
 * screen text it answers with, the save files and the database backup. Start points SHEET_DATA_DIR
 * at this instance's temporary folder and keeps the first screen text in last. Do sends each
 * command in turn and keeps only the last answer. WriteSave puts a ready save file in the folder,
 * so a test can start with saves already on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using MauiHost;
using MySql.Data.MySqlClient;
using MyApp;
using Xunit;

namespace Sheet.Tests;

// Each test drives the app through the host's screen from its start, on a save folder of its own.
public class SheetTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder, and a second
    /// Start in the same test sees the first one's saves.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("sheet").FullName;
    string last;

    Screen Start()
    {
        Environment.SetEnvironmentVariable("SHEET_DATA_DIR", dir);
        var screen = new Screen();
        last = screen.Start();
        return screen;
    }

    string Do(Screen screen, params string[] lines)
    {
        foreach (var line in lines)
            last = screen.Do(line);
        return last;
    }

    /// <summary>
    /// Cells hold the numbers 1 to rows * cols as text, so a 1 by 2 save holds "1" and "2".
    /// </summary>
    void WriteSave(string name, int rows, int cols, string comment) =>
        File.WriteAllText(Path.Combine(dir, name + ".json"), JsonSerializer.Serialize(new MainPage.ExcelData
        { Rows = rows, Cols = cols, Cells = Enumerable.Range(1, rows * cols).Select(i => i.ToString()).ToList(), Date = DateTime.Now, Commentaire = comment }));

    [Fact]
    public void ApplyChecksTheChoiceThenKeypadTypesMovesAndClears()
    {
        var s = Start();
        // Picker index -1 means nothing is chosen, so Appliquer answers with an error alert.
        Assert.Contains("alert \"Erreur\" \"Veuillez sélectionner un nombre de lignes et de colonnes.\"", Do(s, "tap Actions Spéciales", "pick PickerRows -1", "tap Appliquer"));
        Do(s, "answer OK", "pick PickerRows 1", "pick PickerCols 2", "tap Appliquer");
        var grid = Do(s, "answer Oui");
        Assert.Contains("headerColGrid[0,2] Label \"3\"", grid);
        Assert.Contains("headerRowGrid[1,0] Label \"B\"", grid);
        // Tapping 7, comma and 5 builds 7,5 in the first cell. Valider then moves focus to the
        // next cell, and Suppr clears the 9 typed there.
        var typed = Do(s, "tap 7", "tap ,", "tap 5", "tap Valider", "tap 9", "tap Suppr");
        Assert.Contains("cellGrid[0,0] NoKeyboardEntry \"7,5\"\n", typed);
        Assert.Contains("cellGrid[0,1] NoKeyboardEntry \"\" focused", typed);
        // A key whose text a cell shows too still types into the focused cell.
        Assert.Contains("cellGrid[0,2] NoKeyboardEntry \"7\" focused", Do(s, "tap 7", "tap Valider", "tap 7"));
    }

    [Fact]
    public void SaveAsksBeforeOverwritingAndLoadsByDateAndNameWithComments()
    {
        var s = Start();
        Do(s, "tap Actions Spéciales", "pick PickerRows 1", "pick PickerCols 1", "tap Appliquer", "answer Oui", "tap 4", "tap Actions Spéciales");
        Do(s, "enter CommentsList[3] 12,5", "tap Sauver", "answer essai 1", "answer OK");
        string file = Path.Combine(dir, "essai 1.json"), saved = File.ReadAllText(file);
        // The grid holds four cells and only the first was typed, so the other three are saved
        // empty.
        Assert.Contains("\"Cells\":[\"4\",\"\",\"\",\"\"]", saved);
        Assert.Contains("\"Commentaire\":\"Cale 1 : 12,5\"", saved);
        // Saving again under the same name asks before overwriting, and answering Non leaves the
        // file as it was.
        Assert.Contains("alert \"Attention\"", Do(s, "tap Sauver", "answer essai 1"));
        Do(s, "answer Non");
        Assert.Equal(saved, File.ReadAllText(file));

        var again = Start();
        string day = DateTime.Now.ToString("yyyy-MM-dd");
        Assert.Contains($"sheet \"Choisir une date\" [{day}] [Annuler]", Do(again, "tap Actions Spéciales", "tap Charger"));
        // Saves are listed under their date by name, with their column and row counts.
        Assert.Contains("[essai 1 C2 L2]", Do(again, "answer " + day));
        Assert.Contains("CommentsList[0] Entry \"12,5\"", Do(again, "answer essai 1 C2 L2", "answer OK"));
        var main = Do(again, "tap Retour");
        Assert.Contains($"Label \"Sauvegarde : 'essai 1' ({day})\"", main);
        Assert.Contains("cellGrid[0,0] NoKeyboardEntry \"4\" focused", main);
    }

    [Fact]
    public void DeletesTheChosenSaves()
    {
        WriteSave("a", 1, 1, "");
        WriteSave("b", 1, 1, "");
        var s = Start();
        Assert.Contains("Aucune sauvegarde sélectionnée.", Do(s, "tap Actions Spéciales", "tap Gestion Sauvegardes", "tap Supprimer"));
        // The test does not assume the list order; it takes the index of save a from the screen
        // text.
        var index = Regex.Match(Do(s, "answer OK"), @"SavesList\[(\d)\] Label ""a""").Groups[1].Value;
        Assert.Contains("Supprimer 1 sauvegarde(s) ?", Do(s, $"check SavesList[{index}] on", "tap Supprimer"));
        Assert.StartsWith("page SpecialActionsPage", Do(s, "answer Oui", "answer OK"));
        Assert.Equal(new[] { "b.json" }, Directory.GetFiles(dir).Select(Path.GetFileName));
    }

    [Fact]
    public void BacksUpEverySaveToTheDatabase()
    {
        // A random suffix keeps rows left from other runs out of the LIKE match below.
        string name = "t" + Guid.NewGuid().ToString("N")[..8];
        WriteSave(name + "a", 1, 2, "Poste UT : 3");
        WriteSave(name + "b", 2, 1, "");
        var s = Start();
        Do(s, "tap Actions Spéciales", "tap Backup");
        // The success alert may come later, so the test waits in steps of 0.25, at most 40 times,
        // before the assert.
        for (int i = 0; i < 40 && !last.Contains("alert \"Succès\""); i++)
            Do(s, "wait 0.25");
        Assert.Contains("alert \"Succès\"", last);

        // The server comes from SHEET_DB_SERVER and falls back to the local machine.
        using var conn = new MySqlConnection($"server={Environment.GetEnvironmentVariable("SHEET_DB_SERVER") ?? "127.0.0.1"};user=<DB_USER>;password=<DB_PASSWORD>;database=<DB_NAME>;");
        conn.Open();
        using var cmd = new MySqlCommand("SELECT NomFichier, NbLigne, NbCol, Mesures, Commentaires, Sources FROM sauvegardes WHERE NomFichier LIKE @n ORDER BY NomFichier", conn);
        cmd.Parameters.AddWithValue("@n", name + "%");
        using var rows = cmd.ExecuteReader();
        Assert.True(rows.Read());
        // Rows are ordered by name, so the 1 by 2 save comes first, with its cells stored as a
        // JSON array.
        Assert.Equal((name + "a", 1, 2, "[\"1\",\"2\"]", "Poste UT : 3"), (rows.GetString(0), rows.GetInt32(1), rows.GetInt32(2), rows.GetString(3), rows.GetString(4)));
        Assert.StartsWith(Environment.UserName + " - ", rows.GetString(5));
        Assert.True(rows.Read());
        Assert.Equal((name + "b", 2, 1), (rows.GetString(0), rows.GetInt32(1), rows.GetInt32(2)));
        Assert.False(rows.Read());
    }
}
