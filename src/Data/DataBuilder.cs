using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using Data;
namespace Data;

public sealed class DataBuilder : TypeModel
{
	public DataBuilder()
	{
	}

	/// <summary>
	/// The position of each type here is its model key: 0 GameData, 1 Level, 2 Package, 3 Root, 4
	/// Wall. Serialize and Deserialize switch on these same numbers, so reordering or inserting an
	/// entry must be matched in both switches.
	/// </summary>
	private static readonly Type[] knownTypes = new Type[]
	{
		typeof(GameData),
		typeof(Level),
		typeof(Package),
		typeof(Root),
		typeof(Wall)
	};

	/// <summary>
	/// The writer only handles the exact type. A subclass throws, because its extra members would
	/// have no field numbers in this fixed layout.
	/// </summary>
	private static void Write(GameData value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(GameData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameData), type);
		}

		// Field 100 holds the key on every type. A null key is omitted, so on reading it stays at
		// the object's default.
		string key = value.key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(key, dest);
		}
	}

	/// <summary>
	/// The object is created lazily and registered with NoteObject before its fields are filled, so
	/// the reader can track it. An empty message still returns a new, non-null GameData.
	/// </summary>
	private static GameData Read(GameData value, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			// Unknown field numbers are skipped rather than rejected, so newer data with extra
			// fields still loads.
			if (num != 100)
			{
				if (value == null)
				{
					GameData gameData = new GameData();
					ProtoReader.NoteObject(gameData, source);
					value = gameData;
				}
				source.SkipField();
			}
			else
			{
				if (value == null)
				{
					GameData gameData2 = new GameData();
					ProtoReader.NoteObject(gameData2, source);
					value = gameData2;
				}

				string a = source.ReadString();
				if (a != null)
				{
					value.key = a;
				}
			}
		}

		if (value == null)
		{
			GameData gameData3 = new GameData();
			ProtoReader.NoteObject(gameData3, source);
			value = gameData3;
		}

		return value;
	}

	private static void Write(Level value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(Level))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Level), type);
		}

		// Zero, false and null values are never written, following the protobuf default rule. A
		// reader therefore sees an absent field and keeps the object's initial value, so changing
		// a field's initial value in Level would alter how stored zeros load.
		int num = value.num;
		if (num != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(num, dest);
		}

		int width = value.width;
		if (width != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
			ProtoWriter.WriteInt32(width, dest);
		}

		int height = value.height;
		if (height != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
			ProtoWriter.WriteInt32(height, dest);
		}

		byte[][] flows = value.flows;
		if (flows != null)
		{
			// Null entries inside the array are dropped, not written. On reading back, the array
			// is shorter and later items shift down one index.
			foreach (byte[] array in flows)
			{
				if (array != null)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoWriter.WriteBytes(array, dest);
				}
			}
		}

		byte[][] walls = value.walls;
		if (walls != null)
		{
			foreach (byte[] array2 in walls)
			{
				if (array2 != null)
				{
					ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
					ProtoWriter.WriteBytes(array2, dest);
				}
			}
		}

		int[] blocks = value.blocks;
		if (blocks != null)
		{
			// Each block is written as its own header plus varint, the unpacked form. A negative
			// int32 takes ten bytes as a varint.
			foreach (int num2 in blocks)
			{
				ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
				ProtoWriter.WriteInt32(num2, dest);
			}
		}

		bool isArtLevel = value.isArtLevel;
		if (isArtLevel)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.Variant, dest);
			ProtoWriter.WriteBoolean(isArtLevel, dest);
		}

		byte[][] artWalls = value.artWalls;
		if (artWalls != null)
		{
			foreach (byte[] array3 in artWalls)
			{
				if (array3 != null)
				{
					ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
					ProtoWriter.WriteBytes(array3, dest);
				}
			}
		}

		string key = value.key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(key, dest);
		}
	}

	/// <summary>
	/// Field numbers 1-8 and 100 are known. Any other number falls out of the switch to SkipField
	/// below.
	/// </summary>
	private static Level Read(Level value, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				{
					if (value == null)
					{
						Level level = new Level();
						ProtoReader.NoteObject(level, source);
						value = level;
					}

					int num2 = source.ReadInt32();
					value.num = num2;
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						Level level2 = new Level();
						ProtoReader.NoteObject(level2, source);
						value = level2;
					}

					int num2 = source.ReadInt32();
					value.width = num2;
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						Level level3 = new Level();
						ProtoReader.NoteObject(level3, source);
						value = level3;
					}

					int num2 = source.ReadInt32();
					value.height = num2;
					continue;
				}
			case 4:
				{
					if (value == null)
					{
						Level level4 = new Level();
						ProtoReader.NoteObject(level4, source);
						value = level4;
					}

					byte[][] array = value.flows;
					byte[][] array2;
					List<byte[]> list = new List<byte[]>();
					int num2 = source.FieldNumber;
					// Consumes every consecutive entry with the same field number in one pass.
					// TryReadFieldHeader only advances when the next header matches, so a
					// different field ends the loop and is read by the outer while.
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(num2));

					// New entries are appended after any existing ones rather than replacing them.
					// Example: existing flows of length 2 plus 3 read entries gives a 5-element
					// array, with the old items at indexes 0-1. The same field split across the
					// stream, or a merge into a pre-filled object, therefore accumulates.
					byte[][] array3 = array;
					int num3;
					if (array == null)
					{
						num3 = 0;
					}
					else
					{
						num3 = array3.Length;
					}
					num2 = num3;
					array2 = new byte[num3 + list.Count][];
					if (num2 != 0)
					{
						array.CopyTo(array2, 0);
					}
					list.CopyTo(array2, num2);
					array2 = array2;
					if (array2 != null)
					{
						value.flows = array2;
					}
					continue;
				}
			case 5:
				{
					if (value == null)
					{
						Level level5 = new Level();
						ProtoReader.NoteObject(level5, source);
						value = level5;
					}

					byte[][] array = value.walls;
					byte[][] array2;
					List<byte[]> list = new List<byte[]>();
					int num2 = source.FieldNumber;
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(num2));

					byte[][] array4 = array;
					int num4;
					if (array == null)
					{
						num4 = 0;
					}
					else
					{
						num4 = array4.Length;
					}
					num2 = num4;
					array2 = new byte[num4 + list.Count][];
					if (num2 != 0)
					{
						array.CopyTo(array2, 0);
					}
					list.CopyTo(array2, num2);
					array2 = array2;
					if (array2 != null)
					{
						value.walls = array2;
					}
					continue;
				}
			case 6:
				{
					if (value == null)
					{
						Level level6 = new Level();
						ProtoReader.NoteObject(level6, source);
						value = level6;
					}

					int[] array5 = value.blocks;
					int[] array6;
					List<int> list2 = new List<int>();
					int num2;

					// Accepts both encodings of a repeated int field. Separate entries each carry
					// their own Variant header, while a packed block arrives as one
					// length-delimited String holding back-to-back varints. Write only emits the
					// unpacked form, but reading both keeps packed data loadable.
					if (source.WireType != WireType.String)
					{
						num2 = source.FieldNumber;
						do
						{
							list2.Add(source.ReadInt32());
						}
						while (source.TryReadFieldHeader(num2));
					}
					else
					{
						SubItemToken subItemToken = ProtoReader.StartSubItem(source);
						while (ProtoReader.HasSubValue(WireType.Variant, source))
						{
							list2.Add(source.ReadInt32());
						}
						ProtoReader.EndSubItem(subItemToken, source);
					}

					int[] array7 = array5;
					int num5;
					if (array5 == null)
					{
						num5 = 0;
					}
					else
					{
						num5 = array7.Length;
					}
					num2 = num5;
					array6 = new int[num5 + list2.Count];
					if (num2 != 0)
					{
						array5.CopyTo(array6, 0);
					}
					list2.CopyTo(array6, num2);
					array6 = array6;
					if (array6 != null)
					{
						value.blocks = array6;
					}
					continue;
				}
			case 7:
				{
					if (value == null)
					{
						Level level7 = new Level();
						ProtoReader.NoteObject(level7, source);
						value = level7;
					}

					bool b = source.ReadBoolean();
					value.isArtLevel = b;
					continue;
				}
			case 8:
				{
					if (value == null)
					{
						Level level8 = new Level();
						ProtoReader.NoteObject(level8, source);
						value = level8;
					}

					byte[][] array = value.artWalls;
					byte[][] array2;
					List<byte[]> list = new List<byte[]>();
					int num2 = source.FieldNumber;
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(num2));

					byte[][] array8 = array;
					int num6;
					if (array == null)
					{
						num6 = 0;
					}
					else
					{
						num6 = array8.Length;
					}
					num2 = num6;
					array2 = new byte[num6 + list.Count][];
					if (num2 != 0)
					{
						array.CopyTo(array2, 0);
					}
					list.CopyTo(array2, num2);
					array2 = array2;
					if (array2 != null)
					{
						value.artWalls = array2;
					}
					continue;
				}
			case 100:
				{
					if (value == null)
					{
						Level level9 = new Level();
						ProtoReader.NoteObject(level9, source);
						value = level9;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.key = a;
					}
					continue;
				}
			}
			// This is reached only for unrecognised fields, because every case ends in continue.
			if (value == null)
			{
				Level level10 = new Level();
				ProtoReader.NoteObject(level10, source);
				value = level10;
			}

			source.SkipField();
		}

		if (value == null)
		{
			Level level11 = new Level();
			ProtoReader.NoteObject(level11, source);
			value = level11;
		}

		return value;
	}

	private static void Write(Package value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(Package))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Package), type);
		}

		int num = value.num;
		if (num != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(num, dest);
		}

		string name = value.name;
		if (name != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
			ProtoWriter.WriteString(name, dest);
		}

		string title = value.title;
		if (title != null)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
			ProtoWriter.WriteString(title, dest);
		}

		string[] levelSceneTitle = value.levelSceneTitle;
		if (levelSceneTitle != null)
		{
			foreach (string value2 in levelSceneTitle)
			{
				if (value2 != null)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoWriter.WriteString(value2, dest);
				}
			}
		}

		string description = value.description;
		if (description != null)
		{
			ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
			ProtoWriter.WriteString(description, dest);
		}

		string unlockDescription = value.unlockDescription;
		if (unlockDescription != null)
		{
			ProtoWriter.WriteFieldHeader(6, WireType.String, dest);
			ProtoWriter.WriteString(unlockDescription, dest);
		}

		string releaseVersion = value.releaseVersion;
		if (releaseVersion != null)
		{
			ProtoWriter.WriteFieldHeader(7, WireType.String, dest);
			ProtoWriter.WriteString(releaseVersion, dest);
		}

		string packCategory = value.packCategory;
		if (packCategory != null)
		{
			ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
			ProtoWriter.WriteString(packCategory, dest);
		}

		bool onSale = value.onSale;
		if (onSale)
		{
			ProtoWriter.WriteFieldHeader(9, WireType.Variant, dest);
			ProtoWriter.WriteBoolean(onSale, dest);
		}

		bool onLive = value.onLive;
		if (onLive)
		{
			ProtoWriter.WriteFieldHeader(10, WireType.Variant, dest);
			ProtoWriter.WriteBoolean(onLive, dest);
		}

		string color = value.color;
		if (color != null)
		{
			ProtoWriter.WriteFieldHeader(11, WireType.String, dest);
			ProtoWriter.WriteString(color, dest);
		}

		Level[] levels = value.levels;
		if (levels != null)
		{
			// Each level is length-prefixed through StartSubItem/EndSubItem. A null level is left
			// out, so level order and count on reading can differ from the source array.
			foreach (Level level in levels)
			{
				if (level != null)
				{
					ProtoWriter.WriteFieldHeader(12, WireType.String, dest);
					SubItemToken token = ProtoWriter.StartSubItem(level, dest);
					Write(level, dest);
					ProtoWriter.EndSubItem(token, dest);
				}
			}
		}

		bool isOpen = value.isOpen;
		if (isOpen)
		{
			ProtoWriter.WriteFieldHeader(13, WireType.Variant, dest);
			ProtoWriter.WriteBoolean(isOpen, dest);
		}

		int unlockLevelNumber = value.unlockLevelNumber;
		if (unlockLevelNumber != 0)
		{
			ProtoWriter.WriteFieldHeader(14, WireType.Variant, dest);
			ProtoWriter.WriteInt32(unlockLevelNumber, dest);
		}

		string key = value.key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(key, dest);
		}
	}

	/// <summary>
	/// Every string field keeps its old value when ReadString yields null. Fields 9, 10 and 13 are
	/// booleans, and absent booleans stay at their initial value.
	/// </summary>
	private static Package Read(Package value, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			bool b;
			switch (num)
			{
			case 1:
				{
					if (value == null)
					{
						Package package = new Package();
						ProtoReader.NoteObject(package, source);
						value = package;
					}

					int num2 = source.ReadInt32();
					value.num = num2;
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						Package package2 = new Package();
						ProtoReader.NoteObject(package2, source);
						value = package2;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.name = a;
					}
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						Package package3 = new Package();
						ProtoReader.NoteObject(package3, source);
						value = package3;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.title = a;
					}
					continue;
				}
			case 4:
				{
					if (value == null)
					{
						Package package4 = new Package();
						ProtoReader.NoteObject(package4, source);
						value = package4;
					}

					string[] array = value.levelSceneTitle;
					string[] array2;
					List<string> list = new List<string>();
					num = source.FieldNumber;
					do
					{
						// Unlike the single strings, list entries are added even when ReadString
						// returns null, so the result can hold null entries.
						list.Add(source.ReadString());
					}
					while (source.TryReadFieldHeader(num));

					string[] array3 = array;
					int num2;
					if (array == null)
					{
						num2 = 0;
					}
					else
					{
						num2 = array3.Length;
					}
					num = num2;
					array2 = new string[num2 + list.Count];
					if (num != 0)
					{
						array.CopyTo(array2, 0);
					}
					list.CopyTo(array2, num);
					array2 = array2;
					if (array2 != null)
					{
						value.levelSceneTitle = array2;
					}
					continue;
				}
			case 5:
				{
					if (value == null)
					{
						Package package5 = new Package();
						ProtoReader.NoteObject(package5, source);
						value = package5;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.description = a;
					}
					continue;
				}
			case 6:
				{
					if (value == null)
					{
						Package package6 = new Package();
						ProtoReader.NoteObject(package6, source);
						value = package6;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.unlockDescription = a;
					}
					continue;
				}
			case 7:
				{
					if (value == null)
					{
						Package package7 = new Package();
						ProtoReader.NoteObject(package7, source);
						value = package7;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.releaseVersion = a;
					}
					continue;
				}
			case 8:
				{
					if (value == null)
					{
						Package package8 = new Package();
						ProtoReader.NoteObject(package8, source);
						value = package8;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.packCategory = a;
					}
					continue;
				}
			case 9:
				{
					if (value == null)
					{
						Package package9 = new Package();
						ProtoReader.NoteObject(package9, source);
						value = package9;
					}

					b = source.ReadBoolean();
					value.onSale = b;
					continue;
				}
			case 10:
				{
					if (value == null)
					{
						Package package10 = new Package();
						ProtoReader.NoteObject(package10, source);
						value = package10;
					}

					b = source.ReadBoolean();
					value.onLive = b;
					continue;
				}
			case 11:
				{
					if (value == null)
					{
						Package package11 = new Package();
						ProtoReader.NoteObject(package11, source);
						value = package11;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.color = a;
					}
					continue;
				}
			case 12:
				{
					if (value == null)
					{
						Package package12 = new Package();
						ProtoReader.NoteObject(package12, source);
						value = package12;
					}

					Level[] array3 = value.levels;
					Level[] array4;
					List<Level> list2 = new List<Level>();
					num = source.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(source);
						// Each level is read into a fresh object (null), so repeated entries never
						// merge into one another. The sub-item token bounds the read to that
						// entry's length prefix.
						Level level = Read((Level)null, source);
						ProtoReader.EndSubItem(token, source);
						list2.Add(level);
					}
					while (source.TryReadFieldHeader(num));

					Level[] array5 = array3;
					int num3;
					if (array3 == null)
					{
						num3 = 0;
					}
					else
					{
						num3 = array5.Length;
					}
					num = num3;
					array4 = new Level[num3 + list2.Count];
					if (num != 0)
					{
						array3.CopyTo(array4, 0);
					}
					list2.CopyTo(array4, num);
					array4 = array4;
					if (array4 != null)
					{
						value.levels = array4;
					}
					continue;
				}
			case 13:
				{
					if (value == null)
					{
						Package package13 = new Package();
						ProtoReader.NoteObject(package13, source);
						value = package13;
					}

					b = source.ReadBoolean();
					value.isOpen = b;
					continue;
				}
			case 14:
				{
					if (value == null)
					{
						Package package14 = new Package();
						ProtoReader.NoteObject(package14, source);
						value = package14;
					}

					int num2 = source.ReadInt32();
					value.unlockLevelNumber = num2;
					continue;
				}
			case 100:
				{
					if (value == null)
					{
						Package package15 = new Package();
						ProtoReader.NoteObject(package15, source);
						value = package15;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.key = a;
					}
					continue;
				}
			}
			if (value == null)
			{
				Package package16 = new Package();
				ProtoReader.NoteObject(package16, source);
				value = package16;
			}

			source.SkipField();
		}

		if (value == null)
		{
			Package package17 = new Package();
			ProtoReader.NoteObject(package17, source);
			value = package17;
		}

		return value;
	}

	private static void Write(Root value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(Root))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Root), type);
		}

		// Root's savedata, packs and walls are each nested messages in length-delimited field 1, 2
		// and 3 respectively.
		GameData savedata = value.savedata;
		SubItemToken token;
		if (savedata != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
			token = ProtoWriter.StartSubItem(savedata, dest);
			Write(savedata, dest);
			ProtoWriter.EndSubItem(token, dest);
		}

		Package[] packs = value.packs;
		if (packs != null)
		{
			foreach (Package package in packs)
			{
				if (package != null)
				{
					ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
					token = ProtoWriter.StartSubItem(package, dest);
					Write(package, dest);
					ProtoWriter.EndSubItem(token, dest);
				}
			}
		}

		Wall[] walls = value.walls;
		if (walls != null)
		{
			foreach (Wall wall in walls)
			{
				if (wall != null)
				{
					ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
					token = ProtoWriter.StartSubItem(wall, dest);
					Write(wall, dest);
					ProtoWriter.EndSubItem(token, dest);
				}
			}
		}
	}

	private static Root Read(Root value, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				{
					if (value == null)
					{
						Root root = new Root();
						ProtoReader.NoteObject(root, source);
						value = root;
					}

					// Unlike the repeated fields, savedata is merged into the existing object when
					// one is present, so a repeated field 1 overlays onto the same GameData
					// instead of replacing it.
					GameData savedata = value.savedata;
					SubItemToken token = ProtoReader.StartSubItem(source);
					GameData gameData = Read(savedata, source);
					ProtoReader.EndSubItem(token, source);
					GameData gameData2 = gameData;
					if (gameData2 != null)
					{
						value.savedata = gameData2;
					}
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						Root root2 = new Root();
						ProtoReader.NoteObject(root2, source);
						value = root2;
					}

					Package[] array = value.packs;
					Package[] array2;
					List<Package> list = new List<Package>();
					num = source.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(source);
						Package package = Read((Package)null, source);
						ProtoReader.EndSubItem(token, source);
						list.Add(package);
					}
					while (source.TryReadFieldHeader(num));

					Package[] array3 = array;
					int num2;
					if (array == null)
					{
						num2 = 0;
					}
					else
					{
						num2 = array3.Length;
					}
					num = num2;
					array2 = new Package[num2 + list.Count];
					if (num != 0)
					{
						array.CopyTo(array2, 0);
					}
					list.CopyTo(array2, num);
					array2 = array2;
					if (array2 != null)
					{
						value.packs = array2;
					}
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						Root root3 = new Root();
						ProtoReader.NoteObject(root3, source);
						value = root3;
					}

					Wall[] array4 = value.walls;
					Wall[] array5;
					List<Wall> list2 = new List<Wall>();
					num = source.FieldNumber;
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(source);
						Wall wall = Read((Wall)null, source);
						ProtoReader.EndSubItem(token, source);
						list2.Add(wall);
					}
					while (source.TryReadFieldHeader(num));

					Wall[] array6 = array4;
					int num3;
					if (array4 == null)
					{
						num3 = 0;
					}
					else
					{
						num3 = array6.Length;
					}
					num = num3;
					array5 = new Wall[num3 + list2.Count];
					if (num != 0)
					{
						array4.CopyTo(array5, 0);
					}
					list2.CopyTo(array5, num);
					array5 = array5;
					if (array5 != null)
					{
						value.walls = array5;
					}
					continue;
				}
			}

			if (value == null)
			{
				Root root4 = new Root();
				ProtoReader.NoteObject(root4, source);
				value = root4;
			}

			source.SkipField();
		}

		if (value == null)
		{
			Root root5 = new Root();
			ProtoReader.NoteObject(root5, source);
			value = root5;
		}

		return value;
	}

	/// <summary>
	/// Wall's field numbers differ from Level's. Here walls is 4 and blocks is 5, whereas Level
	/// uses 5 and 6, so the two types' streams are not interchangeable.
	/// </summary>
	private static void Write(Wall value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(Wall))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Wall), type);
		}

		int num = value.num;
		if (num != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
			ProtoWriter.WriteInt32(num, dest);
		}

		int width = value.width;
		if (width != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
			ProtoWriter.WriteInt32(width, dest);
		}

		int height = value.height;
		if (height != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
			ProtoWriter.WriteInt32(height, dest);
		}

		byte[][] walls = value.walls;
		if (walls != null)
		{
			foreach (byte[] array in walls)
			{
				if (array != null)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoWriter.WriteBytes(array, dest);
				}
			}
		}

		int[] blocks = value.blocks;
		if (blocks != null)
		{
			foreach (int num2 in blocks)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
				ProtoWriter.WriteInt32(num2, dest);
			}
		}

		string key = value.key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(key, dest);
		}
	}

	private static Wall Read(Wall value, ProtoReader source)
	{
		int num;
		while ((num = source.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				{
					if (value == null)
					{
						Wall wall = new Wall();
						ProtoReader.NoteObject(wall, source);
						value = wall;
					}

					int num2 = source.ReadInt32();
					value.num = num2;
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						Wall wall2 = new Wall();
						ProtoReader.NoteObject(wall2, source);
						value = wall2;
					}

					int num2 = source.ReadInt32();
					value.width = num2;
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						Wall wall3 = new Wall();
						ProtoReader.NoteObject(wall3, source);
						value = wall3;
					}

					int num2 = source.ReadInt32();
					value.height = num2;
					continue;
				}
			case 4:
				{
					if (value == null)
					{
						Wall wall4 = new Wall();
						ProtoReader.NoteObject(wall4, source);
						value = wall4;
					}

					byte[][] array = value.walls;
					byte[][] array2;
					List<byte[]> list = new List<byte[]>();
					int num2 = source.FieldNumber;
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(num2));

					byte[][] array3 = array;
					int num3;
					if (array == null)
					{
						num3 = 0;
					}
					else
					{
						num3 = array3.Length;
					}
					num2 = num3;
					array2 = new byte[num3 + list.Count][];
					if (num2 != 0)
					{
						array.CopyTo(array2, 0);
					}
					list.CopyTo(array2, num2);
					array2 = array2;
					if (array2 != null)
					{
						value.walls = array2;
					}
					continue;
				}
			case 5:
				{
					if (value == null)
					{
						Wall wall5 = new Wall();
						ProtoReader.NoteObject(wall5, source);
						value = wall5;
					}

					int[] array4 = value.blocks;
					int[] array5;
					List<int> list2 = new List<int>();
					int num2;

					// As with Level.blocks, both packed and unpacked encodings are accepted here,
					// though Write only emits unpacked entries.
					if (source.WireType != WireType.String)
					{
						num2 = source.FieldNumber;
						do
						{
							list2.Add(source.ReadInt32());
						}
						while (source.TryReadFieldHeader(num2));
					}
					else
					{
						SubItemToken subItemToken = ProtoReader.StartSubItem(source);
						while (ProtoReader.HasSubValue(WireType.Variant, source))
						{
							list2.Add(source.ReadInt32());
						}
						ProtoReader.EndSubItem(subItemToken, source);
					}

					int[] array6 = array4;
					int num4;
					if (array4 == null)
					{
						num4 = 0;
					}
					else
					{
						num4 = array6.Length;
					}
					num2 = num4;
					array5 = new int[num4 + list2.Count];
					if (num2 != 0)
					{
						array4.CopyTo(array5, 0);
					}
					list2.CopyTo(array5, num2);
					array5 = array5;
					if (array5 != null)
					{
						value.blocks = array5;
					}
					continue;
				}
			case 100:
				{
					if (value == null)
					{
						Wall wall6 = new Wall();
						ProtoReader.NoteObject(wall6, source);
						value = wall6;
					}

					string a = source.ReadString();
					if (a != null)
					{
						value.key = a;
					}
					continue;
				}
			}
			if (value == null)
			{
				Wall wall7 = new Wall();
				ProtoReader.NoteObject(wall7, source);
				value = wall7;
			}

			source.SkipField();
		}

		if (value == null)
		{
			Wall wall8 = new Wall();
			ProtoReader.NoteObject(wall8, source);
			value = wall8;
		}

		return value;
	}

	/// <summary>
	/// Returns -1 for any type not listed, which tells the TypeModel that this model does not
	/// handle it.
	/// </summary>
	protected override int GetKeyImpl(Type type)
	{
		return Array.IndexOf(knownTypes, type);
	}

	/// <summary>
	/// Dispatches on the index that GetKeyImpl returns; an unknown key writes nothing and returns
	/// without error.
	/// </summary>
	protected override void Serialize(int key, object value, ProtoWriter dest)
	{
		switch (key)
		{
		case 0:
			Write((GameData)value, dest);
			return;
		case 1:
			Write((Level)value, dest);
			return;
		case 2:
			Write((Package)value, dest);
			return;
		case 3:
			Write((Root)value, dest);
			return;
		case 4:
			Write((Wall)value, dest);
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Uses the same index order as Serialize; an unknown key yields null. A non-null value passed
	/// in is filled in place rather than replaced.
	/// </summary>
	protected override object Deserialize(int key, object value, ProtoReader source)
	{
		switch (key)
		{
		case 0:
			return Read((GameData)value, source);
		case 1:
			return Read((Level)value, source);
		case 2:
			return Read((Package)value, source);
		case 3:
			return Read((Root)value, source);
		case 4:
			return Read((Wall)value, source);
		default:
			return null;
		}
	}
}
