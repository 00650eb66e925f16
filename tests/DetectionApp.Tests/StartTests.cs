/*
 * Tests start-up, the event log, the log-in form and the settings menu against the real database
 * file and saved settings. Query opens its own connection to the same path and always binds
 * $message, which statements without that parameter ignore. The start test deletes the database to
 * check that start-up recreates the Log table. It then turns UsePassword on to check that the
 * first form depends on that setting.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Data.Sqlite;
using Xunit;

namespace DetectionApp.Tests
{
    public class StartTests : ProgramTest
    {
        private static object Query(string sql, string message = "")
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + SqlAccess.DataBasePath))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                command.Parameters.AddWithValue("$message", message);
                // ExecuteScalar returns the first column of the first row. COUNT(*) comes back as
                // a long, hence 1L below.
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void StartChecksTheDatabaseThenOpensLogInOnlyWhenUsePasswordIsOn()
        {
            // Pooled connections can keep the file open, so the pools are cleared before the file
            // is deleted.
            SqliteConnection.ClearAllPools();
            System.IO.File.Delete(SqlAccess.DataBasePath);

            Ui.RunProgram(form => Assert.IsType<MainPage>(form));
            Assert.Equal("CREATE TABLE Log (Time TEXT NOT NULL, Message TEXT NOT NULL)",
                         Query("SELECT sql FROM sqlite_master WHERE name = 'Log'"));

            Properties.Settings.Default.UsePassword = true;
            Ui.RunProgram(form => Assert.IsType<LogIn>(form));
        }

        [Fact]
        public void LogShowsTheEventAndStoresIt()
        {
            string message = "Test event " + System.Guid.NewGuid();
            Ui.Run(() => page.Log(message));

            Assert.Contains("  " + message, Ui.Run(() => page.log_text.Text));
            // Time <> '' confirms the row got a timestamp. The unique message makes a count of
            // exactly one meaningful.
            Assert.Equal(1L, Query("SELECT COUNT(*) FROM Log WHERE Message = $message AND Time <> ''", message));
        }

        [Fact]
        public void LogInRefusesEmptyAndWrongPasswordsAndStoresTheFirst()
        {
            LogIn logIn = Ui.Run(() => new LogIn());
            // Each try shows the form, clears the previous message, sets the password and clicks,
            // then returns the message the click left.
            string Try(string password) => Ui.Run(() =>
            {
                logIn.Show();
                logIn.message_text.Text = "";
                logIn.password_text.Text = password;
                logIn.logInButton.PerformClick();
                return logIn.message_text.Text;
            });
            // Looks for a MainPage other than the one the fixture opened, so only a page opened by
            // the log-in counts.
            MainPage OpenMainPage() => Ui.Run(() => Application.OpenForms.OfType<MainPage>().FirstOrDefault(form => form != page));

            Assert.Equal("Please enter a password.", Try(""));
            Assert.Null(OpenMainPage());
            // With no password stored yet, the first one entered is saved and accepted.
            Assert.Equal("", Try("secret"));
            Assert.Equal("secret", Properties.Settings.Default.Password);
            MainPage opened = OpenMainPage();
            Ui.Run(() => opened.Close());
            // Closing the page that the log-in opened also disposes the log-in form.
            Assert.True(Ui.Run(() => logIn.IsDisposed));

            logIn = Ui.Run(() => new LogIn());
            Assert.Equal("Wrong password.", Try("other"));
            Assert.Null(OpenMainPage());
            Assert.Equal("", Try("secret"));
            Ui.Run(() => OpenMainPage().Close());
        }

        [Fact]
        public void SettingsMenuSavesTheSettings()
        {
            Click(page.cameraMenuItem);
            Click(page.showWaveFormMenuItem);
            // Reload rereads the saved values, so the checks see what Save wrote. UsePassword
            // stays false because it was not clicked.
            Properties.Settings.Default.Reload();

            Assert.True(Properties.Settings.Default.usingCamera);
            Assert.True(page.bluetoothManager.usingCamera);
            Assert.True(Properties.Settings.Default.showWaveForm);
            Assert.False(Properties.Settings.Default.UsePassword);
        }
    }
}
