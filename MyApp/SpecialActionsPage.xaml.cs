/*
 * Modal settings page for a measurement grid that picks its size, edits a list of labelled
 * comments, and saves, loads, deletes or uploads local JSON saves. It does not change the grid
 * itself: results go back through events that the opening page subscribes to. Comments move
 * between a newline-separated "Label : Value" string and the bindable Comments list.
 * ParseCommentString fills the list when the page opens or a save is loaded, and
 * ReconstructCommentString turns it back into a string on Apply, Close and Save. Loading and
 * uploading both read every *.json file in the app data directory as ExcelData.
 */
using MySql.Data.MySqlClient;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;
using static MyApp.MainPage;

namespace MyApp
{
    public partial class SpecialActionsPage : ContentPage
    {

        /// <summary>
        /// Used as the default answer in the save-name prompt. It is replaced by the save's name
        /// after a load.
        /// </summary>
        private string _currentSaveName;
        public ObservableCollection<CommentItem> Comments { get; set; } = new ObservableCollection<CommentItem>();


        public SpecialActionsPage(int rows = 8, int cols = 13, string currentSaveName = "", string commentaire = "")
        {
            InitializeComponent();

            // Each picker holds "1" to "250", so item index i stands for the value i + 1; this is
            // why 1 is subtracted here and added back in OnApplyClicked.
            for (int c = 1; c <= 250; c++)
            {
                PickerRows.Items.Add(c.ToString());
                PickerCols.Items.Add(c.ToString());
            }
            PickerRows.SelectedIndex = rows - 1;
            PickerCols.SelectedIndex = cols - 1;
            _currentSaveName = currentSaveName;

            CommentsList.ItemsSource = Comments;

            ParseCommentString(commentaire);
        }

        /// <summary>
        /// The host subscribes to these events: confirmed grid size, save name with comment string,
        /// loaded data with its name and "yyyy-MM-dd" date, and the comment string sent when the
        /// page closes.
        /// </summary>
        public event Action<int, int>? OnValuesConfirmed;
        public event Action<string, string>? OnSaveRequested;
        public event Action<ExcelData, string, string>? OnLoadRequested;
        public event Action<string>? OnCommentClosed;
        private void ParseCommentString(string commentData)
        {
            Comments.Clear();
            // A null or empty string gives the fourteen preset labels, each with an empty value.
            if (string.IsNullOrEmpty(commentData))
            {
                // Si vide, on charge les défauts
                LoadDefaultComments();
                return;
            }

            // On découpe ligne par ligne
            var lines = commentData.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var line in lines)
            {
                // On cherche le séparateur ":"
                var parts = line.Split(new[] { ':' }, 2);
                if (parts.Length == 2)
                {
                    Comments.Add(new CommentItem { Label = parts[0].Trim() + " :", Value = parts[1].Trim() });
                }
            }
        }

        private void LoadDefaultComments()
        {
            Comments.Clear();
            Comments.Add(new CommentItem { Label = "Poste UT :", Value = "" });
            Comments.Add(new CommentItem { Label = "Traducteur 1 :", Value = "" });
            Comments.Add(new CommentItem { Label = "Traducteur 2 :", Value = "" });
            Comments.Add(new CommentItem { Label = "Cale 1 :", Value = "" });
            Comments.Add(new CommentItem { Label = "Cale 2 :", Value = "" });
            Comments.Add(new CommentItem { Label = "Cale 3 :", Value = "" });
            Comments.Add(new CommentItem { Label = "Couplant :", Value = "" });
            Comments.Add(new CommentItem { Label = "Thermomètre :", Value = "" });
            Comments.Add(new CommentItem { Label = "T°C Cale :", Value = "" });
            Comments.Add(new CommentItem { Label = "T°C Pièce :", Value = "" });
            Comments.Add(new CommentItem { Label = "Retard :", Value = "" });
            Comments.Add(new CommentItem { Label = "Alternance :", Value = "" });
            Comments.Add(new CommentItem { Label = "Gain V2 :", Value = "" });
            Comments.Add(new CommentItem { Label = "Célérité examen :", Value = "" });
        }

