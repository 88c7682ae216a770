/*
 * Finds the GameObject holding the first SkinnedMeshRenderer on or under the model.
 */
using UnityEngine;

public static class IHaveModelExtension
{
    public static GameObject GetChildGameObjectThatContainsMesh(this IHaveModel haveModel) =>
        haveModel.Model.GetComponentInChildren<SkinnedMeshRenderer>().gameObject;
}
