/*
 * Keeps the event log in a SQLite file in the exe folder. CheckDataBaseExist runs at start-up and
 * creates the Log table only when the file is missing; opening the connection creates the file
 * itself. AddLog then appends one timestamped row per call. Each call opens and disposes its own
 * connection, so the path is the only shared state.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;

namespace DetectionApp
{
    /// <summary>
    /// Keeps the event log in DetectionApp.db (SQLite) beside the exe.
    /// </summary>
    static class SqlAccess
    {
        public static readonly string DataBasePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DetectionApp.db");

        /// <summary>
        /// Creates the database with its Log table when the file is missing.
        /// </summary>
        public static void CheckDataBaseExist()
        {
            // Only the file's presence is checked; an existing file is used as it is.
            if (File.Exists(DataBasePath))
            {
                return;
            }
            Console.WriteLine("Creating database: " + DataBasePath);
            using (SqliteConnection connection = Open())
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE Log (Time TEXT NOT NULL, Message TEXT NOT NULL)";
                command.ExecuteNonQuery();
            }
        }

        public static void AddLog(string message)
        {
            using (SqliteConnection connection = Open())
            {
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "INSERT INTO Log (Time, Message) VALUES ($time, $message)";
                // Stored as local time text with second resolution, matching the stamp in the
                // on-screen log.
                command.Parameters.AddWithValue("$time", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                // The message is bound as a parameter, so any quotes in it are stored exactly as
                // written.
                command.Parameters.AddWithValue("$message", message);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns an opened connection; the caller owns it and disposes it with using.
        /// </summary>
        private static SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + DataBasePath);
            connection.Open();
            return connection;
        }
    }
}
