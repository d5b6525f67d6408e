using System;
using System.Threading.Tasks;

namespace Zendanix.Belmerel.Shared.Storage
{
    internal static class StorageNames
    {
        /// <summary>
        /// Appends "_" before the extension until the name is free, as LocalFS does: "a.txt"
        /// becomes "a_.txt", then "a__.txt".
        /// </summary>
        internal static async Task<string> GenerateUniqueNameAsync(string name, Func<string, Task<bool>> exists)
        {
            string basename = System.IO.Path.GetFileNameWithoutExtension(name);
            string extension = System.IO.Path.GetExtension(name);
            while (await exists(basename + extension))
                basename += "_";
            return basename + extension;
        }
    }
}
