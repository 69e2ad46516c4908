using System.Collections.Generic;

namespace StageExtension
{
	/// <summary>Called by a lock with its current keys after each press.</summary>
	public delegate void PushedKeyCheck(List<int> pushkeys);
}
