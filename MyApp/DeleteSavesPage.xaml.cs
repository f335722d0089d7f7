/*
 * Lists the .json files in the app data directory as selectable entries, deletes the checked ones
 * once the user confirms, then closes this modal page. The list is built once in the constructor
 * and kept in _saves, which the delete handler filters by IsSelected.
 */
using Microsoft.Maui.Storage;

namespace MyApp
{
    public partial class DeleteSavesPage : ContentPage
    {
        private List<SaveItem> _saves = new();

        public DeleteSavesPage()
        {
            InitializeComponent();
            LoadSaves();
        }

        private void LoadSaves()
        {
            var files = Directory.GetFiles(FileSystem.AppDataDirectory, "*.json");
            // Date uses the last write time with 24-hour hours, so 3:05 PM shows as 15:05.
            _saves = files.Select(f => new SaveItem
            {
                Name = Path.GetFileNameWithoutExtension(f),
                Path = f,
                IsSelected = false,
                Date = File.GetLastWriteTime(f).ToString("yyyy-MM-dd HH:mm")
            }).ToList();

            // If no element named SavesList exists, the list is built but never shown.
            var collectionView = this.FindByName<CollectionView>("SavesList");
            if (collectionView != null)
                collectionView.ItemsSource = _saves;
        }

        private async void OnDeleteClicked(object sender, EventArgs e)
        {
            var selected = _saves.Where(s => s.IsSelected).ToList();
            if (selected.Count == 0)
            {
                await DisplayAlert("Info", "Aucune sauvegarde sélectionnée.", "OK");
                return;
            }

            var confirm = await DisplayAlert("Confirmation", $"Supprimer {selected.Count} sauvegarde(s) ?", "Oui", "Non");
            if (!confirm) return;

            foreach (var s in selected)
            {
                // A file already gone since loading is skipped, yet still counted in the message
                // below.
                if (File.Exists(s.Path))
                    File.Delete(s.Path);
            }

            await DisplayAlert("Supprimé", $"{selected.Count} sauvegarde(s) supprimée(s).", "OK");
            await Navigation.PopModalAsync();
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }
    }
}
