/*
 * Copies, moves and deletes files as reversible steps: each one runs a continuation while its
 * change is in place, and Transact undoes the change if the continuation throws, so steps can
 * nest. If the target folder is missing, the step reruns itself as CreateSafe's continuation on
 * that folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalvoMex.Extensions;
using static CalvoMex.Extensions.Flow;

namespace CalvoMex.Extensions
{
    public static class FileInfoExtensions
    {
        public static IEnumerable<DirectoryInfo> EnumerateParents(this FileInfo @file) =>
            @file.Directory.EnumerateParents().Prepend(@file.Directory);

        public static void CopyToSafe(this FileInfo @file, string path, Action continuation)
        {
            FileInfo target = new FileInfo(path);
            if (target.Directory.Exists)
            {
                // CopyTo does not overwrite, so an existing target file throws before the
                // continuation runs.
                target = @file.CopyTo(path);
                Transact(continuation, () => target.Delete());
            }
            else target.Directory.CreateSafe(() => @file.CopyToSafe(path, continuation));
        }

        public static void MoveToSafe(this FileInfo @file, string path, Action continuation)
        {
            DirectoryInfo parent = Directory.GetParent(path);
            // A null parent means the path is a root, so no folder needs creating.
            if (parent == null || parent.Exists)
            {
                string original = @file.FullName;
                @file.MoveTo(path);
                Transact(continuation, () => @file.MoveTo(original));
            }
            else parent.CreateSafe(() => @file.MoveToSafe(path, continuation));
        }

        public static void DeleteSafe(this FileInfo @file, Action continuation)
        {
            // The file is first renamed with a ".deleted" suffix and is deleted only after the
            // continuation succeeds. If the continuation fails, the file is renamed back and the
            // exception skips the delete.
            @file.MoveToSafe(@file.FullName + ".deleted", continuation);
            // A failed final delete is only printed, and the renamed file stays behind.
            try { @file.Delete(); } catch (Exception exc) { Console.WriteLine(exc); }
        }
    }
}
