// Stand-in for the Parse SDK's ParseQuery (the backend is not here): an unchangeable query, really evaluated against the in-process server's rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		private const int DefaultLimit = 100;
		private const int MaxLimit = 1000;

		private readonly string m_className;
		private readonly List<Func<ParseRow, bool>> m_where;
		private readonly List<KeyValuePair<string, bool>> m_order; // key, descending
		private readonly int? m_limit;
		private readonly int m_skip;

		public ParseQuery(string className)
			: this(className, new List<Func<ParseRow, bool>>(), new List<KeyValuePair<string, bool>>(), null, 0)
		{
			if (string.IsNullOrEmpty(className))
				throw new ArgumentException("A ParseQuery needs a class name.");
		}

		private ParseQuery(string className, List<Func<ParseRow, bool>> where, List<KeyValuePair<string, bool>> order, int? limit, int skip)
		{
			m_className = className;
			m_where = where;
			m_order = order;
			m_limit = limit;
			m_skip = skip;
		}

		public string ClassName {
			get { return m_className; }
		}

		private ParseQuery<T> With(Func<ParseRow, bool> constraint)
		{
			List<Func<ParseRow, bool>> where = new List<Func<ParseRow, bool>>(m_where);
			where.Add(constraint);
			return new ParseQuery<T>(m_className, where, m_order, m_limit, m_skip);
		}

		private ParseQuery<T> With(List<KeyValuePair<string, bool>> order)
		{
			return new ParseQuery<T>(m_className, m_where, order, m_limit, m_skip);
		}

		private static bool MatchesValue(object field, object value)
		{
			if (ParseValues.Equal(field, value))
				return true;
			// An array field matches a single value it holds.
			if (field is IList list && !(field is byte[]) && !(value is IList && !(value is string)))
				foreach (object item in list)
					if (ParseValues.Equal(item, value))
						return true;
			return false;
		}

		private static object Get(ParseRow row, string key)
		{
			object value;
			row.TryGet(key, out value);
			return value;
		}

		private ParseQuery<T> Compare(string key, object value, Func<int, bool> test)
		{
			ParseValues.Check(value);
			return With(row => {
				object field;
				if (!row.TryGet(key, out field))
					return false;
				int? c = ParseValues.Compare(field, value);
				return c.HasValue && test(c.Value);
			});
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			ParseValues.Check(value);
			return With(row => MatchesValue(Get(row, key), value));
		}

		public ParseQuery<T> WhereNotEqualTo(string key, object value)
		{
			ParseValues.Check(value);
			return With(row => !MatchesValue(Get(row, key), value));
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Compare(key, value, c => c > 0);
		}

		public ParseQuery<T> WhereLessThan(string key, object value)
		{
			return Compare(key, value, c => c < 0);
		}

		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
		{
			return Compare(key, value, c => c <= 0);
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> list = values.Cast<object>().ToList();
			ParseValues.Check(list);
			return With(row => {
				object field = Get(row, key);
				return list.Any(v => MatchesValue(field, v));
			});
		}

		public ParseQuery<T> WhereNotContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			List<object> list = values.Cast<object>().ToList();
			ParseValues.Check(list);
			return With(row => {
				object field = Get(row, key);
				return !list.Any(v => MatchesValue(field, v));
			});
		}

		public ParseQuery<T> WhereExists(string key)
		{
			return With(row => Get(row, key) != null);
		}

		/// <summary>Rows whose key equals the keyInQuery value of a row the other query finds.</summary>
		public ParseQuery<T> WhereMatchesKeyInQuery<TOther>(string key, string keyInQuery, ParseQuery<TOther> query) where TOther : ParseObject
		{
			return With(row => {
				object field = Get(row, key);
				foreach (ParseRow other in query.Run(false)) {
					object value;
					if (other.TryGet(keyInQuery, out value) && MatchesValue(field, value))
						return true;
				}
				return false;
			});
		}

		/// <summary>Rows whose key points to a row the other query finds.</summary>
		public ParseQuery<T> WhereMatchesQuery<TOther>(string key, ParseQuery<TOther> query) where TOther : ParseObject
		{
			return With(row => {
				ParseObject pointer = Get(row, key) as ParseObject;
				if (pointer == null || pointer.ClassName != query.ClassName)
					return false;
				return query.Run(false).Any(other => other.ObjectId == pointer.ObjectId);
			});
		}

		public ParseQuery<T> OrderBy(string key)
		{
			return With(new List<KeyValuePair<string, bool>> { new KeyValuePair<string, bool>(key, false) });
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			return With(new List<KeyValuePair<string, bool>> { new KeyValuePair<string, bool>(key, true) });
		}

		/// <summary>At most count rows (the server's default is 100, its most 1000).</summary>
		public ParseQuery<T> Limit(int count)
		{
			return new ParseQuery<T>(m_className, m_where, m_order, count, m_skip);
		}

		public ParseQuery<T> Skip(int count)
		{
			return new ParseQuery<T>(m_className, m_where, m_order, m_limit, count);
		}

		/// <summary>A query whose rows match this query's own constraints and any one of the given queries.</summary>
		internal ParseQuery<T> OrWith(IEnumerable<ParseQuery<T>> queries)
		{
			List<ParseQuery<T>> list = queries.ToList();
			foreach (ParseQuery<T> q in list)
				if (q.ClassName != m_className)
					throw new ArgumentException("All the queries of an Or must be on the class " + m_className + ".");
			return With(row => list.Any(q => q.Matches(row)));
		}

		public static ParseQuery<T> Or(IEnumerable<ParseQuery<T>> queries)
		{
			List<ParseQuery<T>> list = queries.ToList();
			if (list.Count == 0)
				throw new ArgumentException("Or needs at least one query.");
			return new ParseQuery<T>(list[0].ClassName).OrWith(list);
		}

		private bool Matches(ParseRow row)
		{
			foreach (Func<ParseRow, bool> constraint in m_where)
				if (!constraint(row))
					return false;
			return true;
		}

		/// <summary>The matching rows in order, after skip and limit; the default limit applies only to a query sent on its own.</summary>
		internal List<ParseRow> Run(bool defaultLimit)
		{
			IEnumerable<ParseRow> rows = ParseStore.Rows(m_className).Where(Matches).ToList();
			IOrderedEnumerable<ParseRow> ordered = null;
			foreach (KeyValuePair<string, bool> o in m_order) {
				string key = o.Key;
				Comparer<object> comparer = Comparer<object>.Create(ParseValues.OrderCompare);
				if (ordered == null)
					ordered = o.Value ? rows.OrderByDescending(r => Get(r, key), comparer) : rows.OrderBy(r => Get(r, key), comparer);
				else
					ordered = o.Value ? ordered.ThenByDescending(r => Get(r, key), comparer) : ordered.ThenBy(r => Get(r, key), comparer);
			}
			if (ordered != null)
				rows = ordered;
			if (m_skip > 0)
				rows = rows.Skip(m_skip);
			int? limit = m_limit;
			if (limit == null && defaultLimit)
				limit = DefaultLimit;
			if (limit != null)
				rows = rows.Take(Math.Min(Math.Max(limit.Value, 0), MaxLimit));
			return rows.ToList();
		}

		private List<T> Objects(List<ParseRow> rows)
		{
			List<T> result = new List<T>();
			foreach (ParseRow row in rows) {
				ParseObject po = new ParseObject(row.ClassName);
				po.Load(row);
				result.Add((T)po);
			}
			return result;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseStore.Run<IEnumerable<T>>(() => Objects(Run(true)));
		}

		/// <summary>The first row; the task faults with ObjectNotFound when there is none.</summary>
		public Task<T> FirstAsync()
		{
			return ParseStore.Run(() => {
				ParseQuery<T> one = Limit(1);
				T first = one.Objects(one.Run(true)).FirstOrDefault();
				if (first == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + m_className + " row matches the query.");
				return first;
			});
		}

		public Task<T> FirstOrDefaultAsync()
		{
			return ParseStore.Run(() => {
				ParseQuery<T> one = Limit(1);
				return one.Objects(one.Run(true)).FirstOrDefault();
			});
		}

		/// <summary>How many rows match (skip and limit do not count).</summary>
		public Task<int> CountAsync()
		{
			return ParseStore.Run(() => ParseStore.Rows(m_className).Count(Matches));
		}
	}

	public static class ParseQueryExtensions
	{
		/// <summary>The receiver names the class (its own constraints, order and limit still apply); rows match any one of the queries.</summary>
		public static ParseQuery<T> Or<T>(this ParseQuery<T> source, params ParseQuery<T>[] queries) where T : ParseObject
		{
			// Here the receiver's own constraints must also hold and only the given queries are
			// alternatives, whereas the Parse SDK's extension adds the receiver as one more
			// alternative of the Or.
			return source.OrWith(queries);
		}

		public static ParseQuery<T> Or<T>(this ParseQuery<T> source, IEnumerable<ParseQuery<T>> queries) where T : ParseObject
		{
			return source.OrWith(queries);
		}
	}
}
