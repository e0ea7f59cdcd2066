// Stand-in for Unity's UnityEngine.Events (UnityAction), written for this project (not Unity's code).

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
