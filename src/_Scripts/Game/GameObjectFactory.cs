/*
 * Wraps Unity's instantiate and destroy calls and raises static events around them, so other code
 * can observe each object created or destroyed through it. Every event is raised with a null
 * sender. The prefab-based Instantiate overloads are timed with a profiler marker. Only the
 * GameObject overload of Destroy raises the before and after events. Any other Object, such as a
 * component, goes through the plain overload silently.
 */
using System;
using Unity.Profiling;
using UnityEngine;

public static class GameObjectFactory
{
    /// <summary>
    /// Shared by both prefab-copying overloads. The Instantiate overload that creates an object by
    /// name is not profiled.
    /// </summary>
    private static readonly ProfilerMarker _profileInstanciate = new ProfilerMarker("GameObjectFactory.Instantiate");

    /// <summary>
    /// Original is null for objects created by name. Position and Rotation are null when the copy
    /// was made without an explicit pose.
    /// </summary>
    public class GameObjectInstantiatedEventArg
    {
        public GameObject Original;
        public GameObject InstantiatedObject;
        public Vector3? Position;
        public Quaternion? Rotation;
        public GameObjectInstantiatedEventArg(GameObject original, GameObject instantiated, Vector3? position, Quaternion? rotation)
        {
            Original = original;
            InstantiatedObject = instantiated;
            Position = position;
            Rotation = rotation;
        }
    }

    /// <summary>
    /// Holds the delay and mode exactly as passed to Destroy, so listeners can tell deferred from
    /// immediate destruction.
    /// </summary>
    public class GameObjectDestroyedEventArg
    {
        public GameObject GameObject;
        public float Time;
        public bool Immediately;

        public GameObjectDestroyedEventArg(GameObject go, float time, bool immediately)
        {
            GameObject = go;
            Time = time;
            Immediately = immediately;
        }
    }

    /// <summary>
    /// These events are static, so handlers stay registered until removed and receive null as the
    /// sender.
    /// </summary>
    public static event EventHandler<GameObjectInstantiatedEventArg> OnInstantiated;
    public static event EventHandler<GameObjectDestroyedEventArg> OnBeforeDestroy;
    public static event EventHandler<GameObjectDestroyedEventArg> OnAfterDestroy;

    public static GameObject Instantiate(GameObject original)
    {
        using var __ = _profileInstanciate.Auto();
        var gameObject = UnityEngine.Object.Instantiate(original);
        OnInstantiated?.Invoke(null, new GameObjectInstantiatedEventArg(original, gameObject, null, null));
        return gameObject;
    }

    public enum PositionType
    {
        Original,
        Parent,
    }

    /// <summary>
    /// Original puts the copy at the prefab's stored world position and rotation. Parent puts it
    /// exactly on the parent's pose. In both cases the copy is then parented to parent.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent, PositionType positionType = PositionType.Original)
    {
        var position = positionType == PositionType.Original ? original.transform.position : parent.transform.position;
        var rotation = positionType == PositionType.Original ? original.transform.rotation : parent.transform.rotation;
        return Instantiate(original, position, rotation, parent);
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        using var __ = _profileInstanciate.Auto();
        var gameObject = UnityEngine.Object.Instantiate(original, position, rotation, parent);
        OnInstantiated?.Invoke(null, new GameObjectInstantiatedEventArg(original, gameObject, position, rotation));
        return gameObject;
    }

    public static GameObject Instantiate(string name, params Type[] components)
    {
        var gameObject = new GameObject(name, components);
        OnInstantiated?.Invoke(null, new GameObjectInstantiatedEventArg(null, gameObject, null, null));
        return gameObject;
    }

    /// <summary>
    /// immediately takes priority over time. A time of zero or less, including a negative one,
    /// destroys at the end of the frame. A positive time delays destruction by that many seconds.
    /// </summary>
    public static void Destroy(UnityEngine.Object obj, float time = 0, bool immediately = false)
    {
        if (immediately)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }
        else
        {
            if (time <= 0)
            {
                UnityEngine.Object.Destroy(obj);
            }
            else
            {
                UnityEngine.Object.Destroy(obj, time);
            }
        }
    }

    /// <summary>
    /// OnAfterDestroy fires right after the call. For a non-immediate destroy, the object still
    /// exists until the end of the frame when listeners see it.
    /// </summary>
    public static void Destroy(GameObject gameObject, float time = 0, bool immediately = false)
    {
        var ev = new GameObjectDestroyedEventArg(gameObject, time, immediately);
        OnBeforeDestroy?.Invoke(null, ev);
        // The cast selects the Object overload. Without it, this call would recurse into itself.
        GameObjectFactory.Destroy((UnityEngine.Object)gameObject, time, immediately);
        OnAfterDestroy?.Invoke(null, ev);
    }
}
