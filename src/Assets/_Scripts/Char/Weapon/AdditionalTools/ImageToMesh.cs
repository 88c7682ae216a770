/*
 * Builds a mesh from a sprite at a set width and puts it on the MeshFilter; SetSprite rebuilds it
 * at once.
 */
using UnityEngine;

public class ImageToMesh : MonoBehaviour
{
    [SerializeField]
    private Sprite _sprite;
    [SerializeField]
    private float _width = 1f;
    [SerializeField]
    private MeshFilter _meshFilter;

    public void SetSprite(Sprite sprite)
    {
        _sprite = sprite;
        Generate();
    }

    public void Generate()
    {
        _meshFilter.mesh = ImageMesher.Generate(_sprite, _width);
    }
}
