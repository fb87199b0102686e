using System;
using System.Linq;
using Mobile3;
using Xamarin.Forms;
using Xunit;

namespace Mobile3.Tests
{
    /// <summary>
    /// A test that runs the app on a new phone against a fresh server stand-in.
    /// </summary>
    [Collection("Servers")]
    public abstract class AppTest : PhoneTest
    {
        protected const string Officer = "officer@example.com";
        protected const string OfficerPassword = "Patrol#2024";
        protected readonly ServersFixture Servers;

        protected AppTest(ServersFixture servers)
        {
            Servers = servers;
            // xUnit builds a new instance for each test, so every test starts the servers again
            // before it touches the phone.
            servers.Start();
        }

        protected void StartApp()
        {
            Phone.Start();
            Assert.True(Phone.WaitFor(() => Phone.Page is LoginPage), Phone.Show());
        }

        protected void LogIn(string email = Officer, string password = OfficerPassword, bool rememberMe = false)
        {
            StartApp();
            Phone.Type("emailEntry", email);
            Phone.Type("passwordEntry", password);
            // A single toggle turns remember-me on, starting from the switch's off state.
            if (rememberMe) Phone.Toggle("rememberMeSwitch");
            Phone.Tap("loginButton");
            Assert.True(Phone.WaitFor(() => Phone.Page is RecordPage), Phone.Show());
        }

        protected void OpenFromMenu(string button)
        {
            Phone.Tap("Menu");
            Assert.True(Phone.WaitFor(() => Phone.Page is MenuPage));
            Phone.Tap(button);
        }

        /// <summary>
        /// The cast throws if the element found is of another type.
        /// </summary>
        protected T Element<T>(string name) where T : Element => Phone.OnMain(() => (T)Phone.Find(name));

        /// <summary>A named element of the page, shown or not.</summary>
        protected T Field<T>(string name) where T : Element => Phone.OnMain(() =>
            (T)Phone.Page.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(Phone.Page));

        /// <summary>
        /// Labels, buttons and entries give their Text; any other element gives its ToString.
        /// </summary>
        protected string Text(string name) => Phone.OnMain(() => Phone.Find(name) switch
        {
            Label label => label.Text,
            Button button => button.Text,
            Entry entry => entry.Text,
            var other => other.ToString()
        });

        protected void Answer(params string[] answers)
        {
            // Answers are used in the order they are queued, one for each picker or prompt the app
            // opens.
            foreach (var answer in answers) Phone.Answers.Enqueue(answer);
        }

        /// <summary>Waits for a device UI event of that kind whose detail contains the text.</summary>
        protected bool Shows(string kind, string text, int timeoutMs = 15000) =>
            Phone.WaitFor(() => { lock (Phone.Events) return Phone.Events.Any(e => e.StartsWith(kind + ": ") && e.Contains(text)); }, timeoutMs);
    }
}
