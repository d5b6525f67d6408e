// Not an Android type: how the stand-in finds the app's resources. Ids and names come from the app's Resource class
// (its nested Id, Layout, String... classes), values from the app's Resources/values/*.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    internal sealed class ResourceIndex
    {
        readonly Dictionary<(string Kind, string Name), int> _ids = new Dictionary<(string, string), int>();
        readonly Dictionary<(string Kind, int Id), string> _names = new Dictionary<(string, int), string>();
        readonly Dictionary<(string Kind, string Name), string> _values = new Dictionary<(string, string), string>();

        public ResourceIndex(Type resourceType, string resourceFolder)
        {
            resourceType = resourceType ?? FindResourceType();
            if (resourceType != null)
            {
                foreach (var nested in resourceType.GetNestedTypes())
                {
                    var kind = nested.Name.ToLowerInvariant();
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        var id = (int)field.GetValue(null);
                        _ids[(kind, field.Name)] = id;
                        _names[(kind, id)] = field.Name;
                    }
                }
            }
            var values = resourceFolder == null ? null : Path.Combine(resourceFolder, "values");
            if (values != null && Directory.Exists(values))
            {
                foreach (var file in Directory.GetFiles(values, "*.xml"))
                {
                    foreach (var element in XDocument.Load(file).Root.Elements())
                    {
                        var name = (string)element.Attribute("name");
                        if (name != null)
                            _values[(element.Name.LocalName, name)] = Unescape(element.Value);
                    }
                }
            }
        }

        /// <summary>A class named Resource, not android.R, with nested Id or Layout classes, in the loaded assemblies.</summary>
        static Type FindResourceType()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(ResourceIndex).Assembly))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                var found = types.FirstOrDefault(t => t.Name == "Resource" && !t.IsNested
                    && t.GetNestedTypes().Any(n => n.Name == "Id" || n.Name == "Layout"));
                if (found != null)
                    return found;
            }
            return null;
        }

        static string Unescape(string text)
        {
            return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\\\", "\\");
        }

        public string GetName(string kind, int id)
        {
            return _names.TryGetValue((kind, id), out var name) ? name : null;
        }

        public int GetId(string kind, string name)
        {
            return _ids.TryGetValue((kind, name), out var id) ? id : Android.Views.View.NoId;
        }

        /// <summary>The value of a values/*.xml entry for the id of that kind ("string", "color", "dimension"
        /// (a dimen element)...).</summary>
        public string GetValue(string kind, int id)
        {
            var name = GetName(kind, id);
            var element = kind == "dimension" ? "dimen" : kind;
            return name != null && _values.TryGetValue((element, name), out var value) ? value : null;
        }

        /// <summary>"@+id/NAME" or "@id/NAME": Resource.Id.NAME; NoId for anything else.</summary>
        public int GetIdByReference(string reference)
        {
            var slash = reference.IndexOf('/');
            // A framework reference such as "@android:id/NAME", which Android resolves to a system
            // id, gives NoId here, as only the app's Resource class is indexed.
            if (slash < 0 || !(reference.StartsWith("@+id/") || reference.StartsWith("@id/")))
                return Android.Views.View.NoId;
            return GetId("id", reference.Substring(slash + 1));
        }

        /// <summary>"@string/NAME" gives that string; any other text stands for itself.</summary>
        public string ResolveText(string text)
        {
            if (text.StartsWith("@string/"))
                return _values.TryGetValue(("string", text.Substring(8)), out var value) ? value : text;
            return text;
        }
    }
}
