/*
 * A singleton kept across scene loads that loads the hero skin list and then the indicator image
 * list through Addressables, and returns them from GetSkins and GetIndicators. Any extra instance
 * destroys itself in Awake, so the instance already present keeps Instance.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class CosmeticHandler : MonoBehaviour
{
    public static CosmeticHandler Instance;

    [SerializeField]
    private AssetReferenceT<HeroSkinsInfos> _skinsReference;
    private AsyncOperationHandle<HeroSkinsInfos> _skinsHandle;

    [SerializeField]
    private AssetReferenceT<IndicatorsImages> _indicatorsReference;
    private AsyncOperationHandle<IndicatorsImages> _indicatorsHandle;

    private void Awake()
    {
        // The count includes this object, so more than one means another handler already exists.
        if (FindObjectsOfType<CosmeticHandler>().Count() > 1)
        {
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;

        StartCoroutine(LoadAdressable());
    }
    private IEnumerator LoadAdressable()
    {
        Debug.Log("Selection save adressable started");
        _skinsHandle = _skinsReference.LoadAssetAsync();
        yield return _skinsHandle;
        // The indicators load starts only after the skins load has finished.
        _indicatorsHandle = _indicatorsReference.LoadAssetAsync();
        yield return _indicatorsHandle;
        Debug.Log("Selection save adressable loaded");
    }

    public HeroSkinsInfos GetSkins()
    {
        // IsValid shows only that the load was started, not that it finished; before
        // LoadAdressable starts it, this logs an error and returns null.
        if (!_skinsHandle.IsValid())
        {
            Debug.LogError("Skins not valid");
            return null;
        }
        return _skinsHandle.Result;
    }

    public IndicatorsImages GetIndicators()
    {
        if (!_indicatorsHandle.IsValid())
        {
            Debug.LogError("Indicators not valid");
            return null;
        }
        return _indicatorsHandle.Result;
    }
}
