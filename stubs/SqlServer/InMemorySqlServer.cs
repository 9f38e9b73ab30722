// Stand-in for a SQL Server instance, which cannot be had here: databases by name, a data folder
// (MasterDBPath) that holds attached files, and scripts executed batch by batch and kept.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace SqlServer
{
    public class InMemoryDatabase
    {
        public InMemoryDatabase(string name, IEnumerable<string> files)
        {
            this.Name = name;
            this.Files = new List<string>(files);
            this.Scripts = new List<string>();
        }

        public string Name { get; private set; }

        public IList<string> Files { get; private set; }

        /// <summary>The batches executed while this database was the current one.</summary>
        public IList<string> Scripts { get; private set; }
    }

    public class InMemorySqlServer
    {
        private static readonly Regex BatchSeparator = new Regex(@"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        /// <summary>
        /// The DATABASE keyword is optional here, so a batch such as CREATE [Shop] creates a
        /// database, which SQL Server rejects as invalid syntax.
        /// </summary>
        private static readonly Regex DatabaseStatement = new Regex(@"^\s*(CREATE|DROP|USE)\s+(DATABASE\s+)?\[?(?<name>[^\]\s;]+)\]?\s*;?\s*$", RegexOptions.IgnoreCase);

        public InMemorySqlServer(string name, string masterDBPath)
        {
            this.Name = name;
            this.MasterDBPath = masterDBPath;
            this.Databases = new Dictionary<string, InMemoryDatabase>(StringComparer.OrdinalIgnoreCase);
            // Only master exists at the start, whereas SQL Server also has model, msdb and tempdb.
            this.Databases.Add("master", new InMemoryDatabase("master", new string[0]));
            Directory.CreateDirectory(masterDBPath);
        }

        public string Name { get; private set; }

        public string MasterDBPath { get; private set; }

        public IDictionary<string, InMemoryDatabase> Databases { get; private set; }

        public void Create(string databaseName)
        {
            if (this.Databases.ContainsKey(databaseName))
            {
                throw new FailedOperationException("Create failed for Database '" + databaseName + "'.", new Exception("Database '" + databaseName + "' already exists. Choose a different database name."));
            }

            this.Databases.Add(databaseName, new InMemoryDatabase(databaseName, new string[0]));
        }

        public void Attach(string databaseName, IEnumerable<string> files)
        {
            foreach (string file in files)
            {
                // Files are only checked to exist, never read, so any file attaches, unlike SQL
                // Server, which refuses a file that is not a database file.
                if (!File.Exists(file))
                {
                    throw new FailedOperationException("Attach database failed for Server '" + this.Name + "'.", new Exception("Unable to open the physical file \"" + file + "\"."));
                }
            }

            if (this.Databases.ContainsKey(databaseName))
            {
                throw new FailedOperationException("Attach database failed for Server '" + this.Name + "'.", new Exception("Database '" + databaseName + "' already exists."));
            }

            this.Databases.Add(databaseName, new InMemoryDatabase(databaseName, files));
        }

        /// <summary>Detaching leaves the files in the data folder, as SQL Server does.</summary>
        public void Detach(string databaseName)
        {
            if (!this.Databases.Remove(databaseName))
            {
                throw new FailedOperationException("Detach database failed for Server '" + this.Name + "'.", new Exception("The database '" + databaseName + "' does not exist."));
            }
        }

        /// <summary>Dropping deletes the database's files, as SQL Server does.</summary>
        public void Drop(string databaseName)
        {
            InMemoryDatabase database;
            if (!this.Databases.TryGetValue(databaseName, out database))
            {
                throw new FailedOperationException("Drop failed for Database '" + databaseName + "'.", new Exception("Cannot drop the database '" + databaseName + "', because it does not exist."));
            }

            this.Databases.Remove(databaseName);
            foreach (string file in database.Files)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Runs the script batch by batch (batches end at GO lines). CREATE DATABASE, DROP DATABASE
        /// and USE act on the server; any other batch is kept by the current database.
        /// </summary>
        public void Execute(string script, string currentDatabase)
        {
            string current = string.IsNullOrEmpty(currentDatabase) ? "master" : currentDatabase;
            foreach (string batch in BatchSeparator.Split(script))
            {
                if (batch.Trim().Length == 0)
                {
                    continue;
                }

                Match match = DatabaseStatement.Match(batch);
                try
                {
                    if (!match.Success)
                    {
                        // Such batches are stored, not run: no table is made and no syntax is
                        // checked, unlike SQL Server.
                        this.Databases[current].Scripts.Add(batch.Trim());
                        continue;
                    }

                    string name = match.Groups["name"].Value;
                    switch (match.Groups[1].Value.ToUpperInvariant())
                    {
                        case "CREATE":
                            this.Create(name);
                            break;
                        case "DROP":
                            this.Drop(name);
                            break;
                        default:
                            if (!this.Databases.ContainsKey(name))
                            {
                                throw new Exception("Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
                            }

                            current = name;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    throw new ExecutionFailureException("An exception occurred while executing a Transact-SQL statement or batch.", ex.InnerException ?? ex);
                }
            }
        }
    }
}
