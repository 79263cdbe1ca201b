/*
 * Moves a path that may be a directory or a file, choosing by whether a directory exists there,
 * and passes the continuation to the matching MoveToSafe.
 */
using CalvoMex.Extensions;
using System.IO;

namespace CalvoMex.IO
{
    public static class FileSystem
    {
        public static void MoveSafe(string source, string destination, System.Action action)
        {
            if (Directory.Exists(source))
            {
                new DirectoryInfo(source)
                    .MoveToSafe(destination, action);
            }
            else
            {
                // Any source that is not an existing directory goes here, including a path that
                // does not exist.
                new FileInfo(source)
                    .MoveToSafe(destination, action);
            }
        }
    }
}
