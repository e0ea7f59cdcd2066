// Stand-in for Photon PUN's PhotonView, Photon.MonoBehaviour and [PunRPC] (a game server, not rebuilt): RPCs run at once on the local objects of one offline room; written for this project.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView
		{
			get
			{
				if (this is PhotonView self) return self;
				PhotonView pv = GetComponent<PhotonView>();
				// This stub adds a PhotonView when the object has none, whereas PUN's photonView
				// only looks one up and gives null.
				if (pv == null) pv = gameObject.AddComponent<PhotonView>();
				return pv;
			}
		}
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient }

public class PhotonView : Photon.MonoBehaviour
{
	static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	static int lastViewID;
	int id;

	// Given on the view's first awake or first use (a prefab asset never awakes; a copy starts without one).
	public int viewID
	{
		get
		{
			if (id == 0)
			{
				id = ++lastViewID;
				views[id] = this;
			}
			return id;
		}
	}

	void Awake() { _ = viewID; }

	void OnDestroy()
	{
		if (id != 0) views.Remove(id);
	}

	public static PhotonView Find(int viewID)
	{
		return views.TryGetValue(viewID, out PhotonView v) && v != null ? v : null;
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.Others) return; // no remote peers
		// When the local player is not master, this stub drops the call, whereas PUN would send it
		// to the master client.
		if (target == PhotonTargets.MasterClient && !PhotonNetwork.isMasterClient) return; // the master is a remote peer
		Execute(methodName, parameters);
	}

	void Execute(string methodName, object[] args)
	{
		args = args ?? new object[0];
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
		{
			if (mb == null) continue;
			foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				object[] call = new object[args.Length];
				bool ok = true;
				for (int i = 0; i < ps.Length && ok; i++) ok = TryConvert(args[i], ps[i].ParameterType, out call[i]);
				if (!ok) continue;
				found = true;
				try { m.Invoke(mb, call); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no [PunRPC] method \"" + methodName + "\" taking (" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.GetType().Name)) + ")");
	}

	static IEnumerable<MethodInfo> RpcMethods(Type type, string name)
	{
		var seen = new HashSet<MethodInfo>();
		for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && seen.Add(m.GetBaseDefinition()) && Attribute.IsDefined(m, typeof(PunRPC), true))
					yield return m;
	}

	static bool IsNumber(Type t)
	{
		TypeCode c = Type.GetTypeCode(t);
		return !t.IsEnum && c >= TypeCode.SByte && c <= TypeCode.Decimal;
	}

	static bool TryConvert(object arg, Type type, out object value)
	{
		value = arg;
		if (arg == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
		if (type.IsInstanceOfType(arg)) return true;
		if (IsNumber(arg.GetType()) && (IsNumber(type) || type.IsEnum))
		{
			try { value = type.IsEnum ? Enum.ToObject(type, arg) : Convert.ChangeType(arg, type); return true; }
			catch (Exception) { return false; }
		}
		foreach (Type host in new[] { type, arg.GetType() })
			foreach (MethodInfo op in host.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if ((op.Name == "op_Implicit" || op.Name == "op_Explicit") && op.ReturnType == type && op.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
				{
					value = op.Invoke(null, new[] { arg });
					return true;
				}
		return false;
	}
}
