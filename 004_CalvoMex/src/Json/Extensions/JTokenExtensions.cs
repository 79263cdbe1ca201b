/*
 * Serializes a JSON token to text, indented four spaces per nesting level.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace CalvoMex.Json.Extensions
{
    public static class JTokenExtensions
    {
        public static string ToPrettyString(this JToken token)
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                using (JsonTextWriter jsonWriter = new JsonTextWriter(stringWriter)
                {
                    Formatting = Formatting.Indented,
                    Indentation = 4,
                    IndentChar = ' ',
                })
                {
                    token.WriteTo(jsonWriter);
                }

                // Read after the JSON writer's using block, once it has been flushed and closed; a
                // StringWriter still returns its text after closing.
                return stringWriter.ToString();
            }
        }
    }
}
