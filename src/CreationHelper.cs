using UnityEngine;

/// <summary>
/// Spawns prefabs from Resources and script-only objects.
/// </summary>
public static class CreationHelper {
    /// <summary>
    /// Spawns the prefab at a world position, without a parent.
    /// </summary>
    public static T Spawn<T>(string path, Vector3 position = default(Vector3)) where T : Component {
        T spawned = Object.Instantiate(Resources.Load<T>(path));
        spawned.transform.position = position;
        return spawned;
    }

    public static T SpawnLocal<T>(string path, Transform parent, Vector3 localPosition = default(Vector3)) where T : Component {
        return SpawnLocal<T>(Resources.Load<T>(path), parent, localPosition);
    }

    /// <summary>
    /// Spawns a copy of the prefab under the parent at a local position, keeping the prefab's
    /// local rotation and scale.
    /// </summary>
    public static T SpawnLocal<T>(Object prefab, Transform parent, Vector3 localPosition = default(Vector3)) where T : Component {
        Object copy = Object.Instantiate(prefab);
        GameObject go = copy as GameObject;
        T spawned = go != null ? go.GetComponent<T>() : ((Component)copy).GetComponent<T>();
        Transform tr = spawned.transform;
        Quaternion rotation = tr.localRotation;
        Vector3 scale = tr.localScale;
        tr.parent = parent;
        tr.localPosition = localPosition;
        tr.localRotation = rotation;
        tr.localScale = scale;
        return spawned;
    }

    /// <summary>
    /// A new object named after the script, carrying only that script, under the parent if one is
    /// given.
    /// </summary>
    public static T SpawnScriptInstance<T>(Transform parent = null) where T : Component {
        GameObject go = new GameObject(typeof(T).Name);
        if (parent != null)
            go.transform.parent = parent;
        return go.AddComponent<T>();
    }
}
