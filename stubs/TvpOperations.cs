// Stand-in for the platform's Entity Framework Core table-valued-parameter package (not served by
// any registry): the key records, one column an item, and the factory that fills them.
using System;
using System.Reflection;

namespace Briraria.Platform.Storage.EntityFrameworkCore.TvpOperations
{
	/// <summary>
	/// A row of key values; key i is held in the property Item{i+1}.
	/// </summary>
	public interface IKeyRecord
	{
	}

	public class KeyRecord<T1> : IKeyRecord
	{
		public T1 Item1 { get; set; }
	}

	public class KeyRecord<T1, T2> : KeyRecord<T1>
	{
		public T2 Item2 { get; set; }
	}

	public class KeyRecord<T1, T2, T3> : KeyRecord<T1, T2>
	{
		public T3 Item3 { get; set; }
	}

	public class KeyRecord<T1, T2, T3, T4> : KeyRecord<T1, T2, T3>
	{
		public T4 Item4 { get; set; }
	}

	public class KeyRecordFactory<TKeyRecord> where TKeyRecord : class, IKeyRecord
	{
		private readonly PropertyInfo[] _items;

		public KeyRecordFactory(int keyCount)
		{
			_items = new PropertyInfo[keyCount];
			for (var i = 0; i < keyCount; i++)
			{
				_items[i] = typeof(TKeyRecord).GetProperty($"Item{i + 1}") ?? throw new ArgumentOutOfRangeException(nameof(keyCount));
			}
		}

		/// <summary>
		/// Each value is converted to the type of its item, so a long or string id fills an int item.
		/// </summary>
		public TKeyRecord CreateKeyRecord(object[] values)
		{
			if (values.Length != _items.Length)
				throw new ArgumentOutOfRangeException(nameof(values));

			var record = Activator.CreateInstance<TKeyRecord>();
			for (var i = 0; i < _items.Length; i++)
			{
				_items[i].SetValue(record, values[i] == null ? null : Convert.ChangeType(values[i], _items[i].PropertyType));
			}

			return record;
		}
	}
}

namespace Briraria.Platform.Storage.EntityFrameworkCore.TvpOperations.Extensions
{
	public static class PropertyInfoExtensions
	{
		/// <summary>
		/// A factory of records with one item for each key property, in their order. The flag has
		/// no effect here: its one caller passes false and its meaning can't be told from that.
		/// </summary>
		public static KeyRecordFactory<TKeyRecord> GetKeyRecordFactory<TKeyRecord>(this PropertyInfo[] properties, bool flag)
			where TKeyRecord : class, IKeyRecord
			=> new KeyRecordFactory<TKeyRecord>(properties.Length);
	}
}
