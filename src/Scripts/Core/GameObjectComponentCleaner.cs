/*
 * Strips from a GameObject and all its children, inactive ones included, the components it judges
 * not needed for a replay. It reads the RequireComponent attributes of each component type present
 * and reverses them into a map from each type to the types that require it. A component is kept if
 * its type is on a fixed list of visual, audio, camera and tracking types. It is also kept if some
 * component on the same object requires its type or one of its base types. Every other component
 * is destroyed, over several passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.VFX;

namespace GameRecorders
{
    internal static class GameObjectComponentCleaner
    {
        private static List<Type> GetDependencies(Type type)
        {
            // Each RequireComponent attribute names up to three types. Null slots are skipped and
            // a type is listed only once.
            IEnumerable<RequireComponent> attributes = type.GetCustomAttributes<RequireComponent>();

            List<Type> dependencies = new();
            foreach (RequireComponent attribute in attributes)
            {
                Type[] types = new[] { attribute.m_Type0, attribute.m_Type1, attribute.m_Type2 };

                foreach (Type depType in types)
                {
                    if (depType != null && !dependencies.Contains(depType))
                    {
                        dependencies.Add(depType);
                    }
                }
            }

            return dependencies;
        }

        private static Dictionary<Type, List<Type>> GetDependenciesForEachComponents(GameObject gameObject)
        {
            // Includes inactive children and skips missing components, and each component type is
            // looked up only once.
            List<Type> componentTypes =
                gameObject
                .GetComponentsInChildren<Component>(true)
                .Where(c => c)
                .Select(c => c.GetType())
                .Distinct()
                .ToList();

            Dictionary<Type, List<Type>> result = new();
            foreach (Type type in componentTypes)
            {
                if (!result.ContainsKey(type))
                {
                    result.Add(type, GetDependencies(type));
                }
            }

            return result;
        }

        /// <summary>
        /// Reverses the dependency map. Example: if A requires B and C requires B, the result maps
        /// B to the list A, C.
        /// </summary>
        private static Dictionary<Type, List<Type>> ReverseDependencies(Dictionary<Type, List<Type>> dependencies)
        {
            Dictionary<Type, List<Type>> result = new();

            foreach (Type key in dependencies.Keys)
            {
                foreach (Type value in dependencies[key])
                {
                    if (!result.ContainsKey(value))
                    {
                        result.Add(value, new());
                    }

                    if (!result[value].Contains(key))
                    {
                        result[value].Add(key);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Destroys the components of the GameObject that are not required for the replay.
        /// 
        /// NOTE: This method is not perfect, some components may not be removed and some may be removed that are not required.
        /// </summary>
        public static void RemoveUnecessaryComponentForReplay(GameObject gameObject)
        {
            Dictionary<Type, List<Type>> toComponentRequirements = ReverseDependencies(GetDependenciesForEachComponents(gameObject));
            // sometime, we need to loop many time because of some circular dependencies
            for (int i = 0; i < 10; i++)
            {
                bool noWayToClean = true;
                foreach (Component component in gameObject.GetComponentsInChildren<Component>(true).ToList())
                {
                    if(!component)
                    {
                        continue;
                    }

                    // These types are always kept, whatever requires them.
                    if (component is Transform
                        || component is Renderer
                        || component is TrailRendererClearerOnEnable
                        || component is MeshFilter 
                        || component is Light
                        || component is EPOOutline.Outlinable
                        || component is Animator
                        || component is AnimatorWrapper
                        || component is AudioSource
                        || component is AudioSourceWrapper
                        || component is AudioSourceVolumeBalancer
                        || component is TrackMyStates
                        || component is ParentTracker
                        || component is VisualEffect
                        || component is VisualEffectWrapper
                        || component is Lightning
                        || component is ParticleSystem
                        || component is ParticleSystemWrapper
                        || component is SetableParticleSystemColor
                        || component is Camera 
                        || component is Cinemachine.CinemachineVirtualCamera
                        || component is AudioListener
                        || component is UnityEngine.Rendering.Universal.UniversalAdditionalCameraData)
                    {
                        continue;
                    }

                    if (component is PositionStaysAt)
                    {
                        continue;
                    }

                    bool isNecessary = true;
                    Type componentType = component.GetType();

                    List<Type> requiredComponents = new();
                    Type _type = componentType;
                    // Collects the requirers of the component's own type and of each base type up
                    // to Component. A requirement placed on a base class therefore also keeps its
                    // subclasses.
                    do
                    {
                        if (toComponentRequirements.TryGetValue(_type, out List<Type> types))
                        {
                            requiredComponents.AddRange(types);
                        }
                        _type = _type.BaseType;
                    } while (_type != null && _type != typeof(Component));

                    requiredComponents = requiredComponents.Distinct().ToList();

                    foreach (Type requiredType in requiredComponents)
                    {
                        // A component is kept as soon as one requirer exists on the same
                        // GameObject. That also marks the pass as having something that may change
                        // after later destructions.
                        if (component.gameObject.TryGetComponent(requiredType, out _))
                        {
                            isNecessary = false;
                            noWayToClean = false;
                            break;
                        }
                    }

                    if (isNecessary)
                    {
                        try
                        {
                            // Any exception from destroying a single component is swallowed, so
                            // the rest of the pass still runs.
                            GameObjectFactory.Destroy(component, 0f, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // Stops early when no component in this pass was kept because of a requirer.
                if (noWayToClean)
                {
                    break;
                }
            }
        }
    }
}
