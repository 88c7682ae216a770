// Stand-in for Cinemachine.LensSettings (Cinemachine): the lens a virtual camera gives the camera; holds what is set.
namespace Cinemachine
{
    [System.Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public float NearClipPlane;
        public float FarClipPlane;
    }
}
