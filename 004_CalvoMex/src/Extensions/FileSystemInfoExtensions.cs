/*
 * Copies or moves a file or directory into a target folder under its own name. The work goes to
 * that type's CopyToSafe or MoveToSafe with the same continuation.
 */
using System;
using System.IO;
using CalvoMex.Extensions;

namespace CalvoMex.Extensions
{
    public static class FileSystemInfoExtensions
    {
        public static void CopyIntoSafe(this FileSystemInfo info, string path, Action continuation)
        {
            // The item keeps its name: putting "a.txt" into "/dst" targets "/dst/a.txt".
            path = Path.Combine(path, info.Name);

            // Any subtype other than DirectoryInfo or FileInfo matches no case, so nothing happens
            // and the continuation never runs.
            switch (info)
            {
                case DirectoryInfo dir: dir.CopyToSafe(path, continuation); break;
                case FileInfo file: file.CopyToSafe(path, continuation); break;
            }
        }

        public static void MoveIntoSafe(this FileSystemInfo info, string path, Action continuation)
        {
            path = Path.Combine(path, info.Name);

            switch (info)
            {
                case DirectoryInfo dir: dir.MoveToSafe(path, continuation); break;
                case FileInfo file: file.MoveToSafe(path, continuation); break;
            }
        }

        public static void MoveIntoSafe(this FileSystemInfo info, DirectoryInfo target, Action continuation) =>
            info.MoveIntoSafe(target.FullName, continuation);
    }
}
