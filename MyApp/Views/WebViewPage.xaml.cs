/*
 * Shows a document in a web view, driving the bound view model's loading indicator. URLs
 * containing ".pdf" on Android are downloaded, saved through the platform file provider and opened
 * in a bundled viewer page; every other URL loads directly. The saved file's path is kept so the
 * page can delete it on disappearing. Caught errors go to App Center Crashes.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MyApp.Services;
using MyApp.ViewModels;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MyApp.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebViewPage : ContentPage {
		ILocalFileProvider dependency = DependencyService.Get<ILocalFileProvider>();
		BaseViewModel vm;
		/// <summary>
		/// Stays empty unless a PDF was saved; OnDisappearing deletes the file it names.
		/// </summary>
		string localPath = string.Empty;

		public WebViewPage(BaseViewModel assignVM, string documentURL, string title) {
			try {
				InitializeComponent();
				BindingContext = assignVM;
				vm = assignVM;
				titleLabel.Text = title;
				vm.ShowLoadingIndicator = true;
				vm.LoadingIndicatorMessage = "Opening document...";

				// Case-insensitive and matches anywhere, so "a.PDF?x=1" counts.
				if (documentURL.ToLower().Contains(".pdf")) {
					switch(Device.RuntimePlatform) {
						case Device.Android:
							if (dependency == null) {
								DisplayAlert("Error", "Device cannot load file", "OK");
								return;
							}

							var fileName = Guid.NewGuid().ToString();
							// Not awaited, so the constructor returns mid-download; LoadPdfAsync
							// hides the indicator itself.
							LoadPdfAsync(documentURL, fileName);
							return;
					}

					webViewControl.Source = documentURL;
				} else {
					webViewControl.Source = documentURL;
				}
				vm.ShowLoadingIndicator = false;
			} catch (Exception e) {
				Crashes.TrackError(e);
				vm.ShowLoadingIndicator = false;
			}
		}

		async void LoadPdfAsync(string documentURL, string fileName) {
			try {
				HttpClientHandler handler = new HttpClientHandler();
				using (HttpClient httpClient = new HttpClient(handler)) {
					Stream pdfStream = await httpClient.GetStreamAsync(documentURL);
					localPath = await Task.Run(() => dependency.SaveFileToDisk(pdfStream, fileName + ".pdf"));
				}

				// An empty or whitespace path means the provider could not save the file.
				if (string.IsNullOrWhiteSpace(localPath)) {
					await DisplayAlert("Error", "Device cannot load file", "OK");
					return;
				}

				// The path is URL-encoded so it passes intact as the viewer's file query
				// parameter.
				webViewControl.Source = "file:///android_asset/Viewer/web/viewer.html?file=file:///" + WebUtility.UrlEncode(localPath);
				vm.ShowLoadingIndicator = false;
			} catch (Exception e) {
				Crashes.TrackError(e);
				vm.ShowLoadingIndicator = false;
			}
		}

		void webviewNavigated(object sender, WebNavigatedEventArgs e) {
			try {
				vm.ShowLoadingIndicator = false;
			} catch (Exception ex) {
				Crashes.TrackError(ex);
			}
		}

		protected override void OnDisappearing() {
			base.OnDisappearing();

			try {
				// File.Exists is false for the empty default path, so nothing is deleted when no
				// PDF was saved.
				if (File.Exists(localPath)) {
					File.Delete(localPath);
				}
			} catch (Exception e) {
				Crashes.TrackError(e);
			}
		}
	}
}
