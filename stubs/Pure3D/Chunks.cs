// Part of the replacement for the Pure3D library (see File.cs): the typed chunks, each with its
// fields in file order (S a string, C a four-character code, N a 4-byte number).
namespace Pure3D
{
	/// <summary>A chunk whose first field is its name.</summary>
	public class NamedChunk : Chunk
	{
		public NamedChunk(string Layout) : base(Layout)
		{
		}
		
		public string Name => (string)Fields[0];
		
		public void SetName(string Name, ChangeReasons Reason)
		{
			Fields[0] = Name;
			OnDataChanged(Reason);
		}
	}
	
	public class TextureChunk : NamedChunk
	{
		public TextureChunk() : base("SNNNNNNNNN")
		{
		}
	}
	
	public class ShaderChunk : NamedChunk
	{
		public ShaderChunk() : base("SNSNNNN")
		{
		}
	}
	
	public class ShaderTextureParamChunk : Chunk
	{
		public ShaderTextureParamChunk() : base("CS")
		{
		}
		
		public string Value
		{
			get => (string)Fields[1];
			set => Fields[1] = value;
		}
	}
	
	public class MeshChunk : NamedChunk
	{
		public MeshChunk() : base("SNN")
		{
		}
	}
	
	public class OldPrimGroupChunk : Chunk
	{
		public OldPrimGroupChunk() : base("NSNNNNN")
		{
		}
		
		public string ShaderName
		{
			get => (string)Fields[1];
			set => Fields[1] = value;
		}
	}
	
	public class CompositeDrawableChunk : NamedChunk
	{
		public CompositeDrawableChunk() : base("SS")
		{
		}
	}
	
	public class CompositeDrawablePropListChunk : Chunk
	{
		public CompositeDrawablePropListChunk() : base("N")
		{
		}
	}
	
	public class CompositeDrawablePropChunk : NamedChunk
	{
		public CompositeDrawablePropChunk() : base("SNN")
		{
		}
	}
	
	public class OldScenegraphBranchChunk : NamedChunk
	{
		public OldScenegraphBranchChunk() : base("SN")
		{
		}
	}
	
	public class OldScenegraphDrawableChunk : NamedChunk
	{
		public OldScenegraphDrawableChunk() : base("SSN")
		{
		}
		
		public string DrawableName
		{
			get => (string)Fields[1];
			set => Fields[1] = value;
		}
	}
	
	public class OldFrameControllerChunk : Chunk
	{
		public OldFrameControllerChunk() : base("NSCNSS")
		{
		}
		
		public string HierarchyName
		{
			get => (string)Fields[4];
			set => Fields[4] = value;
		}
	}
	
	public class MultiControllerChunk : NamedChunk
	{
		public MultiControllerChunk() : base("SNNNN")
		{
		}
	}
	
	public class CollisionObjectChunk : NamedChunk
	{
		public CollisionObjectChunk() : base("SNSNN")
		{
		}
	}
	
	public class PhysicsObjectChunk : NamedChunk
	{
		public PhysicsObjectChunk() : base("SNSNNN")
		{
		}
	}
	
	public class CarCameraDataChunk : Chunk
	{
		public CarCameraDataChunk() : base("NNNNNNN")
		{
		}
		
		public uint Index
		{
			get => (uint)Fields[0];
			set => Fields[0] = value;
		}
	}
}
