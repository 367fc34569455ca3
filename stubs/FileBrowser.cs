// Stand-in for the file dialog Crosstales.FB: it asks on the console and reads the chosen path from
// standard input. A cancelled answer (empty or end of input) or a path that no filter allows is "".
using System;
using System.IO;
using System.Linq;

namespace Crosstales.FB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;
        public ExtensionFilter(string filterName, params string[] filterExtensions) { Name = filterName; Extensions = filterExtensions; }
    }

    public static class FileBrowser
    {
        public static string OpenSingleFile(string title, string directory, params ExtensionFilter[] extensions)
        {
            Console.WriteLine(title + " (" + string.Join("; ", extensions.Select(e => e.Name + ": " + string.Join(", ", e.Extensions))) + "):");
            string path = Console.In.ReadLine()?.Trim() ?? "";
            string ext = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
            if (path == "" || (extensions.Length > 0 && !extensions.Any(e => e.Extensions.Contains(ext) || e.Extensions.Contains("*"))))
                return "";
            return path;
        }
    }
}
