// Stand-in for an Android runtime-permission plugin: every permission is already granted, so nothing is denied
// and requests report success at once.
using System;

public class AndroidPermission
{
	public Action<CheckEventArgs> OnCheckExplainAction;
	public Action<CheckEventArgs> OnCheckNonExplainAction;
	public Action<CheckEventArgs> OnCheckAlreadyAction;
	public Action<ErrorEventArgs> OnCheckFailedAction;
	public Action<ResultEventArgs> OnResultAction;

	public void Init()
	{
	}

	public string[] DeninedPermissions(string[] permissions)
	{
		return new string[0];
	}

	public void RequestPermission(string permission, int requestCode)
	{
		if (OnCheckAlreadyAction != null)
			OnCheckAlreadyAction(new CheckEventArgs(permission));
	}

	/// <summary>
	/// requestCode is ignored and the result arrives before this returns, unlike Android, which
	/// prompts and reports later with that code.
	/// </summary>
	public void RequestPermissions(string[] permissions, int requestCode)
	{
		if (OnResultAction != null)
			OnResultAction(new ResultEventArgs(new string[0]));
	}
}

public class CheckEventArgs
{
	public string permission { get; private set; }

	public CheckEventArgs(string permission)
	{
		this.permission = permission;
	}
}

public class ErrorEventArgs
{
}

public class ResultEventArgs
{
	public string[] denined { get; private set; }

	public ResultEventArgs(string[] denined)
	{
		this.denined = denined;
	}
}
