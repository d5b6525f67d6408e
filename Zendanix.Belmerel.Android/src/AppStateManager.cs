/*
 * Persists two dictionaries as DataContract XML in the application's local folder: the singleton's
 * in-memory app state and a separate local settings dictionary. SaveState first writes the
 * assembly-qualified names of the known types, then the state serialized with those types.
 * RestoreState reads the names back and registers each resolvable type before deserializing the
 * state, because values stored as object can only be read when their concrete types are known.
 * Settings are loaded and saved on worker tasks, independently of the state files, and their read
 * or write errors are swallowed.
 */
using System;
using Zendanix.Belmerel.Shared;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Zendanix.Belmerel.Shared.Extensions;
using System.IO;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Zendanix.Belmerel.Android
{

    /// <summary>
    /// Wrapper serialized as the state file's root. Its values are typed as object, so each
    /// concrete value type must be among the serializer's known types for writing and reading to
    /// succeed.
    /// </summary>
    [DataContract]
    public class AppState
    {
        [DataMember]
        public Dictionary<string, object> ApplicationState;
    }

    public class AppStateManager
    {
        /// <summary>
        /// Single shared instance returned by Current; the constructor is protected, so other code
        /// reaches the state through this instance or through a subclass.
        /// </summary>
        static AppStateManager _current = new AppStateManager();
        const string _settingsFilename = "_localSettings.xml";
        const string _stateFilename = "_appState.xml";
        const string _stateFilename_knowntypes = "_appState_knowntypes.xml";

        protected AppStateManager()
        {
        }

        public static AppStateManager Current
        {
            [DebuggerStepThrough]
            get { return _current; }
        }

        /// <summary>
        /// Live state. RestoreState replaces this reference, so callers still holding the old
        /// dictionary do not see restored values.
        /// </summary>
        Dictionary<string, object> _appState = new Dictionary<string, object>();

        public Dictionary<string, object> AppState
        {
            get { return _appState; }
            protected set
            {
                _appState = value;
            }
        }

        /// <summary>
        /// Writes the type-name list before the state so a later RestoreState can register the
        /// types first. Any I/O or serialization exception propagates, and true is returned only
        /// after both files were written.
        /// </summary>
        public bool SaveState()
        {
            //If there's already a file left over, delete it
            var filePath = Path.Combine(XDroidApplicationBase.Current.LocalFolderPath, _stateFilename_knowntypes);
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            using (var fStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                var state_ser = new DataContractSerializer(typeof(List<string>));
                // Stores type names rather than Type objects, because a List<string> needs no
                // known types of its own to serialize.
                state_ser.WriteObject(fStream, BelmerelApplicationBase.Current.KnownTypes.Select(x => x.AssemblyQualifiedName).ToList());
                fStream.Flush();
                fStream.Close();
            }

            filePath = Path.Combine(XDroidApplicationBase.Current.LocalFolderPath, _stateFilename);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            using (var fStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                var state = new AppState()
                {
                    ApplicationState = this.AppState,
                };

                // Known types let the serializer write the object-typed dictionary values together
                // with their concrete type information.
                var state_ser = new DataContractSerializer(typeof(AppState), XDroidApplicationBase.Current.KnownTypes);
                state_ser.WriteObject(fStream, state);
                fStream.Flush();
                fStream.Close();
            }

            return true;
        }

        /// <summary>
        /// Order matters: the known types must be registered before the state serializer is built,
        /// because the serializer takes the known-type list when it is constructed. Returns true
        /// whenever no exception is thrown, even when neither file exists.
        /// </summary>
        public bool RestoreState()
        {
            var filePath = Path.Combine(XDroidApplicationBase.Current.LocalFolderPath, _stateFilename_knowntypes);
            if (File.Exists(filePath))
            {
                using (var fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    var state_ser = new DataContractSerializer(typeof(List<string>));
                    var typeNames = (List<string>)state_ser.ReadObject(fStream);
                    // Type.GetType returns null for names that cannot be resolved in the running
                    // app, and those entries are dropped instead of failing the restore.
                    var knownTypes = typeNames.Select(x => System.Type.GetType(x)).Where(x => x != null);
                    foreach (var item in knownTypes)
                    {
                        BelmerelApplicationBase.Current.AddToKnownTypes(item);
                    }
                }
            }

            filePath = Path.Combine(XDroidApplicationBase.Current.LocalFolderPath, _stateFilename);
            if (File.Exists(filePath))
            {
                using (var fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    var state_ser = new DataContractSerializer(typeof(AppState), XDroidApplicationBase.Current.KnownTypes);
                    var state = (AppState)state_ser.ReadObject(fStream);
                    this.AppState = state.ApplicationState;
                }
            }
            else
            {
                // Without a saved state file, the state is reset to an empty dictionary rather
                // than keeping its current contents.
                this.AppState = new Dictionary<string, object>();
            }

            return true;
        }

        /// <summary>
        /// The task's result is null when the settings file does not exist or cannot be read or
        /// deserialized. The as cast also yields null if the root is not a string-to-object
        /// dictionary.
        /// </summary>
        public Task<Dictionary<string, object>> LoadLocalSettings()
        {
            return Task.Factory.StartNew(() =>
                {
                    Dictionary<string, object> settings = null;
                    try
                    {
                        var filePath = Path.Combine(XDroidApplicationBase.Current.LocalFolderPath, _settingsFilename);

                        if (!File.Exists(filePath))
                        {
                            return settings;
                        }

                        using (var fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                        {
                            var storage_ser = new DataContractSerializer(typeof(Dictionary<string, object>), XDroidApplicationBase.Current.KnownTypes);
                            settings = storage_ser.ReadObject(fStream) as Dictionary<string, object>;
                            fStream.Flush();
                            fStream.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        // Only pauses an attached debugger; otherwise the exception is discarded
                        // and null is returned.
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                    }

                    return settings;
                });
        }

        /// <summary>
        /// Runs on a worker thread; write errors are swallowed and leave the previous settings file
        /// in place.
        /// </summary>
        public Task SaveLocalSettings(Dictionary<string, object> settings)
        {
            return Task.Factory.StartNew(() =>
                {
                    var filePath = Path.Combine(XDroidApplicationBase.Current.LocalFolderPath, _settingsFilename);
                    // The temporary file sits beside the target, so File.Replace and File.Move
                    // work within one folder. A .tmp file left over from a failed save is
                    // truncated by FileMode.Create on the next attempt.
                    var tempPath = filePath + ".tmp";
                    try
                    {
                        // The settings are written to a temporary file first, so a failure while
                        // writing leaves the old settings file untouched.
                        using (var fStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                        {
                            var storage_ser = new DataContractSerializer(typeof(Dictionary<string, object>), XDroidApplicationBase.Current.KnownTypes);
                            storage_ser.WriteObject(fStream, settings);
                            fStream.Flush();
                            fStream.Close();
                        }

                        if (File.Exists(filePath))
                        {
                            // File.Replace swaps the new content in for the existing file; with a
                            // null backup path, no copy of the old settings is kept.
                            File.Replace(tempPath, filePath, null);
                        }
                        else
                        {
                            // File.Replace needs the destination to exist, so a first save moves
                            // the temporary file into place instead.
                            File.Move(tempPath, filePath);
                        }
                    }
                    catch
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                    }
                });
        }
    }
}
