/*
 * Checks the pages that show data from the test servers: job status, completed jobs with email and
 * view actions, the word list, account info, support and the FAQ. Each test logs in, opens a page
 * from the menu and waits for server content to appear in the text of Phone.Show(), because that
 * content arrives after the page opens. Replies to confirmations and prompts are set up with
 * Answer before the tap that asks.
 */
using System.Linq;
using Mobile3;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    public class ServerPagesTests : AppTest
    {
        public ServerPagesTests(ServersFixture servers) : base(servers) { }

        /// <summary>
        /// Opens Job Status and taps the row with the given text to reach that job list.
        /// </summary>
        void OpenJobStatus(string row)
        {
            OpenFromMenu("Job Status");
            Assert.True(Phone.WaitFor(() => Phone.Page is JobStatusPage));
            Phone.Tap(row);
        }

        [Fact]
        public void InFlightJobsSayWhenThereAreNone()
        {
            LogIn();
            OpenJobStatus("In Flight");

            Assert.True(Phone.WaitFor(() => Phone.Page is InFlightJobsPage));
            Assert.True(Phone.WaitFor(() => Element<Label>("noInflightJobsLabel").IsVisible));
        }

        [Fact]
        public void CompletedJobsAreListedNewestFirstAndCanBeEmailedAndViewed()
        {
            LogIn();
            OpenJobStatus("Complete");
            Assert.True(Phone.WaitFor(() => Phone.Page is CompletedJobsPage));
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains("Witness Statement")));
            var show = Phone.Show();
            // The order is checked by position in the screen text: Witness Statement must come
            // before Traffic Stop.
            Assert.True(show.IndexOf("Witness Statement") < show.IndexOf("Traffic Stop"));

            Answer("Yes");
            // The first control in a row emails the job, and the second opens the job in the
            // browser at its member URL on the API server.
            Phone.TapInRow("Traffic Stop", 0);
            Assert.True(Shows("alert", "Success: Email sent"));

            Phone.TapInRow("Witness Statement", 1);
            Assert.True(Shows("browser", $"{Servers.ApiUrl}/member/jobs/1002"));
        }

        [Fact]
        public void AnEmailTheServerRefusesShowsWhy()
        {
            LogIn();
            OpenJobStatus("Complete");
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains("Traffic Stop")));
            // The server restarts and no longer knows the app's token.
            Servers.Start();

            Answer("Yes");
            Phone.TapInRow("Traffic Stop", 0);

            // The server's refusal status is carried into the alert text.
            Assert.True(Shows("alert", "Error: Unable to email job because: Status code: Unauthorized"));
        }

        [Fact]
        public void WordsAreListedAddedAndDeleted()
        {
            LogIn();
            OpenFromMenu("Word List");
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains("Riverside")));

            // An empty reply to the add prompt is refused with an alert.
            Answer("");
            Phone.Tap("addWordButton");
            Assert.True(Shows("alert", "Error: Invalid word"));

            Answer("Okafor");
            Phone.Tap("addWordButton");
            Assert.True(Phone.WaitFor(() => Phone.Show().Contains("Okafor")));

            // Answering No to the delete confirmation keeps the word.
            Answer("No");
            Phone.TapInRow("Reyes", 0);
            Phone.Settle(300);
            Assert.Contains("Reyes", Phone.Show());

            Answer("Yes");
            Phone.TapInRow("Reyes", 0);
            Assert.True(Phone.WaitFor(() => !Phone.Show().Contains("Reyes")));
            // Deleting one word leaves the other words listed.
            Assert.Contains("Riverside", Phone.Show());
        }

        [Fact]
        public void AccountInfoSupportAndFaqShowTheirContent()
        {
            LogIn();
            OpenFromMenu("Account Info");
            Assert.True(Phone.WaitFor(() => Text("nameLabel") == "Dana Reyes"));
            Assert.Equal("(555) 010-2233", Text("phoneNumberLabel"));
            Assert.Equal("LawEnforcement", Text("industryLabel"));
            Assert.Equal(Officer, Text("emailLabel"));

            Phone.Back();
            Phone.Tap("Support");
            Assert.True(Phone.WaitFor(() => Phone.Page is SupportPage));
            // Tapping the email text and the phone text logs email and dialer events, and the
            // dialer receives digits only.
            Phone.Tap("support@company.example");
            Phone.Tap("(800) 555-0100");
            Assert.True(Shows("email", "to: support@company.example"));
            Assert.True(Shows("dialer", "8005550100"));

            Phone.Back();
            Phone.Tap("FAQ's");
            Assert.True(Phone.WaitFor(() => Phone.Page is FaqPage));
            // The FAQ page shows question text once its content has loaded.
            Assert.Contains("?", Phone.Show());
        }
    }
}
