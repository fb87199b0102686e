using System;
using System.Linq;
using Mobile3.Upload.Model;
using Xamarin.Forms;

namespace Mobile3.SelectDocumentPreview.View
{
    /// <summary>
    /// The upload page: the name and size of the file handed to the app and its preview.
    /// </summary>
    public class SelectDocumentPreviewPage : ContentPage
    {
        Label nameLabel;
        Label sizeLabel;
        Button selectDocumentButton;
        StackLayout previewContainer;

        public SelectDocumentPreviewPage(AbsFileInfoWrapperFactory fileInfoWrapperFactory)
        {
            Title = "Upload";
            nameLabel = new Label();
            sizeLabel = new Label();
            previewContainer = new StackLayout();
            // With no file, the platform's picker is asked for one.
            selectDocumentButton = new Button { Text = "Select Document" };
            selectDocumentButton.Clicked += (sender, e) => (App.Service as IDocumentSelector)?.SelectDocument();
            Content = new StackLayout { Children = { nameLabel, sizeLabel, selectDocumentButton, previewContainer } };

            ShowFile(fileInfoWrapperFactory);

            // A document picked for the app arrives here once Android hands it back.
            MessagingCenter.Subscribe<object, string>(this, "DocumentSelected", (sender, dataString) =>
            {
                ShowFile(dataString == null ? null : App.FileInfoWrapperFactory);
            });
        }

        void ShowFile(AbsFileInfoWrapperFactory fileInfoWrapperFactory)
        {
            previewContainer.Children.Clear();
            selectDocumentButton.IsVisible = fileInfoWrapperFactory == null;
            if (fileInfoWrapperFactory == null)
            {
                nameLabel.Text = "No file selected";
                sizeLabel.Text = "";
                return;
            }

            var wrapper = fileInfoWrapperFactory.createFileInfoWrapper();
            nameLabel.Text = wrapper.Name;
            sizeLabel.Text = new Converters.LongToBytesStringConverter().Convert(wrapper.Length, typeof(string), null, null).ToString();
            previewContainer.Children.Add(new SelectDocumentPreviewView { DocumentPath = fileInfoWrapperFactory.FilePath });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A copy of the previewed file that is still running stops.
            MessagingCenter.Send(this, "PreviewLeft");
            if (!Navigation.NavigationStack.Contains(this))
            {
                MessagingCenter.Unsubscribe<object, string>(this, "DocumentSelected");
            }
        }
    }
}
