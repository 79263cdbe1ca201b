/*
 * Supplies the Gantt control's six custom mouse cursors, each read from a .cur resource embedded
 * in the assembly that defines GanttControl. Each cursor sits behind a Lazy, so its resource is
 * read only on the first property read, and that Cursor is then reused for the life of the
 * instance.
 */
namespace DevExpress.Garsator.Gantt.Native {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Windows.Controls;
    using System.Windows.Input;

    using DevExpress.Mvvm.Native;
    using DevExpress.Utils;
    using DevExpress.Garsator.Gantt;
    using DevExpress.Garsator.Gantt.Native;
    public sealed class GanttCursors : ImmutableObject {
        static Cursor LoadCursor(string name) {
            // The resource name is built from the argument, so "Move" reads
            // DevExpress.Garsator.Gantt.Cursors.Move.cur. The stream is disposed when the using
            // block ends, after the cursor has been built.
            using(var stream = typeof(GanttControl).Assembly.GetManifestResourceStream(string.Format("DevExpress.Garsator.Gantt.Cursors.{0}.cur", name)))
                return typeof(Cursor).GetConstructor(new[] { typeof(Stream), typeof(bool) }).Return(x => (Cursor)x.Invoke(new object[] { stream, true }), () => new Cursor(stream));
        }
        static Lazy<Cursor> CreateCursor(string name) {
            return new Lazy<Cursor>(() => LoadCursor(name)); 
        }
        readonly Lazy<Cursor> move = CreateCursor("Move");
        readonly Lazy<Cursor> resize = CreateCursor("Resize");
        readonly Lazy<Cursor> progress = CreateCursor("Progress");
        readonly Lazy<Cursor> newTask = CreateCursor("NewTask");
        readonly Lazy<Cursor> beginConnector = CreateCursor("BeginConnector");
        readonly Lazy<Cursor> remove = CreateCursor("Remove");
		internal GanttCursors() { }
        public Cursor Move { get { return move.Value; } }
        public Cursor Resize { get { return resize.Value; } }
        public Cursor Progress { get { return progress.Value; } }
        public Cursor NewTask { get { return newTask.Value; } }
        public Cursor BeginConnector { get { return beginConnector.Value; } }
        public Cursor Remove { get { return remove.Value; } }
    }
}
