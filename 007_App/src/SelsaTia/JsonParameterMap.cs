/*
 * Maps JSON to a byte layout through Newtonsoft.Json: each Parameter carries a name, a type string
 * and an attribute. After reading, each Parameter derives its element size, count and byte size
 * from its type. The map then lays the parameters end to end, setting each offset to the running
 * total of earlier sizes plus paddings. It rejects the map when that total exceeds the declared
 * size. Json.NET finishes each nested Parameter, callbacks included, before the map's own callback
 * runs, so the sizes exist when offsets are summed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace SelsaTia {
	[Obfuscation(Exclude = true)]
	public class JsonParameterMap {
		public class Parameter {
			[JsonProperty("name", Order = 1, Required = Required.Always)]
			public string FullName {
				get;
				private set;
			}

			[JsonProperty("type", Order = 2, Required = Required.Always)]
			public string Type {
				get;
				private set;
			}

			[JsonProperty("attr", Order = 3, Required = Required.Always)]
			public string Attr {
				get;
				private set;
			}

			/// <summary>
			/// Offset is computed, not taken from the input: the map's deserialization pass
			/// overwrites it for every parameter, and it is still written out on serialization.
			/// </summary>
			[JsonProperty("offset", Order = 4)]
			public int Offset {
				get;
				set;
			}

			public bool ShouldDeserializeOffset() {
				return false;
			}

			[JsonProperty("padding", Order = 5, Required = Required.Default)]
			public int Padding {
				get;
				set;
			}

			/// <summary>
			/// Padding is written only when non-zero and stays 0 when absent from the input.
			/// </summary>
			public bool ShouldSerializePadding() {
				return this.Padding != 0;
			}

			[JsonIgnore]
			public int ElementSize {
				get;
				private set;
			}

			[JsonIgnore]
			public int ElementCount {
				get;
				private set;
			}

			[JsonIgnore]
			public int Size {
				get;
				private set;
			}

			private Parameter() {
				this.Padding = 0;
			}

			[OnDeserialized]
			private void SetValuesOnDeserialized(StreamingContext context) {
				// The switch matches the type without its bracketed length, so "blob.uint8.x[16]"
				// matches blob.uint8.x. An unlisted base type throws, which fails the whole read.
				string baseType = JsonParameterMap.Parameter.BaseType(this.Type);
				switch (baseType) {
				case "int32.d":
				case "int32.x":
				case "uint32.d":
				case "uint32.x":
					this.ElementSize = 4;
					this.ElementCount = 1;
					break;
				case "int16.d":
				case "int16.x":
				case "uint16.d":
				case "uint16.x":
					this.ElementSize = 2;
					this.ElementCount = 1;
					break;
				case "int8.d":
				case "int8.x":
				case "uint8.d":
				case "uint8.x":
				case "bool":
					this.ElementSize = 1;
					this.ElementCount = 1;
					break;
				case "blob.uint32.x":
					this.ElementSize = 4;
					this.ElementCount = JsonParameterMap.Parameter.ArrayLength(this.Type);
					break;
				case "string.utf16":
				case "blob.uint16.x":
					this.ElementSize = 2;
					this.ElementCount = JsonParameterMap.Parameter.ArrayLength(this.Type);
					break;
				case "string.ascii":
				case "blob.uint8.x":
					this.ElementSize = 1;
					this.ElementCount = JsonParameterMap.Parameter.ArrayLength(this.Type);
					break;
				case "link":
					// A link occupies no bytes, so it adds only its padding to the running offset.
					this.ElementSize = 0;
					this.ElementCount = 1;
					break;
				default:
					throw new Exception("Unknown type : " + this.Type);
				}
				// For example, blob.uint16.x[8] gives 2 × 8 = 16 bytes.
				this.Size = this.ElementCount * this.ElementSize;
			}

			public static string BaseType(string type) {
				// A string with no bracket, or with one at position 0, is returned whole.
				return (type.IndexOf('[') <= 0) ? type.ToString() : type.Substring(0, type.IndexOf('['));
			}

			public static int ArrayLength(string type) {
				int open = type.IndexOf('[');
				int close = type.IndexOf(']');
				// A missing closing bracket, or one at index 0 or 1, yields 0, as does text that
				// does not parse. For "blob.uint8.x[16]" the text between the brackets is "16".
				if (close - 1 < 1) {
					return 0;
				}
				int length;
				if (int.TryParse(type.Substring(open + 1, close - open - 1), out length)) {
					return length;
				}
				return 0;
			}
		}

		[JsonProperty("parameters", Order = 100, Required = Required.Always)]
		public List<JsonParameterMap.Parameter> Parameters;

		[JsonProperty("revision", Order = 1, Required = Required.Always)]
		public int FormatRevision {
			get;
			set;
		}

		[JsonProperty("size", Order = 2, Required = Required.Always)]
		public int Size {
			get;
			set;
		}

		[JsonProperty("group_order", Order = 3, Required = Required.Default)]
		public string[] GroupOrder {
			get;
			set;
		}

		public bool ShouldSerializeGroupOrder() {
			return this.GroupOrder != null && this.GroupOrder.Length > 0;
		}

		private JsonParameterMap() {
			this.Size = 0;
			this.Parameters = new List<JsonParameterMap.Parameter>();
		}

		[OnDeserialized]
		private void SetValuesOnDeserialized(StreamingContext context) {
			int offset = 0;
			foreach (JsonParameterMap.Parameter parameter in this.Parameters) {
				// With a uint16.x of padding 2 followed by a blob.uint8.x[16], the offsets are 0
				// and 4 and the total is 20. Size must then be at least 20, and a larger Size is
				// accepted.
				parameter.Offset = offset;
				offset += parameter.Size + parameter.Padding;
			}
			if (offset > this.Size) {
				throw new Exception("Size is incorrect");
			}
		}
	}
}
