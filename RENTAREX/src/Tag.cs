/*
 * Loads the tag dictionary once, when the type is first used, from a tab-separated resource
 * embedded in the assembly. Each line becomes an Info that holds its group, element, packed VR
 * codes and description.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RENTAREX {
	public static partial class Tag {
		/// <summary>
		/// The data dictionary, keyed like Tag.Identifier (element in the high half, group in the low
		/// half). Read once from the embedded Tags.tsv: one line per tag, "GGGGEEEE", VR codes, description.
		/// </summary>
		public static readonly Dictionary<uint, Info> Tags = ReadTags();

		private static Dictionary<uint, Info> ReadTags() {
			var tags = new Dictionary<uint, Info>();
			using(var reader = new StreamReader(typeof(Tag).Assembly.GetManifestResourceStream("RENTAREX.Tags.tsv"))) {
				string line;
				while((line = reader.ReadLine()) != null) {
					string[] fields = line.Split('\t');
					// The hex field is group then element, so "00100020" gives group 0x0010,
					// element 0x0020 and dictionary key 0x00200010.
					uint tag = Convert.ToUInt32(fields[0], 16);
					var info = new Info((ushort)(tag >> 16), (ushort)tag, fields[1], fields[2]);
					// If a tag appears twice, the later line replaces the earlier one.
					tags[(uint)info.Element << 16 | info.Group] = info;
				}
			}
			return tags;
		}

		public struct Info {
			public readonly ushort Group;
			public readonly ushort Element;
			public readonly ushort[] ValidVRs;
			public readonly string Description;
			/// <summary>
			/// Unlike the dictionary key, this puts the group in the high half.
			/// </summary>
			public uint Tag => (uint)Group << 16 | Element;
			/// <summary>
			/// The first listed VR is the default, or 0 when none are given.
			/// </summary>
			public ushort DefaultVR => ValidVRs != null && ValidVRs.Length > 0 ? ValidVRs[0] : (ushort)0;
			public Info(ushort group, ushort element, string validVRs, string description) {
				this.Group = group;
				this.Element = element;
				if(validVRs != null) {
					if(validVRs.Length % 2 == 0) {
						ValidVRs = new ushort[validVRs.Length / 2];
						for(int i = 0; i < ValidVRs.Length; i++) {
							int j = i * 2;
							// Each two-character code is packed with the first character in the
							// low byte and the second in the high byte; the byte casts keep only
							// the low 8 bits of each character.
							ValidVRs[i] = (ushort)((byte)validVRs[j + 1] << 8 | (byte)validVRs[j + 0]);
						}
					} else {
						throw new Exception("validVRs must have an even length.");
					}
				} else {
					ValidVRs = null;
				}
				this.Description = description;
			}
		}
	}
}
