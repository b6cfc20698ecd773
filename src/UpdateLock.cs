namespace DalnoZo.Radical.HitAndRun.CarRenamer
{
	/// <summary>
	/// A count of nested updates: Lock adds one, Unlock takes one, and it is locked while the
	/// count is above zero.
	/// </summary>
	public class UpdateLock
	{
		private int Count;
		
		public UpdateLock(int Count)
		{
			this.Count = Count;
		}
		
		public void Lock()
		{
			Count++;
		}
		
		public void Unlock()
		{
			Count--;
		}
		
		public bool IsLocked()
		{
			return Count > 0;
		}
	}
}
