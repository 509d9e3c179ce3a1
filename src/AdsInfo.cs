/*
 * Base ad slot for subclasses to override. By default it reports itself available, does nothing on
 * init, and reports Failed when shown.
 */
using UnityEngine;

public class AdsInfo : MonoBehaviour
{
	public enum ResultCode
	{
		Error	    =	-1,
		Unknown	    =	0,
		Failed	    =	1,
		Success	    =	2,
		Cancel	    =	3,
	}

	public bool			isRewarded          =   false;
	public string		androidKey          =   string.Empty;
	public string		iosKey              =   string.Empty;

	public virtual bool IsAvailable()
	{
		return true;
	}

	public virtual void Init(bool isTest)
	{
	}

	/// <summary>
	/// AdsManager waits frame by frame until this callback fires.
	/// </summary>
	public virtual void Show(System.Action<ResultCode> resultCallback)
	{
		if (resultCallback != null)
		{
			resultCallback(ResultCode.Failed);
		}
	}
}
