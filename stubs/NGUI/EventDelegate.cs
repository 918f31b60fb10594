// Stand-in for NGUI's EventDelegate: a target and a method name, found and called by reflection (public or private),
// with the parameters the game fills in.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	public class Parameter
	{
		public UnityEngine.Object obj;
		/// <summary>When set, the value of this field of obj is passed instead of obj (how a scene binds a member).</summary>
		public string field;
		public Type expectedType;

		public Parameter()
		{
		}
	}

	MonoBehaviour _target;
	string _methodName;
	Parameter[] _parameters;

	public EventDelegate()
	{
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		_target = target;
		_methodName = methodName;
		_parameters = null;
	}

	/// <summary>One entry per parameter of the target method.</summary>
	public Parameter[] parameters
	{
		get
		{
			if (_parameters == null)
			{
				MethodInfo method = FindMethod();
				int count = method != null ? method.GetParameters().Length : 0;
				_parameters = new Parameter[count];
				for (int i = 0; i < count; i++)
					_parameters[i] = new Parameter();
			}
			return _parameters;
		}
	}

	/// <summary>Calls the target method with each parameter's obj; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (!_target)
			return false;
		MethodInfo method = FindMethod();
		if (method == null)
			return false;
		Parameter[] pars = parameters;
		var args = new object[pars.Length];
		for (int i = 0; i < pars.Length; i++)
			args[i] = Argument(pars[i]);
		try
		{
			method.Invoke(_target, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	static object Argument(Parameter par)
	{
		if (par == null || string.IsNullOrEmpty(par.field) || !par.obj)
			return par != null ? par.obj : null;
		FieldInfo info = par.obj.GetType().GetField(par.field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		return info != null ? info.GetValue(par.obj) : null;
	}

	MethodInfo FindMethod()
	{
		if (ReferenceEquals(_target, null) || string.IsNullOrEmpty(_methodName))
			return null;
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		for (Type t = _target.GetType(); t != null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name == _methodName)
					return m;
			}
		}
		return null;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		list.Add(ev);
	}
}
