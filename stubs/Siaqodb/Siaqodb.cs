// Stand-in for the Siaqodb object database (Sqo): objects are kept in one JSON file per type under
// the database folder (System.Text.Json, public fields and properties), keyed by their int OID.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Sqo.Attributes;

namespace Sqo
{
	public class Siaqodb
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		readonly string folder;

		/// <summary>
		/// Opens the database kept in folder, which must exist; objects stored there before are found again.
		/// </summary>
		public Siaqodb(string folder)
		{
			this.folder = folder;
		}

		/// <summary>
		/// Inserts obj when its OID is 0 (giving it the next OID of its type), else replaces the stored
		/// object with that OID. Throws when a [UniqueConstraint] member repeats another object's value.
		/// </summary>
		public void StoreObject(object obj)
		{
			Type type = obj.GetType();
			IList list = Read(type);
			int oid = GetOID(obj);
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!member.IsDefined(typeof(UniqueConstraintAttribute), true))
					continue;
				object value = GetValue(member, obj);
				foreach (object other in list)
				{
					if (GetOID(other) != oid && Equals(GetValue(member, other), value))
						throw new InvalidOperationException("UniqueConstraint: another " + type.Name + " already has " + member.Name + " = " + value);
				}
			}
			int index = -1;
			int maxOID = 0;
			for (int i = 0; i < list.Count; i++)
			{
				int otherOID = GetOID(list[i]);
				if (oid != 0 && otherOID == oid)
					index = i;
				maxOID = Math.Max(maxOID, otherOID);
			}
			if (oid == 0)
				SetOID(obj, maxOID + 1);
			if (index >= 0)
				list[index] = obj;
			else
				list.Add(obj);
			File.WriteAllText(FileOf(type), JsonSerializer.Serialize(list, list.GetType(), options));
		}

		public IObjectList<T> LoadAll<T>()
		{
			ObjectList<T> result = new ObjectList<T>();
			result.AddRange((List<T>)Read(typeof(T)));
			return result;
		}

		/// <summary>
		/// The stored objects of type T as a LINQ query.
		/// </summary>
		public SqoQuery<T> Cast<T>()
		{
			return new SqoQuery<T>(LoadAll<T>().AsQueryable());
		}

		public void DropType<T>()
		{
			File.Delete(FileOf(typeof(T)));
		}

		/// <summary>
		/// Every store is written through at once, so there is nothing left to flush.
		/// </summary>
		public void Close()
		{
		}

		string FileOf(Type type)
		{
			return Path.Combine(folder, type.FullName + ".json");
		}

		IList Read(Type type)
		{
			Type listType = typeof(List<>).MakeGenericType(type);
			string path = FileOf(type);
			if (!File.Exists(path))
				return (IList)Activator.CreateInstance(listType);
			return (IList)JsonSerializer.Deserialize(File.ReadAllText(path), listType, options);
		}

		static int GetOID(object obj)
		{
			return (int)GetValue(OIDMember(obj.GetType()), obj);
		}

		static void SetOID(object obj, int oid)
		{
			MemberInfo member = OIDMember(obj.GetType());
			if (member is PropertyInfo)
				((PropertyInfo)member).SetValue(obj, oid);
			else
				((FieldInfo)member).SetValue(obj, oid);
		}

		static MemberInfo OIDMember(Type type)
		{
			MemberInfo member = (MemberInfo)type.GetProperty("OID") ?? type.GetField("OID");
			if (member == null)
				throw new InvalidOperationException(type.Name + " has no public int OID property or field");
			return member;
		}

		static object GetValue(MemberInfo member, object obj)
		{
			return member is PropertyInfo ? ((PropertyInfo)member).GetValue(obj) : ((FieldInfo)member).GetValue(obj);
		}
	}
}
