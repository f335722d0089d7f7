/*
 * Shows a spreadsheet-like grid of cells that is filled with a custom on-screen keypad, and saves
 * or loads grids as JSON files in the app data folder. The constructor builds only the keypad. The
 * cell grid is built by BuildExcelGrid, which runs when SpecialActionsPage reports new dimensions
 * or a loaded save. Focusing a cell makes it activeEntry. Keypad buttons then edit that cell, and
 * "Valider" or "XX" move focus on in the grid's child order. allEntries, currentRows/currentCols,
 * lastComment and currentSaveName are shared by the grid, keypad, save and special-actions code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace MyApp;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// Cell that keypad input goes to. It is set by each cell's Focused handler and always points
    /// at an Entry whose Parent is a Frame.
    /// </summary>
    private Entry activeEntry;
    public Label KeypadTitle;
    /// <summary>
    /// Set to cellGrid in the constructor. MoveToNextCell and SaveCurrentGridAsync read the grid
    /// through this field.
    /// </summary>
    private Grid excelGrid;

    /// <summary>
    /// Name of the save currently shown in the keypad title. It is passed to SpecialActionsPage and
    /// cleared when a new empty grid is confirmed.
    /// </summary>
    public string currentSaveName = "";
    /// <summary>
    /// Cell entries in row-major order, the same order as ExcelData.Cells, so save and load can
    /// match cells by index.
    /// </summary>
    private List<Entry> allEntries = new List<Entry>();
    /// <summary>
    /// Dimensions passed to SpecialActionsPage. These defaults apply until BuildExcelGrid first
    /// runs.
    /// </summary>
    private int currentRows = 8;
    private int currentCols = 13;
    /// <summary>
    /// Comment kept between openings of SpecialActionsPage and written into each save.
    /// </summary>
    private string lastComment = "";

    public MainPage()
    {
        InitializeComponent();
        excelGrid = cellGrid;
        // Must run before any handler reads KeypadTitle, because BuildKeypad is what creates that
        // label.
        BuildKeypad();
        SizeChanged += MainPage_SizeChanged;
    }

    // ------------------------------------------------
    // ORIENTATION
    // ------------------------------------------------
    private void MainPage_SizeChanged(object sender, EventArgs e)
    {
        // Uses the main display's size rather than the page's, divided by density to get
        // device-independent units. Only the ratio matters for choosing the layout.
        double height = DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density;
        double width  = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

        if (height > width)
        {
            // Portrait
            mainGrid.RowDefinitions[0].Height = new GridLength(0.6, GridUnitType.Star);
            // In portrait, the first row of mainGrid gets 60% of the height and the keypad row
            // 40%.
            mainGrid.RowDefinitions[1].Height = new GridLength(0.4, GridUnitType.Star);
            return;
        }

        // Paysage
        mainGrid.RowDefinitions[0].Height = new GridLength(0.5, GridUnitType.Star);
        // In landscape, the two rows split the height evenly.
        mainGrid.RowDefinitions[1].Height = new GridLength(0.5, GridUnitType.Star);
    }

    // ------------------------------------------------
    // TABLEAU
    // ------------------------------------------------
    private void BuildExcelGrid(int rows, int cols)
    {
        // Stores the new size so the next SpecialActionsPage opens with the dimensions shown.
        currentRows = rows;
        currentCols = cols;

        headerColGrid.Children.Clear();
        headerColGrid.ColumnDefinitions.Clear();
        headerRowGrid.Children.Clear();
        headerRowGrid.RowDefinitions.Clear();
        cellGrid.Children.Clear();
        cellGrid.RowDefinitions.Clear();
        cellGrid.ColumnDefinitions.Clear();
        // Clearing allEntries here keeps its indexes aligned with the freshly added cells below.
        allEntries.Clear();

        for (int r = 0; r < rows; r++)
            cellGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });

        for (int c = 0; c < cols; c++)
            cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });

        // The header grids are given the cell grid's definition collections, so header widths and
        // heights follow the cells' 60×40 sizes.
        headerColGrid.ColumnDefinitions = cellGrid.ColumnDefinitions;
        headerRowGrid.RowDefinitions = cellGrid.RowDefinitions;

        // En-têtes des colonnes : numéros
        for (int c = 0; c < cols; c++)
        {
            var header = new Frame
            {
                CornerRadius = 8,
                BorderColor = Colors.Black,
                BackgroundColor = Colors.LightGray,
                Padding = new Thickness(0),
                HasShadow = false,
                Content = new Label
                {
                    Text = (c + 1).ToString(),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            };
            // Column headers are numbered from 1. For example, column index 0 shows "1".
            headerColGrid.Add(header, c, 0);
        }

        // En-têtes des lignes : lettres
        for (int r = 0; r < rows; r++)
        {
            var header = new Frame
            {
                CornerRadius = 8,
                BorderColor = Colors.Black,
                BackgroundColor = Colors.LightGray,
                Padding = new Thickness(0),
                HasShadow = false,
                Content = new Label
                {
                    Text = GetColumnLetter(r),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                }
            };
            // Row headers use letters from GetColumnLetter, so row 0 is "A" and row 26 is "AA".
            headerRowGrid.Add(header, 0, r);
        }

        // Cellules
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < cols; c++)
            {
                // NoKeyboardEntry is used so that input comes from the custom keypad.
                var entry = new NoKeyboardEntry
                {
                    BackgroundColor = Colors.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                var frame = new Frame
                {
                    Content = entry,
                    BorderColor = Colors.Black,
                    CornerRadius = 0,
                    Padding = new Thickness(0),
                    HasShadow = false
                };

                // The handler resets the previous cell's frame and background, then highlights the
                // new one. The casts assume every cell Entry sits directly inside a Frame, as
                // built here.
                entry.Focused += (s, e) =>
                {
                    if (activeEntry != null)
                    {
                        ((Frame)activeEntry.Parent).BorderColor = Colors.Black;
                        activeEntry.BackgroundColor = Colors.White;
                    }

                    activeEntry = (Entry)s;
                    ((Frame)activeEntry.Parent).BorderColor = Colors.Blue;
                    activeEntry.BackgroundColor = Colors.Yellow;
                };

                allEntries.Add(entry);
                // Cells are added row by row, so the child index of cell (r, c) is r × cols + c.
                // MoveToNextCell relies on that order.
                cellGrid.Add(frame, c, r);
            }
        }

        // Setting activeEntry before Focus means the first cell gets input even if focusing fails.
        // Focus also triggers the highlight handler.
        activeEntry = allEntries.FirstOrDefault();
        activeEntry?.Focus();
    }

    // ------------------------------------------------
    // CLAVIER
    // ------------------------------------------------
    private void BuildKeypad()
    {
        keypadGrid.Children.Clear();
        keypadGrid.RowDefinitions.Clear();
        keypadGrid.ColumnDefinitions.Clear();

        // Six rows of three keys each. A button's Text doubles as the command that
        // OnKeypadButtonClicked checks.
        string[,] layout =
        {
            { "7", "8", "9" },
            { "4", "5", "6" },
            { "1", "2", "3" },
            { "0", ",", "XX" },
            { "SpecialActions", "Valider", "Suppr" },
            { "TITLE", "TITLE", "TITLE" }
        };

        int rowCount = layout.GetLength(0);
        int colCount = layout.GetLength(1);

        for (int r = 0; r < rowCount; r++)
            keypadGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

        for (int c = 0; c < colCount; c++)
            keypadGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        for (int r = 0; r < rowCount; r++)
        {
            for (int c = 0; c < colCount; c++)
            {
                string key = layout[r, c];
                if (string.IsNullOrEmpty(key))
                    continue;

                View view = null;

                if (key == "TITLE")
                {
                    // Only the first "TITLE" cell creates the label, which spans all three
                    // columns. The other two are skipped so the row is not covered twice.
                    if (c == 0)
                    {
                        KeypadTitle = new Label
                        {
                            Text = "RC MEP 1.0",
                            FontSize = 16,
                            FontAttributes = FontAttributes.Bold,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Center
                        };
                        Grid.SetRow(KeypadTitle, r);
                        Grid.SetColumn(KeypadTitle, 0);
                        Grid.SetColumnSpan(KeypadTitle, 3);
                        keypadGrid.Children.Add(KeypadTitle);
                    }
                    continue;
                }

                if (key == "SpecialActions")
                {
                    var specialButton = new Button
                    {
                        Text = "Actions Spéciales",
                        BackgroundColor = Colors.Aquamarine,
                        TextColor = Colors.Black
                    };
                    // This button is not wired to OnKeypadButtonClicked, so it never edits a cell.
                    specialButton.Clicked += (s, e) => OpenSpecialActionsPage();
                    view = specialButton;
                }
                else
                {
                    var button = new Button
                    {
                        Text = key,
                        FontSize = 18,
                        BackgroundColor = Colors.LightGray,
                        TextColor = Colors.Black
                    };

                    if (key == "Valider")
                    {
                        button.BackgroundColor = Colors.LightGreen;
                        button.TextColor = Colors.White;
                    }
                    else if (key == "Suppr")
                    {
                        button.BackgroundColor = Colors.IndianRed;
                        button.TextColor = Colors.White;
                    }
                    else if (key == "XX")
                    {
                        button.BackgroundColor = Colors.Gray;
                        button.TextColor = Colors.Black;
                    }

                    // Digits, ",", "XX", "Valider" and "Suppr" all share one handler that switches
                    // on the button text.
                    button.Clicked += OnKeypadButtonClicked;
                    view = button;
                }

                if (view != null)
                    keypadGrid.Add(view, c, r);
            }
        }
    }

    private void OnKeypadButtonClicked(object sender, EventArgs e)
    {
        // The command comes from the button's visible text, so renaming a key's Text changes what
        // it does.
        string key = ((Button)sender).Text;
        Entry entry = activeEntry;
        if (entry == null)
            return;

        if (key == "Valider")
        {
            // "Valider" only moves focus. The cell keeps its text unchanged.
            MoveToNextCell();
            return;
        }

        if (key == "XX")
        {
            // "XX" replaces the whole cell content rather than appending, then advances.
            entry.Text = "XX";
            MoveToNextCell();
            return;
        }

        if (key == "Suppr")
        {
            // "Suppr" clears the entire cell, not just the last character.
            entry.Text = string.Empty;
            return;
        }

        // Digits and "," are appended. For example, a cell holding "1" becomes "12" after pressing
        // "2".
        entry.Text += key;
    }

    private void MoveToNextCell()
    {
        if (activeEntry == null)
            return;

        // Finds the active cell's frame among the grid children, which are in row-major order.
        int index = excelGrid.Children.IndexOf((IView)activeEntry.Parent);
        Frame next = null;

        // The next cell in child order is the one to the right, wrapping to the next row. With 13
        // columns, cell (0, 12) at index 12 moves to index 13, which is (1, 0).
        for (int i = index + 1; i < excelGrid.Children.Count; i++)
        {
            if (excelGrid.Children[i] is Frame frame && frame.Content is Entry)
            {
                next = frame;
                break;
            }
        }

        // Retour à la première cellule
        if (next == null)
            next = excelGrid.Children.OfType<Frame>().FirstOrDefault(f => f.Content is Entry);

        (next.Content as Entry)?.Focus();
    }

    /// <summary>
    /// Builds a spreadsheet-style label where 0 → "A" and 25 → "Z". For 26, 26 % 26 gives 'A', then
    /// index becomes 26 / 26 − 1 = 0, giving 'A' again, so the result is "AA". For 27, the result
    /// is "AB".
    /// </summary>
    private string GetColumnLetter(int index)
    {
        string letters = "";
        for (; index >= 0; index = index / 26 - 1)
        {
            char letter = (char)('A' + index % 26);
            letters = letter + letters;
        }
        return letters;
    }

    // ------------------------------------------------
    // ACTIONS SPÉCIALES
    // ------------------------------------------------
    private async void OpenSpecialActionsPage()
    {
        // A new page is created on each opening and receives the current size, save name and
        // comment.
        var page = new SpecialActionsPage(currentRows, currentCols, currentSaveName, lastComment);

        page.OnValuesConfirmed += (rows, cols) =>
        {
            // Confirming dimensions discards all cell contents and starts an empty grid that is
            // not linked to any save.
            BuildExcelGrid(rows, cols);
            KeypadTitle.Text = "RC MEP 1.0";
            currentSaveName = "";
        };

        page.OnSaveRequested += async (name, commentaire) =>
        {
            // The comment is stored before saving because SaveCurrentGridAsync reads lastComment
            // when it builds the JSON.
            lastComment = commentaire;
            await SaveCurrentGridAsync(name);
        };

        page.OnLoadRequested += (data, name, date) =>
        {
            BuildExcelGrid(data.Rows, data.Cols);
            // Cells are copied by row-major index up to the shorter of the two lists, so a Cells
            // list of the wrong length neither throws nor overflows.
            for (int i = 0; i < data.Cells.Count && i < allEntries.Count; i++)
                allEntries[i].Text = data.Cells[i];

            lastComment = data.Commentaire;
            KeypadTitle.Text = $"Sauvegarde : '{name}' ({date})";
            currentSaveName = name;
        };

        page.OnCommentClosed += (commentaire) =>
        {
            lastComment = commentaire;
        };

        // The page is modal. Its events call back into this page while it is shown.
        await Navigation.PushModalAsync(page);
    }

    // ------------------------------------------------
    // SAUVEGARDE
    // ------------------------------------------------
    public async Task SaveCurrentGridAsync(string name)
    {
        // A blank or whitespace-only name cancels the save without any message.
        if (string.IsNullOrWhiteSpace(name))
            return;

        // The size is read from the grid's definitions, and the cells come from allEntries in
        // row-major order. Null text is stored as "".
        var data = new ExcelData
        {
            Rows = excelGrid.RowDefinitions.Count,
            Cols = excelGrid.ColumnDefinitions.Count,
            Cells = allEntries.Select(entry => entry.Text ?? "").ToList(),
            Date = DateTime.Now,
            Commentaire = lastComment
        };

        string json = JsonSerializer.Serialize(data);
        // Each run of invalid file-name characters splits the name, and the pieces are joined with
        // "_". For example, "a/b" becomes "a_b".
        string fileName = string.Join("_", name.Split(Path.GetInvalidFileNameChars()));
        string path = Path.Combine(FileSystem.AppDataDirectory, fileName + ".json");

        try
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);

            // An existing file with the same name is overwritten only if the user answers "Oui".
            if (File.Exists(path))
            {
                bool replace = await DisplayAlert("Attention", "Une sauvegarde portant ce nom existe déjà. Voulez-vous la remplacer ?", "Oui", "Non");
                if (!replace)
                    return;
            }

            File.WriteAllText(path, json);
            // The title and currentSaveName are updated only after a successful write.
            KeypadTitle.Text = "Sauvegarde : '" + name + "'";
            currentSaveName = name;
            await DisplayAlert("Sauvegarde", "Tableau sauvegardé sous « " + name + " »", "OK");
        }
        catch (Exception ex)
        {
            // Errors from creating the folder or writing the file are shown to the user instead of
            // being rethrown.
            await DisplayAlert("Erreur", "Impossible de sauvegarder : " + ex.Message, "OK");
        }
    }

    // ------------------------------------------------
    // DÉFILEMENT SYNCHRONISÉ
    // ------------------------------------------------
    private void CellScroll_Scrolled(object sender, ScrolledEventArgs e)
    {
        // The column headers follow only horizontal scrolling and the row headers only vertical
        // scrolling. The calls are not awaited, so the handler returns at once.
        headerColScroll.ScrollToAsync(e.ScrollX, 0, false);
        headerRowScroll.ScrollToAsync(0, e.ScrollY, false);
    }
}
