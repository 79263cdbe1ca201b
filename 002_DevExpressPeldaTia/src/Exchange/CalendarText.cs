/*
 * Reads iCalendar and vCalendar text into a tree of components and properties, and supplies the
 * value helpers both format classes share. Parse unfolds continuation lines and splits each line
 * through ParseLine. It then nests the properties under BEGIN/END blocks beneath a ROOT component,
 * and importers look them up by name through the case-insensitive indexer and All. On output,
 * WriteLine folds long lines, and the escape, date and duration helpers produce text that the
 * matching parse helpers read back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
namespace DevExpress.PeldaTia.Exchange {
	/// <summary>One content line of an iCalendar/vCalendar file: NAME;PARAM=VALUE:value.</summary>
	public class CalendarProperty {
		public CalendarProperty(string name, string value) {
			Name = name;
			Value = value;
			// Parameter names match case-insensitively, so GetParameter("VALUE") also finds a
			// parameter written as value=DATE.
			Parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}
		public string Name { get; private set; }
		public string Value { get; private set; }
		public Dictionary<string, string> Parameters { get; private set; }
		public string GetParameter(string name) {
			string value;
			return Parameters.TryGetValue(name, out value) ? value : null;
		}
	}
	/// <summary>A BEGIN:X ... END:X block with its properties and nested blocks.</summary>
	public class CalendarComponent {
		public CalendarComponent(string name) {
			Name = name;
			Properties = new List<CalendarProperty>();
			Components = new List<CalendarComponent>();
		}
		public string Name { get; private set; }
		public List<CalendarProperty> Properties { get; private set; }
		public List<CalendarComponent> Components { get; private set; }
		/// <summary>
		/// Returns the first property with the name, ignoring case, or null when there is none.
		/// </summary>
		public CalendarProperty this[string name] { get { return Properties.FirstOrDefault(x => String.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)); } }
		public IEnumerable<CalendarProperty> All(string name) {
			return Properties.Where(x => String.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
		}
	}
	/// <summary>Reads and writes the line format both calendar versions share (folding, escaping, dates).</summary>
	public static class CalendarText {
		const string DateTimeFormat = "yyyyMMdd'T'HHmmss";
		const string DateFormat = "yyyyMMdd";
		public static CalendarComponent Parse(Stream stream) {
			List<string> lines = new List<string>();
			// The reader leaves the caller's stream open when disposed; it decodes UTF-8 unless a
			// byte order mark says otherwise.
			using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 1024, true)) {
				string line;
				while ((line = reader.ReadLine()) != null) {
					// Unfolding: a line starting with a space or tab continues the previous one,
					// minus that one leading char. Empty lines are skipped, and a continuation
					// before any line is kept as a line of its own.
					if (line.Length > 0 && (line[0] == ' ' || line[0] == '\t') && lines.Count > 0)
						lines[lines.Count - 1] += line.Substring(1);
					else if (line.Length > 0)
						lines.Add(line);
				}
			}
			// Top-level blocks such as VCALENDAR, and properties outside any block, hang under
			// this ROOT node.
			CalendarComponent root = new CalendarComponent("ROOT");
			Stack<CalendarComponent> stack = new Stack<CalendarComponent>();
			stack.Push(root);
			foreach (string line in lines) {
				CalendarProperty property = ParseLine(line);
				if (property == null)
					continue;
				if (property.Name.Equals("BEGIN", StringComparison.OrdinalIgnoreCase)) {
					// Block names are upper-cased so callers can compare them with == against
					// VEVENT or VALARM.
					CalendarComponent component = new CalendarComponent(property.Value.ToUpperInvariant());
					stack.Peek().Components.Add(component);
					stack.Push(component);
				}
				else if (property.Name.Equals("END", StringComparison.OrdinalIgnoreCase)) {
					// END is not matched against the open block's name; it closes whatever is on
					// top, and a stray END never pops ROOT.
					if (stack.Count > 1)
						stack.Pop();
				}
				else
					stack.Peek().Properties.Add(property);
			}
			return root;
		}
		static CalendarProperty ParseLine(string line) {
			// Looks for the first colon outside double quotes, so a quoted parameter value
			// containing colons does not end the name part; a line without one yields null and is
			// skipped.
			int colon = -1;
			bool quoted = false;
			for (int i = 0; i < line.Length; i++) {
				if (line[i] == '"')
					quoted = !quoted;
				else if (line[i] == ':' && !quoted) {
					colon = i;
					break;
				}
			}
			if (colon < 0)
				return null;
			// The property name is trimmed and upper-cased; parameter names keep their case, since
			// the dictionary ignores it.
			string[] head = line.Substring(0, colon).Split(';');
			CalendarProperty property = new CalendarProperty(head[0].Trim().ToUpperInvariant(), line.Substring(colon + 1));
			for (int i = 1; i < head.Length; i++) {
				int eq = head[i].IndexOf('=');
				// A parameter with no '=' or nothing before it is stored under its whole text with
				// an empty value; quotes around values are removed.
				if (eq > 0)
					property.Parameters[head[i].Substring(0, eq)] = head[i].Substring(eq + 1).Trim('"');
				else
					property.Parameters[head[i]] = String.Empty;
			}
			return property;
		}
		/// <summary>Writes one content line, folded at 75 octets.</summary>
		public static void WriteLine(TextWriter writer, string line) {
			// Folding counts UTF-8 bytes, not chars: the first line holds up to 75 bytes, each
			// continuation a space plus up to 74, and a multi-byte char is never split.
			byte[] bytes = Encoding.UTF8.GetBytes(line);
			if (bytes.Length <= 75) {
				writer.Write(line + "\r\n");
				return;
			}
			StringBuilder current = new StringBuilder();
			int currentBytes = 0;
			bool first = true;
			foreach (char c in line) {
				int size = Encoding.UTF8.GetByteCount(new[] { c });
				if (currentBytes + size > (first ? 75 : 74)) {
					writer.Write((first ? "" : " ") + current + "\r\n");
					current.Clear();
					currentBytes = 0;
					first = false;
				}
				current.Append(c);
				currentBytes += size;
			}
			writer.Write((first ? "" : " ") + current + "\r\n");
		}
		public static string EscapeText(string text) {
			if (text == null)
				return String.Empty;
			// Backslash is doubled first so the backslashes added later are not doubled again;
			// CRLF goes before a lone LF so it becomes one \n.
			return text.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
		}
		public static string UnescapeText(string text) {
			if (text == null)
				return null;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++) {
				// A backslash before n or N becomes CRLF and before any other char yields that
				// char; a trailing lone backslash is copied. An exported LF thus comes back as
				// CRLF.
				if (text[i] == '\\' && i + 1 < text.Length) {
					char next = text[++i];
					sb.Append(next == 'n' || next == 'N' ? "\r\n" : next.ToString());
				}
				else
					sb.Append(text[i]);
			}
			return sb.ToString();
		}
		public static string FormatDateTime(DateTime value) {
			return value.ToString(DateTimeFormat, CultureInfo.InvariantCulture);
		}
		public static string FormatDate(DateTime value) {
			return value.ToString(DateFormat, CultureInfo.InvariantCulture);
		}
		/// <summary>A date, a local (floating) time, or a UTC time ending in Z, which is turned into local time.</summary>
		public static DateTime ParseDateTime(string value) {
			value = value.Trim();
			bool utc = value.EndsWith("Z", StringComparison.OrdinalIgnoreCase);
			if (utc)
				value = value.Substring(0, value.Length - 1);
			DateTime result;
			// After a Z is removed: 8 chars is a date, returned unconverted; 13 is a time without
			// seconds; anything else must match yyyyMMddTHHmmss or ParseExact throws.
			if (value.Length == 8)
				return DateTime.ParseExact(value, DateFormat, CultureInfo.InvariantCulture);
			result = DateTime.ParseExact(value, value.Length == 13 ? "yyyyMMdd'T'HHmm" : DateTimeFormat, CultureInfo.InvariantCulture);
			return utc ? DateTime.SpecifyKind(result, DateTimeKind.Utc).ToLocalTime() : result;
		}
		public static bool IsDateOnly(CalendarProperty property) {
			// Date-only by an explicit VALUE=DATE parameter or by an 8-character value.
			return String.Equals(property.GetParameter("VALUE"), "DATE", StringComparison.OrdinalIgnoreCase) || property.Value.Trim().Length == 8;
		}
		/// <summary>An RFC 5545 duration such as -PT15M or P1DT2H.</summary>
		public static TimeSpan ParseDuration(string value) {
			// Digits collect until a designator letter uses them. Example -PT15M: the sign is
			// noted, P skipped, T starts the time part, 15M adds 15 minutes, giving minus 15
			// minutes. M before T and Y add nothing; text not starting with P gives zero.
			value = value.Trim().ToUpperInvariant();
			bool negative = value.StartsWith("-");
			value = value.TrimStart('+', '-');
			if (!value.StartsWith("P"))
				return TimeSpan.Zero;
			TimeSpan result = TimeSpan.Zero;
			bool time = false;
			string number = String.Empty;
			foreach (char c in value.Substring(1)) {
				if (Char.IsDigit(c)) {
					number += c;
					continue;
				}
				int n = number.Length > 0 ? Int32.Parse(number, CultureInfo.InvariantCulture) : 0;
				number = String.Empty;
				switch (c) {
					case 'T': time = true; break;
					case 'W': result += TimeSpan.FromDays(7 * n); break;
					case 'D': result += TimeSpan.FromDays(n); break;
					case 'H': result += TimeSpan.FromHours(n); break;
					case 'M': result += time ? TimeSpan.FromMinutes(n) : TimeSpan.Zero; break;
					case 'S': result += TimeSpan.FromSeconds(n); break;
				}
			}
			return negative ? -result : result;
		}
		public static string FormatDuration(TimeSpan value) {
			StringBuilder sb = new StringBuilder();
			// Zero parts are left out: 15 minutes gives PT15M, minus 15 minutes -PT15M, one day
			// P1D, one day two hours P1DT2H, zero PT0M.
			if (value < TimeSpan.Zero) {
				sb.Append('-');
				value = value.Negate();
			}
			sb.Append('P');
			if (value.Days > 0)
				sb.Append(value.Days).Append('D');
			if (value.Hours > 0 || value.Minutes > 0 || value.Seconds > 0 || value.Days == 0) {
				sb.Append('T');
				if (value.Hours > 0)
					sb.Append(value.Hours).Append('H');
				if (value.Minutes > 0 || (value.Hours == 0 && value.Seconds == 0))
					sb.Append(value.Minutes).Append('M');
				if (value.Seconds > 0)
					sb.Append(value.Seconds).Append('S');
			}
			return sb.ToString();
		}
	}
}
