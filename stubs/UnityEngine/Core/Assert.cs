// Stand-in for UnityEngine.Assertions.Assert (Unity engine): a failed assertion logs an error, as in Unity.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void AreEqual<T>(T expected, T actual)
        {
            if (!Equals(expected, actual))
            {
                Debug.LogError($"Assertion failed. Values are not equal. Expected: {expected} == {actual}");
            }
        }
    }
}
