namespace GameRecorders
{
    /// <summary>
    /// Type of a material's parameter
    /// </summary>
    public enum MaterialParameterType
    {
        Float,
        Int,
        Color,
        Vector,
        Texture,
    }
}
