/*
 * Spawns pop-text objects under this transform and reuses them once a size limit is reached. Awake
 * reads the prefab's font size and warns unless the prefab disables itself on finish, since reuse
 * relies on finished texts staying alive. SpawnPopText instantiates new copies until the list is
 * past _countLimit. After that it recycles the existing copy with the largest Progression. Cleanup
 * destroys every tracked copy and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopTextFactory : MonoBehaviour
{
    [SerializeField] private GameObject _prefab;
    [SerializeField] private int _countLimit = 20;
    public float PrefabFontSize { get; private set; }
    private List<PopText> _instances;
    private void Awake()
    {
        _instances = new List<PopText>();
        PopText p = _prefab.GetComponent<PopText>();
        if (p.ActionWhenFinish != PopText.OnFinish.Disable)
        {
            Debug.LogWarning($"Pop text's 'action when finish' should be set on disable to be reusable.");
        }
        // Exposes the prefab's base font size so callers can work out a scale relative to it.
        PrefabFontSize = p.Text.fontSize;
    }
    public PopText SpawnPopText(string text, float scale, Color color, Vector3 position)
    {

        PopText poptext;
        // New copies are made while the count is at most _countLimit, so with the default 20 a
        // 21st copy is still created; recycling starts from the next call.
        if (_instances.Count <= _countLimit)
        {
            poptext = GameObjectFactory.Instantiate(_prefab, this.transform).GetComponent<PopText>();
            _instances.Add(poptext);
        }
        else
        {
            // Takes the instance with the largest Progression and restarts it; MaxBy comes from an
            // extension outside System.Linq, which is not imported here.
            poptext = _instances.MaxBy(p => p.Progression);
            poptext.Reinitialize();
        }
        // Recycled and new instances both get text, scale, color and position, so no earlier state
        // carries over.
        poptext.SetText(text);
        poptext.Scale(scale);
        poptext.SetColor(color);
        poptext.transform.position = position;
        return poptext;
    }
    public void Cleanup()
    {
        foreach (var item in _instances)
            Object.Destroy(item.gameObject);

        // The list is cleared after destroying so the next spawn starts creating fresh copies
        // again.
        _instances.Clear();
    }
}
