// Replacement for the Pure3D library, which no registry serves: a small working version with
// only the members this program and its car finder call. It reads plain, big-endian,
// LZR-compressed and RZ Pure3D files and always writes plain little-endian ones.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Pure3D
{
	public enum FileTypes
	{
		Pure3D,
		Pure3DBigEndian,
		CompressedPure3D,
		CompressedPure3DBigEndian,
		RZ,
	}
	
	public enum ChangeReasons
	{
		Edit,
	}
	
	/// <summary>Told of each change that a chunk of the file makes to its data.</summary>
	public interface IChunkListener
	{
		void ChunkChanged(Chunk Chunk, ChangeReasons Reason);
	}
	
	public class File
	{
		private const uint Signature = 0xFF443350;
		private const uint CompressedSignature = 0x5A443350;
		
		public IChunkListener Listener;
		public Chunk RootChunk;
		
		public File(IChunkListener Listener)
		{
			this.Listener = Listener;
		}
		
		/// <summary>
		/// Reads the whole file; ContainerType is the container's type and DataType the type of the
		/// Pure3D data inside it.
		/// </summary>
		public void Load(Stream Stream, ref FileTypes ContainerType, ref FileTypes DataType)
		{
			MemoryStream Memory = new MemoryStream();
			Stream.CopyTo(Memory);
			byte[] Bytes = Memory.ToArray();
			ContainerType = Identify(Bytes);
			if (ContainerType == FileTypes.RZ)
			{
				// A zlib stream: two header bytes, then deflate data.
				Memory = new MemoryStream();
				using (DeflateStream Inflater = new DeflateStream(new MemoryStream(Bytes, 2, Bytes.Length - 2), CompressionMode.Decompress))
				{
					Inflater.CopyTo(Memory);
				}
				Bytes = Memory.ToArray();
			}
			else if (ContainerType == FileTypes.CompressedPure3D || ContainerType == FileTypes.CompressedPure3DBigEndian)
			{
				Bytes = Decompress(new Reader(Bytes, ContainerType == FileTypes.CompressedPure3DBigEndian));
			}
			DataType = Identify(Bytes);
			if (DataType != FileTypes.Pure3D && DataType != FileTypes.Pure3DBigEndian)
			{
				throw new InvalidDataException("This is not a Pure3D file.");
			}
			RootChunk = Chunk.Read(this, new Reader(Bytes, DataType == FileTypes.Pure3DBigEndian), Bytes.Length);
		}
		
		/// <summary>Writes the whole file, uncompressed and little-endian.</summary>
		public void Write(Stream Stream)
		{
			byte[] Bytes = RootChunk.GetBytes();
			Stream.Write(Bytes, 0, Bytes.Length);
		}
		
		private static FileTypes Identify(byte[] Bytes)
		{
			uint Value = Bytes.Length < 4 ? 0 : BitConverter.ToUInt32(Bytes, 0);
			if (Value == Signature)
			{
				return FileTypes.Pure3D;
			}
			if (Value == Reader.Reverse(Signature))
			{
				return FileTypes.Pure3DBigEndian;
			}
			if (Value == CompressedSignature)
			{
				return FileTypes.CompressedPure3D;
			}
			if (Value == Reader.Reverse(CompressedSignature))
			{
				return FileTypes.CompressedPure3DBigEndian;
			}
			if (Bytes.Length >= 2 && Bytes[0] == 0x78 && ((Bytes[0] << 8) | Bytes[1]) % 31 == 0)
			{
				return FileTypes.RZ;
			}
			throw new InvalidDataException("This is not a Pure3D file.");
		}
		
		/// <summary>
		/// LZR: the whole decompressed size, then blocks of compressed size, decompressed size
		/// and codes, each code a run of literal bytes or a copy from earlier output.
		/// </summary>
		private static byte[] Decompress(Reader Reader)
		{
			Reader.Position = 4;
			byte[] Output = new byte[Reader.ReadUInt32()];
			int Written = 0;
			while (Written < Output.Length)
			{
				int CompressedSize = (int)Reader.ReadUInt32();
				int BlockEnd = Written + (int)Reader.ReadUInt32();
				int NextBlock = Reader.Position + CompressedSize;
				while (Written < BlockEnd)
				{
					int Code = Reader.ReadByte();
					int Length = Code & 15;
					if (Length == 0)
					{
						Length = 15;
						int Next;
						while ((Next = Reader.ReadByte()) == 0)
						{
							Length += 255;
						}
						Length += Next;
					}
					if (Code > 15)
					{
						int Offset = (Code >> 4) | (Reader.ReadByte() << 4);
						for (int i = 0; i < Length; i++, Written++)
						{
							Output[Written] = Output[Written - Offset];
						}
					}
					else
					{
						Array.Copy(Reader.ReadBytes(Length), 0, Output, Written, Length);
						Written += Length;
					}
				}
				Reader.Position = NextBlock;
			}
			return Output;
		}
	}
	
	/// <summary>
	/// Reads numbers, strings and four-character codes in the file's byte order, and writes
	/// fields of the same kinds little-endian.
	/// </summary>
	internal class Reader
	{
		internal static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
		
		public byte[] Bytes;
		public int Position;
		public bool BigEndian;
		
		public Reader(byte[] Bytes, bool BigEndian)
		{
			this.Bytes = Bytes;
			this.BigEndian = BigEndian;
		}
		
		public static uint Reverse(uint Value)
		{
			return (Value >> 24) | ((Value >> 8) & 0xFF00) | ((Value << 8) & 0xFF0000) | (Value << 24);
		}
		
		public byte[] ReadBytes(int Count)
		{
			if (Count < 0 || Count > Bytes.Length - Position)
			{
				throw new InvalidDataException("This file is broken: it ends too soon.");
			}
			byte[] Value = new byte[Count];
			Array.Copy(Bytes, Position, Value, 0, Count);
			Position += Count;
			return Value;
		}
		
		public byte ReadByte()
		{
			return ReadBytes(1)[0];
		}
		
		public uint ReadUInt32()
		{
			uint Value = BitConverter.ToUInt32(ReadBytes(4), 0);
			return BigEndian ? Reverse(Value) : Value;
		}
		
		/// <summary>
		/// Reads one field: S a string (its padding dropped), C a four-character code, and N a
		/// 4-byte number, uint32 or float alike.
		/// </summary>
		public object ReadField(char Kind)
		{
			if (Kind == 'S')
			{
				return Latin1.GetString(ReadBytes(ReadByte())).TrimEnd('\0');
			}
			if (Kind == 'C')
			{
				return Latin1.GetString(ReadBytes(4));
			}
			return ReadUInt32();
		}
		
		/// <summary>Writes one field little-endian; a string is padded to a multiple of 4.</summary>
		public static void WriteField(Stream Stream, char Kind, object Value)
		{
			if (Kind == 'N')
			{
				Stream.Write(BitConverter.GetBytes((uint)Value), 0, 4);
				return;
			}
			byte[] Bytes = Latin1.GetBytes((string)Value);
			if (Kind == 'S')
			{
				Array.Resize(ref Bytes, (Bytes.Length + 3) & ~3);
				Stream.WriteByte((byte)Bytes.Length);
			}
			Stream.Write(Bytes, 0, Bytes.Length);
		}
	}
}
