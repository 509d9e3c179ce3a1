// Stand-in for the remote-config visibility switch (RemoteVisibleChecker): in place of the
// value the remote-config server would send, Status is set in the inspector. Not the vendor's
// code.
using UnityEngine;

public class RemoteVisibleChecker : MonoBehaviour
{
	/// <summary>
	/// Whether the feature this checker guards is shown.
	/// </summary>
	public bool Status = false;
}
