using System;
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
        StackLayout previewContainer;

        public SelectDocumentPreviewPage(AbsFileInfoWrapperFactory fileInfoWrapperFactory)
        {
            Title = "Upload";
            nameLabel = new Label();
            sizeLabel = new Label();
            previewContainer = new StackLayout();
            Content = new StackLayout { Children = { nameLabel, sizeLabel, previewContainer } };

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
            if (System.Linq.Enumerable.Contains(Navigation.NavigationStack, this) == false)
            {
                MessagingCenter.Unsubscribe<object, string>(this, "DocumentSelected");
            }
        }
    }
}
