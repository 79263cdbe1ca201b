namespace CalvoMex.Tasks
{
    /// <summary>
    /// The result of a Task that has none, so a Task can stand as a Task of a result.
    /// </summary>
    public struct VoidTaskResult
    {
        public static readonly VoidTaskResult Default = default;
    }
}
