// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction), written for this build (no
// renderer, no inspector); not Unity's code. Listeners are plain delegates (AddListener,
// RemoveAllListeners). Invoke runs the listeners as they stood when it began, so a listener added
// or removed during the call takes effect from the next call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		// Instantiate copies this list, pointing a listener whose target is inside the copy at the
		// copy, so listeners the host adds to a prefab act like the inspector's persistent calls.
		List<Delegate> calls;

		protected void Add(Delegate call)
		{
			if (call == null)
			{
				return;
			}
			if (calls == null)
			{
				calls = new List<Delegate>();
			}
			calls.Add(call);
		}

		public void RemoveAllListeners()
		{
			calls = null;
		}

		protected Delegate[] Snapshot()
		{
			return calls == null ? new Delegate[0] : calls.ToArray();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }

		public void Invoke()
		{
			foreach (Delegate call in Snapshot())
			{
				((UnityAction)call)();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Snapshot())
			{
				((UnityAction<T0>)call)(arg0);
			}
		}
	}
}
