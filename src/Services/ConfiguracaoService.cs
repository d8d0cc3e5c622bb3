/*
 * Keeps settings in one JSON file. GetValue prefers an unsaved change made through this instance
 * and otherwise re-reads the file on every call. SetValue only records the change in memory.
 * Dispose merges the recorded changes into the file's current contents under a process-wide lock,
 * so nothing is persisted until the instance is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static System.Environment;

namespace Cydebex.Interop.Services
{
    /// <summary>
    /// Settings kept as JSON in ApplicationData/Cydebex.Interop/Configuracao.json. Values set here
    /// are written on Dispose into the file as it is then, so instances that set other keys keep
    /// theirs.
    /// </summary>
    public class ConfiguracaoService : IDisposable
    {
        /// <summary>
        /// The lock is static so that all instances in the process take turns on the one file.
        /// </summary>
        private static readonly object FileLock = new object();

        private readonly Dictionary<string, JToken> _changes = new Dictionary<string, JToken>();

        public static string FilePath => Path.Combine(GetFolderPath(SpecialFolder.ApplicationData), "Cydebex.Interop", "Configuracao.json");

        public T GetValue<T>(string key, T defaultValue)
        {
            if (_changes.TryGetValue(key, out var changed)) return changed.ToObject<T>();
            var token = Read()[key];
            return token == null ? defaultValue : token.ToObject<T>();
        }

        public void SetValue<T>(string key, T value)
        {
            // A null value is stored as JSON null. GetValue then returns null through ToObject
            // rather than the default value.
            _changes[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        public void Dispose()
        {
            // With no changes nothing is written, and a missing file stays missing.
            if (_changes.Count == 0) return;
            lock (FileLock)
            {
                // Re-reading inside the lock keeps keys saved by other instances in the meantime;
                // if another saved "b" and this one changed "a", both remain. Read takes FileLock
                // again, and since Monitor is reentrant this does not deadlock.
                var settings = Read();
                foreach (var change in _changes) settings[change.Key] = change.Value;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, settings.ToString(Formatting.Indented));
            }
        }

        private static JObject Read()
        {
            lock (FileLock)
            {
                // A missing file reads as an empty object, so every GetValue returns its default
                // value.
                return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
            }
        }
    }
}
