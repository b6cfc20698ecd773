// Part of the replacement for the Pure3D library (see File.cs): the chunk tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pure3D
{
	/// <summary>
	/// A chunk: an ID, its own data and its children. A typed chunk reads its fields by its
	/// layout (see Reader.ReadField) and keeps the bytes after them; a plain one keeps all its
	/// data as read.
	/// </summary>
	public class Chunk
	{
		public enum Types : uint
		{
			Mesh = 0x00010000,
			OldPrimGroup = 0x00010002,
			Shader = 0x00011000,
			ShaderTextureParam = 0x00011002,
			Texture = 0x00019000,
			CompositeDrawable = 0x00004512,
			CompositeDrawablePropList = 0x00004514,
			CompositeDrawableProp = 0x00004516,
			MultiController = 0x000048A0,
			Scenegraph = 0x00120100,
			OldScenegraphRoot = 0x00120101,
			OldScenegraphBranch = 0x00120102,
			OldScenegraphDrawable = 0x00120107,
			OldFrameController = 0x00121000,
			CarCameraData = 0x03000100,
			CollisionObject = 0x07010000,
			PhysicsObject = 0x07011000,
		}
		
		private static readonly Dictionary<Types, Func<Chunk>> TypedChunks = new Dictionary<Types, Func<Chunk>>
		{
			{ Types.Mesh, () => new MeshChunk() },
			{ Types.OldPrimGroup, () => new OldPrimGroupChunk() },
			{ Types.Shader, () => new ShaderChunk() },
			{ Types.ShaderTextureParam, () => new ShaderTextureParamChunk() },
			{ Types.Texture, () => new TextureChunk() },
			{ Types.CompositeDrawable, () => new CompositeDrawableChunk() },
			{ Types.CompositeDrawablePropList, () => new CompositeDrawablePropListChunk() },
			{ Types.CompositeDrawableProp, () => new CompositeDrawablePropChunk() },
			{ Types.MultiController, () => new MultiControllerChunk() },
			{ Types.Scenegraph, () => new NamedChunk("SN") },
			{ Types.OldScenegraphBranch, () => new OldScenegraphBranchChunk() },
			{ Types.OldScenegraphDrawable, () => new OldScenegraphDrawableChunk() },
			{ Types.OldFrameController, () => new OldFrameControllerChunk() },
			{ Types.CarCameraData, () => new CarCameraDataChunk() },
			{ Types.CollisionObject, () => new CollisionObjectChunk() },
			{ Types.PhysicsObject, () => new PhysicsObjectChunk() },
		};
		
		public Types Type;
		public List<Chunk> Children = new List<Chunk>();
		public List<string> Warnings = new List<string>();
		public List<string> Messages = new List<string>();
		protected object[] Fields;
		private readonly string Layout;
		private byte[] Data = new byte[0];
		private File File;
		
		public Chunk() : this("")
		{
		}
		
		protected Chunk(string Layout)
		{
			this.Layout = Layout;
			Fields = new object[Layout.Length];
		}
		
		public bool IsType(Types Type, System.Type Class)
		{
			return this.Type == Type && Class.IsInstanceOfType(this);
		}
		
		public T GetChildOfType<T>(Types Type, bool Recursive) where T : Chunk
		{
			return ChildrenOfType<T>(Type, Recursive).FirstOrDefault();
		}
		
		public T GetChildOfType<T>(Types Type, string Name, bool Recursive) where T : Chunk
		{
			return ChildrenOfType<T>(Type, Recursive).FirstOrDefault(Child => (Child as NamedChunk)?.Name == Name);
		}
		
		public T[] GetChildrenOfType<T>(Types Type, bool Recursive) where T : Chunk
		{
			return ChildrenOfType<T>(Type, Recursive).ToArray();
		}
		
		private IEnumerable<T> ChildrenOfType<T>(Types Type, bool Recursive) where T : Chunk
		{
			foreach (Chunk Child in Children)
			{
				if (Child.IsType(Type, typeof(T)))
				{
					yield return (T)Child;
				}
				if (Recursive)
				{
					foreach (T Descendant in Child.ChildrenOfType<T>(Type, true))
					{
						yield return Descendant;
					}
				}
			}
		}
		
		public void OnDataChanged(ChangeReasons Reason)
		{
			File?.Listener?.ChunkChanged(this, Reason);
		}
		
		internal static Chunk Read(File File, Reader Reader, int ParentEnd)
		{
			int Start = Reader.Position;
			Types Type = (Types)Reader.ReadUInt32();
			long DataEnd = Start + (long)Reader.ReadUInt32();
			long End = Start + (long)Reader.ReadUInt32();
			if (DataEnd < Start + 12 || End < DataEnd || End > ParentEnd)
			{
				throw new InvalidDataException("This file is broken: a chunk runs past its parent.");
			}
			Func<Chunk> Create;
			Chunk Chunk = TypedChunks.TryGetValue(Type, out Create) ? Create() : new Chunk();
			Chunk.Type = Type;
			Chunk.File = File;
			for (int i = 0; i < Chunk.Layout.Length; i++)
			{
				Chunk.Fields[i] = Reader.ReadField(Chunk.Layout[i]);
			}
			if (Reader.Position > DataEnd)
			{
				throw new InvalidDataException("This file is broken: a chunk's fields run past its data.");
			}
			Chunk.Data = Reader.ReadBytes((int)(DataEnd - Reader.Position));
			if (Reader.BigEndian && Chunk.Data.Length > 0)
			{
				Chunk.Warnings.Add("These bytes could not be turned little-endian and were kept as they were read.");
			}
			while (Reader.Position < End)
			{
				Chunk.Children.Add(Read(File, Reader, (int)End));
			}
			return Chunk;
		}
		
		/// <summary>The chunk and its children, little-endian, with their sizes worked out anew.</summary>
		internal byte[] GetBytes()
		{
			MemoryStream OwnData = new MemoryStream();
			for (int i = 0; i < Layout.Length; i++)
			{
				Reader.WriteField(OwnData, Layout[i], Fields[i]);
			}
			OwnData.Write(Data, 0, Data.Length);
			byte[] ChildBytes = Children.SelectMany(Child => Child.GetBytes()).ToArray();
			MemoryStream Bytes = new MemoryStream();
			foreach (uint Value in new uint[] { (uint)Type, 12 + (uint)OwnData.Length, 12 + (uint)OwnData.Length + (uint)ChildBytes.Length })
			{
				Bytes.Write(BitConverter.GetBytes(Value), 0, 4);
			}
			OwnData.WriteTo(Bytes);
			Bytes.Write(ChildBytes, 0, ChildBytes.Length);
			return Bytes.ToArray();
		}
	}
}
