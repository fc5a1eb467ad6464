/*
 * Encodes and decodes five data types (GameData, Level, Package, Root and Wall) in the protocol
 * buffers wire format through protobuf-net, using explicit field-by-field code. The base TypeModel
 * turns a type into a key with GetKeyImpl, which returns the type's index in knownTypes. It then
 * calls Serialize or Deserialize with that key, and both dispatch to the matching static Write or
 * Read overload. Root is the outermost message: it nests GameData, Package and Wall as
 * length-prefixed sub-messages, and Package nests Level the same way. Write omits zero, false and
 * null values, and Read merges into an existing instance when one is passed in.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
namespace Data;

public sealed class DataBuilder : TypeModel
{
	public DataBuilder()
	{
	}

	/// <summary>
	/// The position of each type in this array is its key, and the switches in Serialize and
	/// Deserialize rely on that order. For example, typeof(Package) maps to key 2, which selects
	/// Write(Package) and Read(Package). Reordering or inserting entries without updating both
	/// switches would send objects to the wrong reader or writer.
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
	/// GameData has a single field, number 100, written as a length-delimited string. A null key
	/// writes nothing, so the message is empty. When this is nested, the caller has already opened
	/// the sub-item and closes it afterwards.
	/// </summary>
	private static void Write(GameData value, ProtoWriter dest)
	{
		Type type = value.GetType();
		// Only the exact declared type is accepted. A subclass is rejected because only the
		// declared fields would be written.
		if (type != typeof(GameData))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(GameData), type);
		}

		string key = value.key;
		if (key != null)
		{
			ProtoWriter.WriteFieldHeader(100, WireType.String, dest);
			ProtoWriter.WriteString(key, dest);
		}
	}

	/// <summary>
	/// Reads field headers until ReadFieldHeader returns 0, which marks the end of the message or
	/// of the current sub-item. When value is null, an instance is created the first time any field
	/// arrives and is registered with the reader through NoteObject.
	/// </summary>
	private static GameData Read(GameData value, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			if (field != 100)
			{
				// An unknown field still forces an instance to exist before its data is skipped,
				// so a message that holds only unknown fields still produces an object.
				if (value == null)
				{
					value = new GameData();
					ProtoReader.NoteObject(value, source);
				}
				source.SkipField();
			}
			else
			{
				if (value == null)
				{
					value = new GameData();
					ProtoReader.NoteObject(value, source);
				}

				string text = source.ReadString();
				// A null result from ReadString leaves any key already on a passed-in instance
				// unchanged.
				if (text != null)
				{
					value.key = text;
				}
			}
		}

		// An empty message still yields a new GameData, so this method never returns null.
		if (value == null)
		{
			value = new GameData();
			ProtoReader.NoteObject(value, source);
		}

		return value;
	}

	/// <summary>
	/// A Level is written as fields 1–8 plus key 100. A zero int, false bool or null array is left
	/// out entirely, so after a read those members keep whatever the target instance already holds.
	/// </summary>
	private static void Write(Level value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(Level))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Level), type);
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

		byte[][] flows = value.flows;
		if (flows != null)
		{
			// Each non-null inner array becomes its own field 4 entry, and null entries are
			// dropped. A round trip of {a, null, b} therefore comes back as {a, b}.
			foreach (byte[] flow in flows)
			{
				if (flow != null)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoWriter.WriteBytes(flow, dest);
				}
			}
		}

		byte[][] walls = value.walls;
		if (walls != null)
		{
			foreach (byte[] wall in walls)
			{
				if (wall != null)
				{
					ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
					ProtoWriter.WriteBytes(wall, dest);
				}
			}
		}

		int[] blocks = value.blocks;
		if (blocks != null)
		{
			// Blocks are written unpacked, with one header and one varint per element, zeros
			// included. For example, {0, 5} produces two field 6 entries.
			foreach (int block in blocks)
			{
				ProtoWriter.WriteFieldHeader(6, WireType.Variant, dest);
				ProtoWriter.WriteInt32(block, dest);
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
			foreach (byte[] artWall in artWalls)
			{
				if (artWall != null)
				{
					ProtoWriter.WriteFieldHeader(8, WireType.String, dest);
					ProtoWriter.WriteBytes(artWall, dest);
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
	/// Each case handles one field number and continues the loop. Any field number not listed falls
	/// out of the switch to the shared skip code below.
	/// </summary>
	private static Level Read(Level value, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					value.num = source.ReadInt32();
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					value.width = source.ReadInt32();
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					value.height = source.ReadInt32();
					continue;
				}
			case 4:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					// TryReadFieldHeader consumes the next header only when it carries the same
					// field number. This lets a run of adjacent field 4 entries be collected in
					// one pass. The run is appended after any existing entries rather than
					// replacing them, so 2 existing plus 3 read gives 5. Runs separated by other
					// fields are each appended in order.
					byte[][] flows = value.flows;
					List<byte[]> list = new List<byte[]>();
					do
					{
						// Passing null to AppendBytes makes each entry a fresh array rather than
						// extending an earlier one.
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(field));

					int length = flows == null ? 0 : flows.Length;
					byte[][] merged = new byte[length + list.Count][];
					if (length != 0)
					{
						flows.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.flows = merged;
					continue;
				}
			case 5:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					byte[][] walls = value.walls;
					List<byte[]> list = new List<byte[]>();
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(field));

					int length = walls == null ? 0 : walls.Length;
					byte[][] merged = new byte[length + list.Count][];
					if (length != 0)
					{
						walls.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.walls = merged;
					continue;
				}
			case 6:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					int[] blocks = value.blocks;
					List<int> list = new List<int>();

					// Both encodings of a repeated int are accepted. A Variant wire type means one
					// header per value. A String wire type means a packed block of back-to-back
					// varints, read until HasSubValue reports the block's end.
					if (source.WireType != WireType.String)
					{
						do
						{
							list.Add(source.ReadInt32());
						}
						while (source.TryReadFieldHeader(field));
					}
					else
					{
						SubItemToken subItemToken = ProtoReader.StartSubItem(source);
						while (ProtoReader.HasSubValue(WireType.Variant, source))
						{
							list.Add(source.ReadInt32());
						}
						ProtoReader.EndSubItem(subItemToken, source);
					}

					int length = blocks == null ? 0 : blocks.Length;
					int[] merged = new int[length + list.Count];
					if (length != 0)
					{
						blocks.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.blocks = merged;
					continue;
				}
			case 7:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					value.isArtLevel = source.ReadBoolean();
					continue;
				}
			case 8:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					byte[][] artWalls = value.artWalls;
					List<byte[]> list = new List<byte[]>();
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(field));

					int length = artWalls == null ? 0 : artWalls.Length;
					byte[][] merged = new byte[length + list.Count][];
					if (length != 0)
					{
						artWalls.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.artWalls = merged;
					continue;
				}
			case 100:
				{
					if (value == null)
					{
						value = new Level();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.key = text;
					}
					continue;
				}
			}
			// Field numbers that no case handles arrive here. The instance is still created before
			// the field's data is discarded.
			if (value == null)
			{
				value = new Level();
				ProtoReader.NoteObject(value, source);
			}

			source.SkipField();
		}

		if (value == null)
		{
			value = new Level();
			ProtoReader.NoteObject(value, source);
		}

		return value;
	}

	/// <summary>
	/// Package strings are written only when non-null, and the two flags only when true. Levels are
	/// nested as length-prefixed sub-messages under field 12.
	/// </summary>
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
			// Null entries in levelSceneTitle are dropped, so the array that is read back can be
			// shorter and its indexes shifted.
			foreach (string sceneTitle in levelSceneTitle)
			{
				if (sceneTitle != null)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoWriter.WriteString(sceneTitle, dest);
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
			foreach (Level level in levels)
			{
				if (level != null)
				{
					// A sub-message needs a String wire type header, then a StartSubItem and
					// EndSubItem pair around the nested Write. The pair must be closed before the
					// next field is written so that the length prefix is correct.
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
	/// Same pattern as Read(Level). Scalar fields overwrite the current value, and repeated fields
	/// append to it.
	/// </summary>
	private static Package Read(Package value, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					value.num = source.ReadInt32();
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.name = text;
					}
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.title = text;
					}
					continue;
				}
			case 4:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string[] levelSceneTitle = value.levelSceneTitle;
					List<string> list = new List<string>();
					do
					{
						// This reader keeps every string it reads, with no null filter, unlike the
						// single-string fields.
						list.Add(source.ReadString());
					}
					while (source.TryReadFieldHeader(field));

					int length = levelSceneTitle == null ? 0 : levelSceneTitle.Length;
					string[] merged = new string[length + list.Count];
					if (length != 0)
					{
						levelSceneTitle.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.levelSceneTitle = merged;
					continue;
				}
			case 5:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.description = text;
					}
					continue;
				}
			case 6:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.unlockDescription = text;
					}
					continue;
				}
			case 7:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.releaseVersion = text;
					}
					continue;
				}
			case 8:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.packCategory = text;
					}
					continue;
				}
			case 9:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					value.onSale = source.ReadBoolean();
					continue;
				}
			case 10:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					value.onLive = source.ReadBoolean();
					continue;
				}
			case 11:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.color = text;
					}
					continue;
				}
			case 12:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					Level[] levels = value.levels;
					List<Level> list = new List<Level>();
					do
					{
						// Each Level is read into a fresh instance, because null is passed, within
						// the sub-item's bounds. Read(Level) stops at the end of the sub-item, and
						// EndSubItem returns the reader to the outer message. Read(Level) always
						// returns an instance, so the list holds no nulls.
						SubItemToken token = ProtoReader.StartSubItem(source);
						Level level = Read((Level)null, source);
						ProtoReader.EndSubItem(token, source);
						list.Add(level);
					}
					while (source.TryReadFieldHeader(field));

					int length = levels == null ? 0 : levels.Length;
					Level[] merged = new Level[length + list.Count];
					if (length != 0)
					{
						levels.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.levels = merged;
					continue;
				}
			case 13:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					value.isOpen = source.ReadBoolean();
					continue;
				}
			case 14:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					value.unlockLevelNumber = source.ReadInt32();
					continue;
				}
			case 100:
				{
					if (value == null)
					{
						value = new Package();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.key = text;
					}
					continue;
				}
			}
			if (value == null)
			{
				value = new Package();
				ProtoReader.NoteObject(value, source);
			}

			source.SkipField();
		}

		if (value == null)
		{
			value = new Package();
			ProtoReader.NoteObject(value, source);
		}

		return value;
	}

	/// <summary>
	/// The nested GameData goes to field 1, each non-null Package to field 2 and each non-null Wall
	/// to field 3, all as length-prefixed sub-messages.
	/// </summary>
	private static void Write(Root value, ProtoWriter dest)
	{
		Type type = value.GetType();
		if (type != typeof(Root))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Root), type);
		}

		GameData savedata = value.savedata;
		// One token variable is reused, which works only because every StartSubItem is matched by
		// its EndSubItem before the next one starts.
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
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				{
					if (value == null)
					{
						value = new Root();
						ProtoReader.NoteObject(value, source);
					}

					// The existing savedata is passed to Read, so a repeated field 1 merges into
					// the same GameData instead of replacing it. A key from a later entry
					// overwrites an earlier one.
					GameData savedata = value.savedata;
					SubItemToken token = ProtoReader.StartSubItem(source);
					GameData gameData = Read(savedata, source);
					ProtoReader.EndSubItem(token, source);
					if (gameData != null)
					{
						value.savedata = gameData;
					}
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						value = new Root();
						ProtoReader.NoteObject(value, source);
					}

					// Packages read here are appended after any already present on a passed-in
					// Root, following the same merge rule as the repeated fields in Level.
					Package[] packs = value.packs;
					List<Package> list = new List<Package>();
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(source);
						Package package = Read((Package)null, source);
						ProtoReader.EndSubItem(token, source);
						list.Add(package);
					}
					while (source.TryReadFieldHeader(field));

					int length = packs == null ? 0 : packs.Length;
					Package[] merged = new Package[length + list.Count];
					if (length != 0)
					{
						packs.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.packs = merged;
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						value = new Root();
						ProtoReader.NoteObject(value, source);
					}

					Wall[] walls = value.walls;
					List<Wall> list = new List<Wall>();
					do
					{
						SubItemToken token = ProtoReader.StartSubItem(source);
						Wall wall = Read((Wall)null, source);
						ProtoReader.EndSubItem(token, source);
						list.Add(wall);
					}
					while (source.TryReadFieldHeader(field));

					int length = walls == null ? 0 : walls.Length;
					Wall[] merged = new Wall[length + list.Count];
					if (length != 0)
					{
						walls.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.walls = merged;
					continue;
				}
			}

			if (value == null)
			{
				value = new Root();
				ProtoReader.NoteObject(value, source);
			}

			source.SkipField();
		}

		if (value == null)
		{
			value = new Root();
			ProtoReader.NoteObject(value, source);
		}

		return value;
	}

	/// <summary>
	/// Wall uses the same layout as Level without flows, isArtLevel or artWalls. Its field numbers
	/// therefore differ: walls is field 4 and blocks is field 5 here, against 5 and 6 in Level. The
	/// two must not be mixed up.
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
			foreach (byte[] wall in walls)
			{
				if (wall != null)
				{
					ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
					ProtoWriter.WriteBytes(wall, dest);
				}
			}
		}

		int[] blocks = value.blocks;
		if (blocks != null)
		{
			// As in Level, blocks are written unpacked with one header per element, while the
			// reader also accepts the packed form.
			foreach (int block in blocks)
			{
				ProtoWriter.WriteFieldHeader(5, WireType.Variant, dest);
				ProtoWriter.WriteInt32(block, dest);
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
	/// Same merge-and-skip reader as Level, with Wall's numbering: 1–3 are ints, 4 is byte arrays,
	/// 5 is ints and 100 is the key. An empty message still returns a new Wall.
	/// </summary>
	private static Wall Read(Wall value, ProtoReader source)
	{
		int field;
		while ((field = source.ReadFieldHeader()) > 0)
		{
			switch (field)
			{
			case 1:
				{
					if (value == null)
					{
						value = new Wall();
						ProtoReader.NoteObject(value, source);
					}

					value.num = source.ReadInt32();
					continue;
				}
			case 2:
				{
					if (value == null)
					{
						value = new Wall();
						ProtoReader.NoteObject(value, source);
					}

					value.width = source.ReadInt32();
					continue;
				}
			case 3:
				{
					if (value == null)
					{
						value = new Wall();
						ProtoReader.NoteObject(value, source);
					}

					value.height = source.ReadInt32();
					continue;
				}
			case 4:
				{
					if (value == null)
					{
						value = new Wall();
						ProtoReader.NoteObject(value, source);
					}

					byte[][] walls = value.walls;
					List<byte[]> list = new List<byte[]>();
					do
					{
						list.Add(ProtoReader.AppendBytes(null, source));
					}
					while (source.TryReadFieldHeader(field));

					int length = walls == null ? 0 : walls.Length;
					byte[][] merged = new byte[length + list.Count][];
					if (length != 0)
					{
						walls.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.walls = merged;
					continue;
				}
			case 5:
				{
					if (value == null)
					{
						value = new Wall();
						ProtoReader.NoteObject(value, source);
					}

					int[] blocks = value.blocks;
					List<int> list = new List<int>();

					if (source.WireType != WireType.String)
					{
						do
						{
							list.Add(source.ReadInt32());
						}
						while (source.TryReadFieldHeader(field));
					}
					else
					{
						SubItemToken subItemToken = ProtoReader.StartSubItem(source);
						while (ProtoReader.HasSubValue(WireType.Variant, source))
						{
							list.Add(source.ReadInt32());
						}
						ProtoReader.EndSubItem(subItemToken, source);
					}

					int length = blocks == null ? 0 : blocks.Length;
					int[] merged = new int[length + list.Count];
					if (length != 0)
					{
						blocks.CopyTo(merged, 0);
					}
					list.CopyTo(merged, length);
					value.blocks = merged;
					continue;
				}
			case 100:
				{
					if (value == null)
					{
						value = new Wall();
						ProtoReader.NoteObject(value, source);
					}

					string text = source.ReadString();
					if (text != null)
					{
						value.key = text;
					}
					continue;
				}
			}
			if (value == null)
			{
				value = new Wall();
				ProtoReader.NoteObject(value, source);
			}

			source.SkipField();
		}

		if (value == null)
		{
			value = new Wall();
			ProtoReader.NoteObject(value, source);
		}

		return value;
	}

	/// <summary>
	/// Array.IndexOf returns -1 for any type outside knownTypes, which marks the type as one this
	/// model does not handle.
	/// </summary>
	protected override int GetKeyImpl(Type type)
	{
		return Array.IndexOf(knownTypes, type);
	}

	/// <summary>
	/// The key comes from GetKeyImpl. A key outside 0–4 returns without writing anything.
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
	/// value is either null, in which case Read creates an instance, or an existing object whose
	/// fields are merged into. A key outside 0–4 returns null.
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
