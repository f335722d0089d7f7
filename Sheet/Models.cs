// The sheet's own classes that the first commit lacks, written from their callers in ../src.
namespace MyApp;

// A cell that takes its input from the page's keypad only.
public class NoKeyboardEntry : Entry
{
}

public partial class MainPage
{
    // One save file (JSON) of the grid.
    public class ExcelData
    {
        public int Rows { get; set; }
        public int Cols { get; set; }
        public List<string> Cells { get; set; } = new List<string>();
        public DateTime Date { get; set; }
        public string Commentaire { get; set; } = "";
    }
}

// A row of DeleteSavesPage's list.
public class SaveItem
{
    public string Name { get; set; }
    public string Path { get; set; }
    public bool IsSelected { get; set; }
    public string Date { get; set; }
}

// A row of SpecialActionsPage's comments.
public class CommentItem
{
    public string Label { get; set; }
    public string Value { get; set; }
}
