// Stand-in for the Spine runtime's skeleton data (a renderer, not rebuilt): skins, slots and attachments as plain data the game fills and reads, read from the slots and skins of a Spine JSON file; written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace Spine
{
	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[4];
		public int Count;

		public void Add(T item)
		{
			if (Count == Items.Length) Array.Resize(ref Items, Count * 2);
			Items[Count++] = item;
		}

		public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public abstract class Attachment
	{
		public string Name { get; }
		protected Attachment(string name) { Name = name ?? throw new ArgumentNullException("name"); }
		public override string ToString() { return Name; }
	}

	public class RegionAttachment : Attachment
	{
		public RegionAttachment(string name) : base(name) { }
	}

	public class Skin
	{
		public struct AttachmentKeyTuple : IEquatable<AttachmentKeyTuple>
		{
			public readonly int slotIndex;
			public readonly string name;
			public AttachmentKeyTuple(int slotIndex, string name) { this.slotIndex = slotIndex; this.name = name; }
			public bool Equals(AttachmentKeyTuple o) { return slotIndex == o.slotIndex && name == o.name; }
			public override bool Equals(object o) { return o is AttachmentKeyTuple k && Equals(k); }
			public override int GetHashCode() { return slotIndex * 397 ^ (name == null ? 0 : name.GetHashCode()); }
		}

		public string Name { get; private set; }
		public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();

		public Skin(string name) { Name = name ?? throw new ArgumentNullException("name"); }

		public Attachment GetAttachment(int slotIndex, string name)
		{
			Attachments.TryGetValue(new AttachmentKeyTuple(slotIndex, name), out Attachment a);
			return a;
		}

		public void FindNamesForSlot(int slotIndex, List<string> names)
		{
			if (names == null) throw new ArgumentNullException("names");
			foreach (AttachmentKeyTuple key in Attachments.Keys)
				if (key.slotIndex == slotIndex) names.Add(key.name);
		}

		// Spine's rule when the skin changes: slots showing an attachment of the old skin take the new skin's one of the same name.
		internal void AttachAll(Skeleton skeleton, Skin oldSkin)
		{
			foreach (KeyValuePair<AttachmentKeyTuple, Attachment> e in oldSkin.Attachments)
			{
				if (e.Key.slotIndex >= skeleton.slots.Count) continue;
				Slot slot = skeleton.slots.Items[e.Key.slotIndex];
				if (slot.attachment != e.Value) continue;
				Attachment a = GetAttachment(e.Key.slotIndex, e.Key.name);
				if (a != null) slot.attachment = a;
			}
		}

		public override string ToString() { return Name; }
	}

	public class SlotData
	{
		public readonly int index;
		public string name;
		public string attachmentName;
		public float R = 1, G = 1, B = 1, A = 1;

		public SlotData(int index, string name)
		{
			this.index = index;
			this.name = name ?? throw new ArgumentNullException("name");
		}

		public string AttachmentName { get { return attachmentName; } set { attachmentName = value; } }
	}

	public class Slot
	{
		public readonly SlotData data;
		public readonly Skeleton skeleton;
		public Attachment attachment;
		public float R, G, B, A;

		public Slot(SlotData data, Skeleton skeleton)
		{
			this.data = data ?? throw new ArgumentNullException("data");
			this.skeleton = skeleton;
			SetToSetupPose();
		}

		public SlotData Data { get { return data; } }
		public Attachment Attachment { get { return attachment; } set { attachment = value; } }

		public void SetToSetupPose()
		{
			R = data.R; G = data.G; B = data.B; A = data.A;
			attachment = string.IsNullOrEmpty(data.attachmentName) ? null : skeleton.GetAttachment(data.index, data.attachmentName);
		}

		public override string ToString() { return data.name; }
	}

	public class Animation
	{
		public string Name { get; private set; }
		public float Duration;
		public Animation(string name, float duration) { Name = name ?? throw new ArgumentNullException("name"); Duration = duration; }
		public override string ToString() { return Name; }
	}

	public class SkeletonData
	{
		public ExposedList<SlotData> Slots { get; } = new ExposedList<SlotData>();
		public ExposedList<Skin> Skins { get; } = new ExposedList<Skin>();
		public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
		public Skin DefaultSkin;

		public SkeletonData()
		{
			// Here the default skin always exists and comes first in Skins, even when the file
			// lists no "default" skin. Spine's reader leaves DefaultSkin null in that case.
			DefaultSkin = new Skin("default");
			Skins.Add(DefaultSkin);
		}

		public Skin FindSkin(string skinName)
		{
			if (skinName == null) throw new ArgumentNullException("skinName");
			foreach (Skin s in Skins) if (s.Name == skinName) return s;
			return null;
		}

		public Animation FindAnimation(string animationName)
		{
			if (animationName == null) throw new ArgumentNullException("animationName");
			foreach (Animation a in Animations) if (a.Name == animationName) return a;
			return null;
		}
	}

	public class Skeleton
	{
		public SkeletonData data;
		public ExposedList<Slot> slots = new ExposedList<Slot>();
		Skin skin;

		public Skeleton(SkeletonData data)
		{
			this.data = data ?? throw new ArgumentNullException("data");
			// Only slots are built here, whereas Spine's Skeleton also builds bones, draw order
			// and constraints from the data.
			foreach (SlotData sd in data.Slots) slots.Add(new Slot(sd, this));
		}

		public SkeletonData Data { get { return data; } }
		public Skin Skin { get { return skin; } }

		public void SetSkin(Skin newSkin)
		{
			if (newSkin != null)
			{
				if (skin != null) newSkin.AttachAll(this, skin);
				else
					for (int i = 0; i < slots.Count; i++)
					{
						Slot slot = slots.Items[i];
						if (string.IsNullOrEmpty(slot.data.attachmentName)) continue;
						Attachment a = newSkin.GetAttachment(i, slot.data.attachmentName);
						if (a != null) slot.attachment = a;
					}
			}
			skin = newSkin;
		}

		public Attachment GetAttachment(int slotIndex, string attachmentName)
		{
			Attachment a = skin == null ? null : skin.GetAttachment(slotIndex, attachmentName);
			if (a == null && data.DefaultSkin != null) a = data.DefaultSkin.GetAttachment(slotIndex, attachmentName);
			return a;
		}
	}

	// Reads what the stand-in keeps of a Spine JSON skeleton file (3.6 form): the slots (name, setup attachment)
	// and the skins (skin -> slot -> attachment key -> map, whose "name" defaults to the key). Colours, bones, meshes and animations are not kept.
	internal static class SkeletonJson
	{
		internal static SkeletonData ReadSkeletonData(string json)
		{
			SkeletonData data = new SkeletonData();
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement, list;
				if (root.TryGetProperty("slots", out list))
					foreach (JsonElement map in list.EnumerateArray())
					{
						SlotData slot = new SlotData(data.Slots.Count, map.GetProperty("name").GetString());
						slot.attachmentName = GetString(map, "attachment", null);
						data.Slots.Add(slot);
					}
				if (root.TryGetProperty("skins", out list))
					foreach (JsonProperty skinMap in list.EnumerateObject())
					{
						Skin skin = skinMap.Name == "default" ? data.DefaultSkin : new Skin(skinMap.Name);
						foreach (JsonProperty slotMap in skinMap.Value.EnumerateObject())
						{
							int slotIndex = -1;
							foreach (SlotData slot in data.Slots) if (slot.name == slotMap.Name) slotIndex = slot.index;
							if (slotIndex < 0) throw new Exception("Slot not found: " + slotMap.Name);
							foreach (JsonProperty entry in slotMap.Value.EnumerateObject())
								skin.Attachments[new Skin.AttachmentKeyTuple(slotIndex, entry.Name)] = new RegionAttachment(GetString(entry.Value, "name", entry.Name));
						}
						if (skin != data.DefaultSkin) data.Skins.Add(skin);
					}
			}
			return data;
		}

		static string GetString(JsonElement map, string name, string defaultValue)
		{
			return map.TryGetProperty(name, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}
	}
}
