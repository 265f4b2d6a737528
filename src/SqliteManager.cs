/*
 * Stores finished games in an SQLite table and reads them back. Every public call goes through
 * Open, which creates the folder and the HistoryData table when they are missing, then runs one
 * command before its using block disposes the connection. A save stores the move list as
 * comma-joined text. Reads page through the table named after the type T and copy each column into
 * T's public field of the same name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The history of finished games in history.db under Application.persistentDataPath. Each call opens
/// its own connection without pooling, so the file is not held open between calls.
/// </summary>
public class SqliteManager : MonoSingleton<SqliteManager>
{
	SqliteConnection Open()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		var connection = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "history.db") + ";Pooling=False");
		connection.Open();
		var command = connection.CreateCommand();
		// IF NOT EXISTS lets this run on every call, so the first call on a fresh install finds
		// the table ready. The caller owns the open connection that is returned.
		command.CommandText = "CREATE TABLE IF NOT EXISTS HistoryData (id INTEGER PRIMARY KEY AUTOINCREMENT, name TEXT, data TEXT, level INTEGER, createDate INTEGER, win INTEGER, whoMoveFirst INTEGER)";
		command.ExecuteNonQuery();
		return connection;
	}

	public void SaveGameToDatabase(List<int> moves, bool isYouWin, int level, int whoMoveFirst)
	{
		using (var connection = Open())
		{
			var command = connection.CreateCommand();
			command.CommandText = "INSERT INTO HistoryData (name, data, level, createDate, win, whoMoveFirst) VALUES ($name, $data, $level, $createDate, $win, $whoMoveFirst)";
			command.Parameters.AddWithValue("$name", LanguageManager.instance.GetStringByKey("level") + " " + level);
			// For example, the moves [12, 345] are stored as "12,345", and an empty list is stored
			// as an empty string.
			command.Parameters.AddWithValue("$data", string.Join(",", moves));
			command.Parameters.AddWithValue("$level", level);
			// ToFileTimeUtc gives a long count of 100-nanosecond intervals since 1601 UTC, so
			// createDate sorts in time order.
			command.Parameters.AddWithValue("$createDate", DateTime.Now.ToFileTimeUtc());
			command.Parameters.AddWithValue("$win", isYouWin ? 1 : 0);
			command.Parameters.AddWithValue("$whoMoveFirst", whoMoveFirst);
			command.ExecuteNonQuery();
		}
	}

	public int GetCount<T>()
	{
		using (var connection = Open())
		{
			var command = connection.CreateCommand();
			// The table name is T's type name, so T must be named after a table, as HistoryData
			// is.
			command.CommandText = "SELECT COUNT(*) FROM " + typeof(T).Name;
			return Convert.ToInt32(command.ExecuteScalar());
		}
	}

	/// <summary>
	/// page counts from 1. orderBy and orderType are column and direction names given by the code.
	/// Each public field of T is filled from the column of the same name.
	/// </summary>
	public List<T> GetData<T>(int page, int size, string orderBy, string orderType) where T : new()
	{
		var list = new List<T>();
		using (var connection = Open())
		{
			var command = connection.CreateCommand();
			// Column and direction go into the SQL text as given, because SQLite parameters can
			// stand only for values. Only size and offset are bound.
			command.CommandText = "SELECT * FROM " + typeof(T).Name + " ORDER BY " + orderBy + " " + orderType + " LIMIT $size OFFSET $offset";
			command.Parameters.AddWithValue("$size", size);
			// With size 10, page 1 gives offset 0 and page 3 gives offset 20.
			command.Parameters.AddWithValue("$offset", (page - 1) * size);
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					// The item is boxed once, so if T is a struct, SetValue changes that single
					// boxed copy, which is then unboxed into the list.
					object item = new T();
					for (int i = 0; i < reader.FieldCount; i++)
					{
						// GetField matches names case-sensitively. A column with no public field
						// of that name is skipped, and Convert.ChangeType turns SQLite's stored
						// type, such as long, into the field's type.
						FieldInfo field = typeof(T).GetField(reader.GetName(i));
						if (field != null)
							field.SetValue(item, Convert.ChangeType(reader.GetValue(i), field.FieldType));
					}
					list.Add((T)item);
				}
			}
		}
		return list;
	}

	public void DeleteAllHistory()
	{
		using (var connection = Open())
		{
			var command = connection.CreateCommand();
			// This removes only the rows. With AUTOINCREMENT, new ids continue after the highest
			// id used before.
			command.CommandText = "DELETE FROM HistoryData";
			command.ExecuteNonQuery();
		}
	}
}
