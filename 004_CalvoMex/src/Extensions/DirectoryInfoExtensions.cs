/*
 * Directory operations in continuation style: each Safe method makes a change, then hands the
 * continuation together with an undo step (delete what was created, move back what was moved) to
 * Flow.Transact. Creation climbs to the nearest existing ancestor and builds downward, so each new
 * level wraps the next. Deletion renames the directory to a ".deleted" sibling, runs the
 * continuation, then removes the renamed tree. UsingCurrent switches the process working directory
 * for one call and restores it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalvoMex.Extensions
{
    public static class DirectoryInfoExtensions
    {
        public static IEnumerable<DirectoryInfo> EnumerateParents(this DirectoryInfo directory)
        {
            // Walks upward from the immediate parent to the root by reassigning the parameter, so
            // the starting directory itself is never yielded.
            while (directory.Parent is DirectoryInfo parent)
                yield return directory = parent;
        }

        public static void CreateSafe(this DirectoryInfo directory, Action continuation)
        {
            if (directory.Exists)
            {
                continuation();
            }
            else
            {
                // For a/b/c where only a exists, the recursion reaches a first, creates b, then c,
                // and the continuation runs inside c's step.
                directory.Parent.CreateSafe(() =>
                {
                    directory.Create();

                    Flow.Transact(continuation,
                        () => directory.Delete(true));
                });
            }
        }

        public static void CopyTo(this DirectoryInfo directory, string path)
        {
            CopyToSafe(directory, path, Func.Nothing);
        }

        public static void CopyToSafe(this DirectoryInfo directory, string path, Action continuation)
        {
            // Each child entry becomes a step built by Func.Continuation from its CopyIntoSafe
            // method and path; Aggregate folds these steps over the given continuation with
            // Func.Apply, and the combined action is invoked once.
            directory.EnumerateFileSystemInfos()
                .Select(info => Func.Continuation<string>(info.CopyIntoSafe, path))
                .Aggregate(continuation, Func.Apply)();
        }

        public static void MoveToSafe(this DirectoryInfo directory, string path, Action continuation)
        {
            if (Directory.Exists(path))
                throw new IOException($"Directory at \"{path}\" already exists.");

            // The path is captured first because MoveTo repoints this DirectoryInfo to the new
            // location, and the undo step needs the old one.
            var original = directory.FullName;

            directory.MoveTo(path);

            Flow.Transact(continuation,
                () => directory.MoveTo(original));
        }

        public static void DeleteSafe(this DirectoryInfo directory, Action continuation)
        {
            // A fresh instance is used so Exists reflects the disk now rather than state cached in
            // the caller's object.
            var temp = new DirectoryInfo(directory.FullName);

            if (!temp.Exists)
            {
                continuation();
                return;
            }

            // The directory is first renamed to a sibling, e.g. /data/x becomes /data/x.deleted.
            var tpath = directory.FullName + ".deleted";
            var deleted = new DirectoryInfo(tpath);

            // A leftover .deleted sibling is cleared through this same routine before this
            // directory is tried again.
            if (deleted.Exists)
            {
                deleted.DeleteSafe(() =>
                {
                    directory.DeleteSafe(continuation);
                });
            }
            else
            {
                // After this call temp points at the renamed tree; the continuation runs while the
                // original path is free, and the tree is removed only afterwards.
                temp.MoveToSafe(deleted.FullName, continuation);

                try
                {
                    // A failure to remove the renamed tree is written to the console and not
                    // rethrown.
                    temp.Delete(true);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                // Clears the caller's cached state so its Exists reports the directory as gone
                // from the original path.
                directory.Refresh();
            }
        }

        public static TResult UsingCurrent<TResult>(this DirectoryInfo directory, Func<TResult> continuation)
        {
            var cwd = Directory.GetCurrentDirectory();

            try
            {
                directory.Create();
                Directory.SetCurrentDirectory(directory.FullName);

                return continuation();
            }
            finally
            {
                // Restored even if the continuation throws; the working directory is process-wide,
                // not per thread.
                Directory.SetCurrentDirectory(cwd);
            }
        }

        public static void UsingCurrent(this DirectoryInfo directory, Action continuation)
        {
            // Func.Return turns the action into a result-returning function for the generic
            // overload.
            UsingCurrent(directory, Func.Return(continuation));
        }
    }
}
