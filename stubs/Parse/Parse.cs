// Stand-in for the Parse cross-promotion server: a class's rows are <className>.json (an array of
// objects) in the folder named by PARSE_DATA. Queries really filter and sort them; with no folder or
// file the query task faults, as an unreachable server does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, JsonElement> fields;

		internal ParseObject(Dictionary<string, JsonElement> fields) { this.fields = fields; }

		public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }

		internal bool TryGet(string key, out JsonElement value) { return fields.TryGetValue(key, out value); }

		public T Get<T>(string key)
		{
			JsonElement e = fields[key];
			if (typeof(T) == typeof(ParseFile)) {
				return (T)(object)new ParseFile(new Uri(e.GetString()));
			}
			object value = e.ValueKind == JsonValueKind.Number ? e.GetDouble() : e.ValueKind == JsonValueKind.String ? e.GetString() : (object)e.GetBoolean();
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}

	public class ParseFile
	{
		public Uri Url { get; }

		public ParseFile(Uri url) { Url = url; }
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className;
		readonly List<Func<ParseObject, bool>> filters = new List<Func<ParseObject, bool>>();
		string orderKey;

		internal ParseQuery(string className) { this.className = className; }

		/// <summary>
		/// Adds the filter to this query and returns the same object, unlike Parse, whose queries
		/// are immutable and give a new query from each call.
		/// </summary>
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			filters.Add(o => o.TryGet(key, out JsonElement e) && Compare(e, value) == 0);
			return this;
		}

		public ParseQuery<T> OrderBy(string key)
		{
			orderKey = key;
			return this;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.Run(() => {
				string folder = Environment.GetEnvironmentVariable("PARSE_DATA");
				if (string.IsNullOrEmpty(folder)) {
					throw new IOException("Parse server unreachable: PARSE_DATA is not set");
				}
				string text = File.ReadAllText(Path.Combine(folder, className + ".json"));
				IEnumerable<ParseObject> rows = JsonSerializer.Deserialize<List<Dictionary<string, JsonElement>>>(text)
					.Select(f => new ParseObject(f))
					.Where(o => filters.All(f => f(o)));
				if (orderKey != null) {
					rows = rows.OrderBy(o => o, Comparer<ParseObject>.Create(CompareRows));
				}
				return rows.Cast<T>().ToList().AsEnumerable();
			});
		}

		// Rows without the key sort last.
		int CompareRows(ParseObject a, ParseObject b)
		{
			bool hasA = a.TryGet(orderKey, out JsonElement ea), hasB = b.TryGet(orderKey, out JsonElement eb);
			if (!hasA || !hasB) {
				return hasA == hasB ? 0 : hasA ? -1 : 1;
			}
			return Compare(ea, eb.ValueKind == JsonValueKind.Number ? eb.GetDouble() : (object)eb.ToString());
		}

		static int Compare(JsonElement e, object value)
		{
			if (e.ValueKind == JsonValueKind.Number && value is IConvertible && !(value is string)) {
				return e.GetDouble().CompareTo(Convert.ToDouble(value));
			}
			return string.CompareOrdinal(e.ToString(), Convert.ToString(value));
		}
	}
}
