// Replacement for the car finder library, which no registry serves: finds the cars of a
// Pure3D file among the root chunk's direct children.
using System.Collections.Generic;
using Pure3D;

namespace DalnoZo.Radical.Simpsons.HitAndRun
{
	public static class Util
	{
		public class Car
		{
			public string Name;
			public CompositeDrawableChunk CompositeDrawableChunk;
			public CollisionObjectChunk CollisionObjectChunk;
			public PhysicsObjectChunk PhysicsObjectChunk;
			public MultiControllerChunk MultiControllerChunk;
			public CollisionObjectChunk BVCollisionObjectChunk;
			public PhysicsObjectChunk BVPhysicsObjectChunk;
		}
		
		/// <summary>
		/// One car for each composite drawable that has a collision object and a physics object
		/// of its name; its multi-controller and its "BV" objects are null where missing.
		/// </summary>
		public static Car[] LoadCars(Chunk Root)
		{
			List<Car> Cars = new List<Car>();
			foreach (CompositeDrawableChunk Drawable in Root.GetChildrenOfType<CompositeDrawableChunk>(Chunk.Types.CompositeDrawable, false))
			{
				string Name = Drawable.Name;
				Car Car = new Car
				{
					Name = Name,
					CompositeDrawableChunk = Drawable,
					CollisionObjectChunk = Root.GetChildOfType<CollisionObjectChunk>(Chunk.Types.CollisionObject, Name, false),
					PhysicsObjectChunk = Root.GetChildOfType<PhysicsObjectChunk>(Chunk.Types.PhysicsObject, Name, false),
					MultiControllerChunk = Root.GetChildOfType<MultiControllerChunk>(Chunk.Types.MultiController, Name, false),
					BVCollisionObjectChunk = Root.GetChildOfType<CollisionObjectChunk>(Chunk.Types.CollisionObject, Name + "BV", false),
					BVPhysicsObjectChunk = Root.GetChildOfType<PhysicsObjectChunk>(Chunk.Types.PhysicsObject, Name + "BV", false),
				};
				if (Car.CollisionObjectChunk != null && Car.PhysicsObjectChunk != null)
				{
					Cars.Add(Car);
				}
			}
			return Cars.ToArray();
		}
	}
}
