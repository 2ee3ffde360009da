/*
 * Declares callback delegate types taking a Unity Object, nothing, a JSONObject or a bool.
 */
using UnityEngine;

public delegate void Callback(Object result);
public delegate void CallbackVoid();
public delegate void CallbackJSON(JSONObject result);
public delegate void CallbackBool(bool result);
