// Stand-in for Photon PUN's PhotonView (PUN not available here).
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// A networked object's id and its RPC entry point.
/// </summary>
public class PhotonView : MonoBehaviour {
    public int viewID { get; set; }

    /// <summary>
    /// Calls the [PunRPC] method named methodName, with these arguments, on every component of this
    /// GameObject that has one. All runs it here at once; in a room online, the other clients of
    /// the room run it on their view with the same viewID when it reaches them. Neither in offline
    /// mode nor in a room online, it is refused with an error.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
        parameters = parameters ?? new object[0];
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.SendRpc(viewID, methodName, parameters)) {
            Debug.LogError("PhotonView.RPC(" + methodName + "): not in a room and not in offline mode.");
            return;
        }
        ExecuteRpc(methodName, parameters);
    }

    /// <summary>
    /// An RPC from another client: the arguments arrive as JSON and take the types of the
    /// [PunRPC] method's parameters.
    /// </summary>
    internal void ReceiveRpc(string methodName, JArray args) {
        foreach (MonoBehaviour component in GetComponents<MonoBehaviour>()) {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    object[] parameters;
                    if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && TryConvert(method, args, out parameters)) {
                        ExecuteRpc(methodName, parameters);
                        return;
                    }
                }
            }
        }
        Debug.LogError("PhotonView " + viewID + ": no [PunRPC] method " + methodName + " taking these " + args.Count + " arguments on " + gameObject.name + ".");
    }

    private static bool TryConvert(MethodInfo method, JArray args, out object[] parameters) {
        ParameterInfo[] declared = method.GetParameters();
        parameters = new object[args.Count];
        if (declared.Length != args.Count) {
            return false;
        }
        try {
            for (int i = 0; i < declared.Length; i++) {
                Type type = declared[i].ParameterType;
                if (args[i].Type == JTokenType.Null) {
                    parameters[i] = null;
                } else if (type.IsEnum) {
                    parameters[i] = Enum.ToObject(type, args[i].Value<long>());
                } else {
                    parameters[i] = args[i].ToObject(type);
                }
            }
            return true;
        } catch (Exception e) when (e is FormatException || e is InvalidCastException || e is Newtonsoft.Json.JsonException || e is OverflowException) {
            return false;
        }
    }

    private void ExecuteRpc(string methodName, object[] parameters) {
        bool found = false;
        foreach (MonoBehaviour component in GetComponents<MonoBehaviour>()) {
            MethodInfo method = FindRpcMethod(component.GetType(), methodName, parameters);
            if (method != null) {
                found = true;
                try {
                    method.Invoke(component, parameters);
                } catch (TargetInvocationException e) {
                    // The RPC's own exception surfaces, as with a direct call.
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
        if (!found) {
            Debug.LogError("PhotonView " + viewID + ": no [PunRPC] method " + methodName + " taking these " + parameters.Length + " arguments on " + gameObject.name + ".");
        }
    }

    /// <summary>
    /// Private methods of base classes count too; the most derived match wins.
    /// </summary>
    private static MethodInfo FindRpcMethod(Type type, string methodName, object[] parameters) {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
            foreach (MethodInfo method in t.GetMethods(flags)) {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), true) && Accepts(method, parameters)) {
                    return method;
                }
            }
        }
        return null;
    }

    private static bool Accepts(MethodInfo method, object[] parameters) {
        ParameterInfo[] declared = method.GetParameters();
        if (declared.Length != parameters.Length) {
            return false;
        }
        for (int i = 0; i < declared.Length; i++) {
            Type parameterType = declared[i].ParameterType;
            if (parameters[i] == null ? parameterType.IsValueType : !parameterType.IsInstanceOfType(parameters[i])) {
                return false;
            }
        }
        return true;
    }
}
