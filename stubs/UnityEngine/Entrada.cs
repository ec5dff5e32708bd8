// Substituto do motor Unity (UnityEngine): entrada, tempo, cursor e log.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum KeyCode
{
    LeftControl,
    RightControl,
    LeftShift,
    RightShift
}

public static class Input
{
    // Só do substituto: o hospedeiro preenche a entrada do quadro.
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
    public static readonly HashSet<string> buttonsDown = new HashSet<string>();

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
    public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);

    // Só do substituto: um quadro sem entrada.
    public static void Clear()
    {
        axes.Clear();
        keysHeld.Clear();
        buttonsDown.Clear();
    }
}

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 s here; in Unity it is the measured frame time.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public enum CursorLockMode
{
    None,
    Locked
}

public static class Cursor
{
    public static CursorLockMode lockState;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
}