        // Reconstruit la chaîne "Label : Valeur" ligne par ligne
        private string ReconstructCommentString()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var item in Comments)
            {
                // Items with a blank value are left out, so preset labels and new "Nouveau :" rows
                // add nothing until filled in. For example, Label "Couplant :" with Value "gel"
                // gives "Couplant : gel", which ParseCommentString reads back to the same item.
                if (!string.IsNullOrWhiteSpace(item.Label) && !string.IsNullOrWhiteSpace(item.Value))
                {
                    // On s'assure qu'il y a le " :" à la fin du label
                    string lbl = item.Label.Trim();
                    if (!lbl.EndsWith(":")) lbl += " :";
                    sb.AppendLine($"{lbl} {item.Value.Trim()}");
                }
            }
            // Trim removes the newline that AppendLine leaves after the last line. A list with no
            // filled values gives an empty string.
            return sb.ToString().Trim();
        }


        private async void OnApplyClicked(object sender, EventArgs e)
        {
            if (PickerRows.SelectedIndex == -1 || PickerCols.SelectedIndex == -1)
            {
                await DisplayAlert("Erreur", "Veuillez sélectionner un nombre de lignes et de colonnes.", "OK");
                return;
            }
            int rows = PickerRows.SelectedIndex + 1;
            int cols = PickerCols.SelectedIndex + 1;

            // On "Non" nothing is raised and the page stays open, so the comment edits are kept as
            // well.
            bool confirm = await DisplayAlert("Confirmation", "Redimensionner la grille ou Effacer entraîne la perte de toutes les données non sauvegardées. Confirmez-vous ?", "Oui", "Non");
            if (!confirm)
                return;
            // Reconstruire la chaîne et l'envoyer
            OnCommentClosed?.Invoke(ReconstructCommentString());
            OnValuesConfirmed?.Invoke(rows, cols);
            await Navigation.PopModalAsync();
        }

        private async void OnCloseClicked(object sender, EventArgs e)
        {
            // On envoie la chaîne construite au moment de la fermeture
            OnCommentClosed?.Invoke(ReconstructCommentString());
            await Navigation.PopModalAsync();
        }


        private async void OnDeleteSaveClicked(object sender, EventArgs e)
        {
            var deletePage = new DeleteSavesPage();
            await Navigation.PushModalAsync(deletePage);
        }

        private async void OnSaveClicked(object sender, EventArgs e)
        {
            string saveName = await DisplayPromptAsync(
                "Sauvegarde",
                "Nom de la sauvegarde :",
                initialValue: _currentSaveName
            );

            // Cancelling the prompt yields null or empty text, so no event is raised.
            // _currentSaveName is not updated here.
            if (string.IsNullOrWhiteSpace(saveName)) return;

            // On envoie le nom ET les commentaires reconstruits
            OnSaveRequested?.Invoke(saveName, ReconstructCommentString());
        }


        private async void OnLoadClicked(object sender, EventArgs e)
        {
            var savesDir = FileSystem.AppDataDirectory;
            var jsonFiles = Directory.GetFiles(savesDir, "*.json");

            if (jsonFiles.Length == 0) { await DisplayAlert("Info", "Aucune sauvegarde trouvée.", "OK");return; }

            var saves = new List<(string name, string path, DateTime date, int rows, int cols)>();
            foreach (var file in jsonFiles)
            {
                // A file that cannot be read or parsed is skipped, so a single bad file does not
                // stop the listing.
                try
                {
                    var json = File.ReadAllText(file);
                    var fileData = JsonSerializer.Deserialize<ExcelData>(json);
                    // Date.Date drops the time of day, so saves are grouped by calendar day in the
                    // first choice.
                    if (fileData != null) saves.Add((Path.GetFileNameWithoutExtension(file), file, fileData.Date.Date,fileData.Rows,fileData.Cols));
                }
                catch { }
            }

            if (saves.Count == 0) { await DisplayAlert("Info", "Aucune sauvegarde valide trouvée.", "OK"); return; }

            // Par date
            var dates = saves.Select(s => s.date.ToString("yyyy-MM-dd")).Distinct().ToArray();
            
            string chosenDate = await DisplayActionSheet("Choisir une date", "Annuler", null, dates);
            // DisplayActionSheet returns the cancel button text, or null when dismissed, and both
            // end the load.
            if (string.IsNullOrWhiteSpace(chosenDate) || chosenDate == "Annuler")
                return;

            // Par nom
            var filtered = saves.Where(s => s.date.ToString("yyyy-MM-dd") == chosenDate).ToArray();
            // Each entry looks like "name C13 L8" (name, then columns and rows) so saves with the
            // same name on different days can still be told apart.
            var namesOnly = filtered.Select(s => $"{s.name} C{s.cols} L{s.rows}").ToArray();


            string chosenSave = await DisplayActionSheet("Sauvegardes du " + chosenDate, "Annuler", null, namesOnly);
            if (string.IsNullOrWhiteSpace(chosenSave) || chosenSave == "Annuler") return;
            string[] parts = chosenSave.Split(' ');
            // The last two space-separated tokens are the column and row tags, so removing them
            // recovers names that contain spaces. For example, "essai 2 C13 L8" gives "essai 2".
            string realName = string.Join(" ", parts.Take(parts.Length - 2));

            // Par fichier
            var json2 = File.ReadAllText(filtered.First(s => s.name == realName).path);
            var data = JsonSerializer.Deserialize<ExcelData>(json2);

            if (data != null)
            {
                // The page's comments and pickers are updated to match the loaded save before the
                // host is told through OnLoadRequested.
                ParseCommentString(data.Commentaire);
                PickerRows.SelectedIndex = data.Rows - 1;
                PickerCols.SelectedIndex = data.Cols - 1; // Met à jour les pickers selon la sauvegarde chargée
                _currentSaveName = realName;
                OnLoadRequested?.Invoke(data, realName, chosenDate);
                await DisplayAlert("Chargement", $"« {realName} » du {chosenDate} restauré.", "OK");
            }
        }


        private void OnAddCommentClicked(object sender, EventArgs e)
        {
            Comments.Add(new CommentItem { Label = "Nouveau :", Value = "" });
        }

        private async void OnSendAllClicked(object sender, EventArgs e)
        {
            string connStr = "server=" + (Environment.GetEnvironmentVariable("SHEET_DB_SERVER") ?? "127.0.0.1") + ";user=<DB_USER>;password=<DB_PASSWORD>;database=<DB_NAME>;";
            string username = Environment.UserName;
            // Every uploaded row is tagged with the OS user name and the device maker and model.
            string source = $"{username} - {DeviceInfo.Manufacturer} {DeviceInfo.Model}";

            string[] files = Directory.GetFiles(FileSystem.AppDataDirectory, "*.json");
            if (files.Length == 0) { await DisplayAlert("Info", "Aucune sauvegarde locale trouvée.", "OK"); return; }

            var conn = new MySqlConnection(connStr);
            try
            {
                await conn.OpenAsync();

                // Unlike OnLoadClicked, a file that fails to parse throws into the catch below.
                // This stops the loop, but statements already executed for earlier files are not
                // undone.
                foreach (string file in files)
                {
                    var data = JsonSerializer.Deserialize<ExcelData>(File.ReadAllText(file));

                    if (data != null)
                    {
                        // If the insert hits an existing unique key, only the row and column
                        // counts, comments and date are overwritten. Mesures and Sources keep
                        // their stored values.
                        string sql = @"
                    INSERT INTO sauvegardes 
                        (NomFichier, NbLigne, NbCol, Mesures, Commentaires, Sources, DateMesures) 
                    VALUES 
                        (@nom, @rows, @cols, @mesures, @commentaires, @source, @date)
                    ON DUPLICATE KEY UPDATE
                        NbLigne = VALUES(NbLigne),
                        NbCol = VALUES(NbCol),
                        Commentaires = VALUES(Commentaires),
                        DateMesures = VALUES(DateMesures)";

                        using (var cmd = new MySqlCommand(sql, conn))
                        {
                            cmd.Parameters.AddWithValue("@nom", Path.GetFileNameWithoutExtension(file));
                            cmd.Parameters.AddWithValue("@rows", data.Rows);
                            cmd.Parameters.AddWithValue("@cols", data.Cols);
                            // Cells are stored as a single JSON text column rather than one row
                            // per cell.
                            cmd.Parameters.AddWithValue("@mesures", JsonSerializer.Serialize(data.Cells));
                            cmd.Parameters.AddWithValue("@commentaires", data.Commentaire);
                            cmd.Parameters.AddWithValue("@source", source);
                            cmd.Parameters.AddWithValue("@date", data.Date);

                            await cmd.ExecuteNonQueryAsync();
                        }
                    }
                }
                await DisplayAlert("Succès", "Toutes les sauvegardes ont été envoyées à la base de données.", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Erreur", ex.Message, "OK");
            }
            finally
            {
                // The connection is released whether the upload finished or failed.
                conn?.Dispose();
            }
        }
    }
}
