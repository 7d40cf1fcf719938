using UnityEngine;

/// <summary>
/// Invoke by method instead of by name. Built on the name-based Invoke, so the behaviour's own
/// CancelInvoke() also cancels what was scheduled here. The task must be a method of the same
/// behaviour.
/// </summary>
public static class MonoBehExtensions {
    public delegate void Task();

    public static void Invoke(this MonoBehaviour m, Task task, float time) {
        m.Invoke(task.Method.Name, time);
    }

    public static void InvokeRepeating(this MonoBehaviour m, Task task, float time, float repeatRate) {
        m.InvokeRepeating(task.Method.Name, time, repeatRate);
    }

    public static void CancelInvoke(this MonoBehaviour m, Task task) {
        m.CancelInvoke(task.Method.Name);
    }

    public static bool IsInvoking(this MonoBehaviour m, Task task) {
        return m.IsInvoking(task.Method.Name);
    }

    /// <summary>
    /// Replaces any pending invoke of the task with a new one.
    /// </summary>
    public static void Reinvoke(this MonoBehaviour m, Task task, float time = 0f) {
        m.CancelInvoke(task);
        m.Invoke(task, time);
    }

    /// <summary>
    /// Restarts the repeating invoke, so timers never stack.
    /// </summary>
    public static void ReinvokeRepeating(this MonoBehaviour m, Task task, float time, float repeatRate) {
        m.CancelInvoke(task);
        m.InvokeRepeating(task, time, repeatRate);
    }

    public static void Log(this MonoBehaviour m, string message) {
        Debug.Log(message);
    }
}
