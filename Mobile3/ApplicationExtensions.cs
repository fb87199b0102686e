using System.Linq;
using Xamarin.Forms;

namespace Mobile3
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The page on top: the last modal page, else the top of the main page's navigation stack.
        /// </summary>
        public static Page GetTopPage(this Application application)
        {
            var mainPage = application.MainPage;
            if (mainPage == null)
            {
                return null;
            }
            return mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage.Navigation.NavigationStack.LastOrDefault() ?? mainPage;
        }
    }
}
