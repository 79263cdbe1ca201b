/*
 * Appends text padded on the right to a fixed width.
 */
using System.Text;

namespace CalvoMex.Extensions
{
    public static class StringBuilderExtensions
    {
        public static void AppendLeftJustify(this StringBuilder sb, string text, int width, char pad)
        {
            sb.Append(text);
            // If text is longer than width, the count is negative and StringBuilder.Append throws;
            // text is never truncated.
            sb.Append(pad, width - text.Length);
        }

        public static void AppendLeftJustify(this StringBuilder sb, string text, int width)
        {
            AppendLeftJustify(sb, text, width, ' ');
        }
    }
}
