/*
 * Builds Pure3D car files in memory for the tests. Car lays out a whole chunk tree with local
 * helpers for numbers, chunks and strings. Compressed and RZ wrap such a file in the two
 * containers the program also reads. Cat joins byte arrays in order and serves all three.
 */
using System;
using System.Linq;
using System.Text;

namespace DalnoZo.Radical.HitAndRun.CarRenamer.Tests
{
	/// <summary>Car files for the tests, spelled out byte by byte as the Pure3D format lays them out.</summary>
	public static class CarFiles
	{
		public static byte[] Cat(params byte[][] Parts)
		{
			return Parts.SelectMany(Part => Part).ToArray();
		}
		
		/// <summary>A plain file holding a car with every chunk that a save renames.</summary>
		public static byte[] Car(string Name, bool BigEndian = false, bool WithPhysics = true, uint FarIndex = 268)
		{
			// Each number becomes 4 bytes, reversed when BigEndian, so one builder gives both byte
			// orders.
			byte[] U(params uint[] Values) => Values.SelectMany(Value => BigEndian ? BitConverter.GetBytes(Value).Reverse() : BitConverter.GetBytes(Value)).ToArray();
			// A chunk header holds its ID, then the size of the header plus its own data, then the
			// size of everything including children. For example, 8 data bytes and one 20-byte
			// child give 20 and 40.
			byte[] C(uint Id, byte[] Data, params byte[][] Children) => Cat(U(Id, 12 + (uint)Data.Length, 12 + (uint)(Data.Length + Children.Sum(Child => Child.Length))), Data, Cat(Children));
			byte[] S(string Text)
			{
				byte[] Bytes = Encoding.ASCII.GetBytes(Text);
				// Pads with zeros to a multiple of 4 and prefixes the padded length as one byte:
				// "car" (3) pads to 4 and gives 5 bytes, and "" gives a lone 0.
				Array.Resize(ref Bytes, (Bytes.Length + 3) & ~3);
				return Cat(new[] { (byte)Bytes.Length }, Bytes);
			}
			// The order of these chunks is the order of names the save test expects. WithPhysics
			// false drops the chunk that makes the file a car, and FarIndex sets the second camera
			// index, which is 268 by default.
			return C(0xFF443350, new byte[0],
				C(0x19000, Cat(S(Name + "HoodDam.bmp"), U(0, 64, 64, 32, 0, 1, 1, 0, 0))),
				C(0x11000, Cat(S(Name + "HoodNorm_m"), U(0), S("lambert"), U(0, 0, 0, 1)), C(0x11002, Cat(Encoding.ASCII.GetBytes("TEX "), S(Name + "HoodNorm.bmp")))),
				C(0x10000, Cat(S(Name + "Shape"), U(0, 1)), C(0x10002, Cat(U(0), S(Name + "_m"), U(4, 0, 0, 0, 0)))),
				C(0x4512, Cat(S(Name), S("skeleton")), C(0x4514, U(1), C(0x4516, Cat(S(Name + "Shape"), U(0, 0))))),
				C(0x120100, Cat(S("graph"), U(0)), C(0x120101, new byte[0], C(0x120102, Cat(S("root"), U(1)), C(0x120107, Cat(S(Name), S(Name), U(0)))))),
				C(0x121000, Cat(U(0), S("controller"), Encoding.ASCII.GetBytes("PTRN"), U(0), S(Name), S("animation"))),
				C(0x48A0, Cat(S(Name), U(0, 0, 0, 0))),
				C(0x7010000, Cat(S(Name), U(0), S(""), U(0, 0))),
				WithPhysics ? C(0x7011000, Cat(S(Name), U(0), S(""), U(0, 0, 0))) : new byte[0],
				C(0x7010000, Cat(S(Name + "BV"), U(0), S(""), U(0, 0))),
				C(0x7011000, Cat(S(Name + "BV"), U(0), S(""), U(0, 0, 0))),
				C(0x3000100, U(12, 0, 0, 0, 0, 0, 0)),
				C(0x3000100, U(FarIndex, 0, 0, 0, 0, 0, 0)),
				C(0x12345, Encoding.ASCII.GetBytes("kept")));
		}
		
		/// <summary>
		/// LZR: one block of literal runs around a back-reference that copies the second
		/// "HoodNorm" of a car file from the first.
		/// </summary>
		public static byte[] Compressed(byte[] File, bool BigEndian)
		{
			byte[] U(uint Value) => BigEndian ? BitConverter.GetBytes(Value).Reverse().ToArray() : BitConverter.GetBytes(Value);
			// Literal runs of up to 15 bytes take one count byte. Longer runs take a 0 byte, one
			// more 0 for each further 255, and then the rest. For example, 300 bytes give Extra
			// 285, two zeros, then 30, for 15 + 255 + 30.
			byte[] Literal(byte[] Bytes)
			{
				int Extra = Bytes.Length - 15;
				byte[] Length = Bytes.Length <= 15 ? new[] { (byte)Bytes.Length } : Cat(new byte[1 + (Extra - 1) / 255], new[] { (byte)(Extra - (Extra - 1) / 255 * 255) });
				return Cat(Length, Bytes);
			}
			// A car file holds "HoodNorm" twice, first in the shader name and then in the texture
			// parameter, so Found[1] - Found[0] is the distance to copy back.
			int[] Found = Enumerable.Range(0, File.Length).Where(i => Encoding.ASCII.GetString(File, i, Math.Min(8, File.Length - i)) == "HoodNorm").ToArray();
			int Offset = Found[1] - Found[0];
			// The copy code carries length 8 in its low nibble, the offset's low four bits in its
			// high nibble and the offset's higher bits in the next byte. The eight copied bytes
			// are then skipped in the second literal run.
			byte[] Codes = Cat(Literal(File.Take(Found[1]).ToArray()), new[] { (byte)((Offset << 4) | 8), (byte)(Offset >> 4) }, Literal(File.Skip(Found[1] + 8).ToArray()));
			// The header gives, in the file's own byte order, the identifier, the full output
			// size, then this single block's code length and output length.
			return Cat(U(0x5A443350), U((uint)File.Length), U((uint)Codes.Length), U((uint)File.Length), Codes);
		}
		
		/// <summary>RZ: a zlib stream holding one stored deflate block.</summary>
		public static byte[] RZ(byte[] File)
		{
			// A and B form the Adler-32 checksum of the uncompressed bytes, which zlib stores
			// big-endian at the end, hence the Reverse.
			uint A = 1, B = 0;
			foreach (byte Byte in File)
			{
				A = (A + Byte) % 65521;
				B = (B + A) % 65521;
			}
			int Length = File.Length;
			// 78 01 is the zlib header. 01 opens a final stored block, followed by its length and
			// that length's complement, low byte first. A stored block holds at most 65535 bytes,
			// so File must be smaller than that.
			return Cat(new byte[] { 0x78, 0x01, 0x01, (byte)Length, (byte)(Length >> 8), (byte)~Length, (byte)(~Length >> 8) }, File, BitConverter.GetBytes((B << 16) | A).Reverse().ToArray());
		}
	}
}
